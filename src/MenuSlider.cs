/*
 * Toggles a sliding panel: each Toggle flips a local visibility flag that starts false, fires the
 * matching Show or Hide animator trigger and plays a sound effect.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MenuSlider : MonoBehaviour
{
	private Animator myAnimator;
	private bool visible;

	private void OnEnable()
	{
		myAnimator = GetComponent<Animator>();
	}

	public void Toggle()
	{
		if (visible)
		{
			myAnimator.SetTrigger("Hide");
			visible = false;
		}
		else
		{
			myAnimator.SetTrigger("Show");
			visible = true;
		}

		SingletonBase<AudioManager>.Instance.FXPlayOneShot("CogWheel");
	}
}
