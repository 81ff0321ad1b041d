/*
 * Fades the alpha of this object's Image along an easing curve, using a coroutine the caller must
 * start from the returned enumerator. Fading in activates the object first and raises progress
 * from 0 to 1. Fading out lowers progress from 1 to 0 and deactivates the object at the end. The
 * colour's RGB is kept and only alpha changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
    public AnimationCurve fadeEasingCurve;
    public float fadeEasingSpeed;

    private Image _background;

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    public IEnumerator GetFadeInAnimation()
    {
        return FadeBackgroundRoutine(1);
    }

    public IEnumerator GetFadeOutAnimation()
    {
        return FadeBackgroundRoutine(-1);
    }

    private IEnumerator FadeBackgroundRoutine(int direction)
    {
        if (_background == null) {
            _background = GetComponent<Image>();
        }

        bool process = true;
        Color origColor = _background.color;

        if (direction < 0) {
            float progress = 1;

            while (process) {
                // Progress moves fadeEasingSpeed units per second, so a speed of 2 finishes in
                // about half a second. The speed must be positive for the loop to end.
                progress -= Time.deltaTime * fadeEasingSpeed;
                float alpha = fadeEasingCurve.Evaluate(progress);
                _background.color = new Color(origColor.r, origColor.g, origColor.b, alpha);

                if (progress <= 0f) {
                    process = false;
                }

                yield return new WaitForEndOfFrame();
            }

            _background.gameObject.SetActive(false);
        } else {
            _background.gameObject.SetActive(true);
            float progress = 0;

            while (process) {
                progress += Time.deltaTime * fadeEasingSpeed;
                float alpha = fadeEasingCurve.Evaluate(progress);
                _background.color = new Color(origColor.r, origColor.g, origColor.b, alpha);

                if (progress >= 1) {
                    process = false;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}
