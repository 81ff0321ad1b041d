/*
 * At start, if the object is mirrored by a negative x scale, swaps the red and blue channels of
 * its particle system's start colour.
 */
using UnityEngine;

public class ChangeRendererColor : MonoBehaviour
{
	public ChangeRendererColor()
	{
	}

	private void Start()
	{
		if (base.transform.localScale.x < 0f)
		{
			ParticleSystem particleSystem = GetComponent<ParticleSystem>();
			Color startColor = particleSystem.startColor;
			float b = startColor.b;
			startColor.b = startColor.r;
			startColor.r = b;
			particleSystem.startColor = startColor;
		}
	}
}
