using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Dialog thumb with a scale and background fade used for the unlock animation.
/// </summary>
public class ThumbBehaviour : MonoBehaviour 
{
	public AnimationCurve scaleCurve;
	public AnimationCurve fadeCurve;
	public float animationSpeed;

	private Image fadeBackground;

    public Sprite ThumbImage
    {
        get { return GetComponent<Image>().sprite; }
        set
        {
            Image im = GetComponent<Image>();
            im.sprite = value;
            im.SetNativeSize();
        }
    }

    //caches the fade background image, the second image in the children
	private void InitThumb()
	{
		// This relies on the hierarchy order. Index 0 is this object's own Image, so the child
		// fade image has to come next.
		fadeBackground = GetComponentsInChildren<Image>()[1];
	}

    //Returns an IEnumerator to kick offs scale/fade animation
	public IEnumerator GetThumbAnimation()
	{
		return ThumbAnimatorRoutine();
	}

    //only called by other scripts using this as references, not in a coroutine
    public void SetThumbImageSize(Vector2 size)
    {
        RectTransform rect = GetComponent<RectTransform>();
        Sprite sprite = GetComponent<Image>().sprite;
        rect.sizeDelta = new Vector2(size.x * sprite.rect.width, size.y * sprite.rect.height);
    }

    //Scale/fade animation
	private IEnumerator ThumbAnimatorRoutine()
	{
		if(fadeBackground == null)
		{
			InitThumb();
		}
        //cache values needed for this routine
		Transform myTransform = transform;
		Color originalColor = fadeBackground.color;
		float progress = 0;

		// Progress starts at 0 and advances by deltaTime times speed. For example, a speed of 2
		// finishes in about half a second. A speed of 0 never ends.
		while(progress <= 1)
		{
            //update the animation with respect to game time
			progress += Time.deltaTime * animationSpeed;
            //get the scale and fade values
            float scale = scaleCurve.Evaluate(progress);
            float alpha = fadeCurve.Evaluate(progress);
            //scale the thumb, fade the background
			myTransform.localScale = new Vector3(scale, scale, scale);
            Color currentColor = fadeBackground.color;
			fadeBackground.color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
			yield return new WaitForEndOfFrame();
		}
		//fade the background to 0
        fadeBackground.color = new Color(originalColor.r, originalColor.g, originalColor.b, 0);
	}
}
