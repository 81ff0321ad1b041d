/*
 * Plays a one-shot tween of alpha, scale, z rotation and local position over easingtime seconds.
 * Each property uses its own curve, sampled at a progress value from 0 to 1. The tween can start
 * itself in Start, be started through RunAnimation, or hand its enumerator to a caller through
 * GetAnimation. With destroyWhenFinished, the object is destroyed after the last step.
 */
using UnityEngine;
using System.Collections;

public class CoroutineAnimation : MonoBehaviour
{
    public float easingtime = 0.5f;
    public bool useAlphaCurve;
    public AnimationCurve alphaCurve;
    public bool useScaleCurve;
    public AnimationCurve scaleCurve;
    public float rotationMultiplier;
    public AnimationCurve rotationCurve;
    public float horizontalMovement;
    public float verticalMovement;
    public AnimationCurve movementCurve;
    private Transform _transform;
    public bool runAtStart;
    public bool destroyWhenFinished;
    public bool hiddenAtBeginning;
    public bool playAttachedParticleSystems;

    void Awake()
    {
        // Because the object is hidden in Awake, Start and runAtStart only take effect once
        // something activates it, as CoroutineController does before calling RunAnimation.
        if (hiddenAtBeginning)
        {
            this.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        if (runAtStart)
        {
            StartCoroutine(animation());
        }
    }

    public IEnumerator GetAnimation()
    {
        return animation();
    }

    public void RunAnimation(bool reversed = false)
    {
        StartCoroutine(animation(reversed));
    }

    /// <summary>
    /// Animation coroutine
    /// </summary>
    /// <param name="reversed"></param>
    /// <returns>IEnumerator</returns>
    private IEnumerator animation(bool reversed = false)
    {
        _transform = this.transform;

        RectTransform rekt = this.GetComponent<RectTransform>();

        if (playAttachedParticleSystems)
        {
            GetComponent<ParticleSystem>().Play();
        }

        Vector3 distance = new Vector3(0, 0, 0);
        Vector3 startPosition = new Vector3(0, 0, 0);

        if (horizontalMovement != 0 || verticalMovement != 0)
        {
            // The movement ends at the current local position, because the object first steps back
            // by the movement amounts. With horizontalMovement 100 at x 20, it starts from x -80,
            // and a curve rising to 1 brings it back to 20.
            startPosition = rekt.localPosition - new Vector3(horizontalMovement, verticalMovement, 0);
            distance = new Vector3(horizontalMovement, verticalMovement, 0);
        }

        CanvasGroup image = null;
        float origAlpha = 1.0f;

        if (this.GetComponent<CanvasGroup>() != null)
        {
            image = this.GetComponent<CanvasGroup>();
            origAlpha = image.alpha;
        }

        float progress = 1;

        while (progress > 0)
        {

            // Progress counts down from 1. With easingtime 0.5 at 60 frames per second, each step
            // removes about 0.033, so the tween takes roughly 30 frames.
            progress -= (Time.deltaTime / easingtime);
            float temp = 0;
            
            // Forward runs sample the curves from 0 toward 1, and reversed runs from 1 toward 0.
            // The clamps hold the final, overshooting frame at the curve's end.
            if (reversed)
            {
                temp = progress;
            }
            else
            {
                temp = 1 - (progress);
            }

            if (temp < 0)
            {
                temp = 0;
            }

            if (temp > 1)
            {
                temp = 1;
            }

            if (image != null)
            {
                if (useAlphaCurve)
                {
                    float alpha = alphaCurve.Evaluate(temp);

                    image.alpha = alpha;
                }
            }

            if (useScaleCurve)
            {
                float scale = scaleCurve.Evaluate(temp);

                _transform.localScale = new Vector3(scale, scale, scale);
            }

            if (rotationMultiplier != 0)
            {

                Vector3 rot = _transform.rotation.eulerAngles;

                rot.z = rotationCurve.Evaluate(temp) * rotationMultiplier;

                _transform.rotation = Quaternion.Euler(rot);
            }


            if (horizontalMovement != 0 || verticalMovement != 0)
            {
                Vector3 currentDistance = distance * movementCurve.Evaluate(temp);

                Vector3 pos = startPosition + currentDistance;

                rekt.localPosition = pos;
            }

            yield return new WaitForEndOfFrame();
        }

        if (destroyWhenFinished)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
