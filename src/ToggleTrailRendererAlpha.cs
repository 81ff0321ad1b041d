/*
 * Fades a TrailRenderer's material alpha up while the parent car's input is past a 0.1 dead zone
 * and down otherwise, at speed per second within minAlpha and maxAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleTrailRendererAlpha : MonoBehaviour
{
    public float maxAlpha = 1.0f;
    public float speed = 1.0f;
    public bool toggleOnlyForward;
    public float minAlpha;

    private float _alpha;

    private CarBehavior _car;
    private TrailRenderer _trailRenderer;
    private Color _origColor;

    private void Awake()
    {
        _car = GetComponentInParent<CarBehavior>();
        _trailRenderer = GetComponent<TrailRenderer>();
        // Reading Renderer.material gives this trail its own material instance, so the fade does
        // not affect other renderers that share the asset.
        _origColor = _trailRenderer.material.color;
    }

    private void Update()
    {
        float input = _car.Input;

        if (toggleOnlyForward)
        {
            // Forward for player 1 is negative input; for any other player it is positive input.
            if (_car.GetPlayer() == 1)
            {
                if (input < -0.1f)
                {
                    LerpAlpha(1);
                }
                else
                {
                    LerpAlpha(-1);
                }
            }
            else
            {
                if (input > 0.1f)
                {
                    LerpAlpha(1);
                }
                else
                {
                    LerpAlpha(-1);
                }
            }
        }
        else
        {
            if (input < -0.1 || input > 0.1)
            {
                LerpAlpha(1);
            }
            else
            {
                LerpAlpha(-1);
            }
        }
    }

    private void LerpAlpha(int dir)
    {
        if (dir == 1)
        {
            _alpha += Time.deltaTime * speed;
            _alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
            // RGB stays at the colour captured in Awake and only alpha moves; with speed 1, going
            // from 0 to 1 takes one second.
            _trailRenderer.material.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
        }
        else
        {
            _alpha -= Time.deltaTime * speed;
            _alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
            _trailRenderer.material.color = new Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
        }
    }
}
