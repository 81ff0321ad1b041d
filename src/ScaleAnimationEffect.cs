using System.Collections;
using UnityEngine;

/// <summary>
/// Scales its object in from nothing or out to nothing along scaleEasingCurve. Scaling in shows the
/// object first; scaling out hides it at the end.
/// </summary>
public class ScaleAnimationEffect : MonoBehaviour
{
	public AnimationCurve scaleEasingCurve;
	public float scaleEasingSpeed = 4f;

	/// <summary>
	/// These return unstarted routines; the caller runs them as coroutines.
	/// </summary>
	public IEnumerator GetScaleInAnimation()
	{
		return ScaleRoutine(1);
	}

	public IEnumerator GetScaleOutAnimation()
	{
		return ScaleRoutine(-1);
	}

	private IEnumerator ScaleRoutine(int direction)
	{
		float progress = direction > 0 ? 0f : 1f;
		if (direction > 0)
		{
			transform.localScale = new Vector3(EvaluateScale(0f), EvaluateScale(0f), 1f);
			gameObject.SetActive(true);
		}

		bool process = true;
		while (process)
		{
			// scaleEasingSpeed is in progress units per second: speed 4 takes a quarter second.
			progress += direction * Time.deltaTime * scaleEasingSpeed;
			progress = Mathf.Clamp01(progress);
			float scale = EvaluateScale(progress);
			transform.localScale = new Vector3(scale, scale, 1f);

			if ((direction > 0 && progress >= 1f) || (direction < 0 && progress <= 0f))
			{
				process = false;
			}

			yield return new WaitForEndOfFrame();
		}

		if (direction < 0)
		{
			gameObject.SetActive(false);
			// Left at full size so the object shows normally if something else activates it.
			transform.localScale = Vector3.one;
		}
	}

	// A curve without keys scales linearly.
	private float EvaluateScale(float progress)
	{
		if (scaleEasingCurve == null || scaleEasingCurve.keys == null || scaleEasingCurve.keys.Length == 0)
		{
			return progress;
		}
		return scaleEasingCurve.Evaluate(progress);
	}
}
