using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bobs the coin icon up and down around its rest position by sampling scaleEasing.
/// </summary>
public class CoinAnimation : MonoBehaviour
{

    public AnimationCurve scaleEasing;
    private RectTransform _transform;
    private Image _image;
    private Vector2 _origSize;

    public float shakeSpeed = 10f;
    public float jumpSize = 50f;
    public float shakeTime = 2.5f;
    public bool isAnimating = true;
    private Vector3 _defaultPosition;

    private Vector3 _animationPosition;


    private void Awake()
    {
        _transform = GetComponent<RectTransform>();
        // The rest position is taken once in Awake, and every reset returns the icon here.
        _defaultPosition = this._transform.localPosition;
        _image = GetComponent<Image>();
        _origSize = _transform.rect.size;
    }

    public void SetShaking(bool toggle)
    {
        this.isAnimating = toggle;
        if (!this.isAnimating)
        {
            // Reset the position when not animating.
            this._transform.localPosition = this._defaultPosition;
        }
    }

    public void StartShaking()
    {
        isAnimating = true;
        // StopShaking is called by name after shakeTime, so renaming it breaks the stop. A stop
        // queued by an earlier call is cancelled, so the shake lasts shakeTime from the latest.
        CancelInvoke("StopShaking");
        Invoke("StopShaking", shakeTime);
    }

    public void StopShaking()
    {
        isAnimating = false;
        // Reset the position when not animating.
        this._transform.localPosition = this._defaultPosition;
    }

    private void Update()
    {
        if (isAnimating)
        {
            float easing = scaleEasing.Evaluate(Time.time * shakeSpeed);
            _animationPosition = _defaultPosition;
            // An easing of 1 puts the icon at rest. Example: 0.8 with jumpSize 50 drops it 10
            // units.
            _animationPosition.y += (easing - 1) * jumpSize;
            this._transform.localPosition = _animationPosition;
        }
    }
}
