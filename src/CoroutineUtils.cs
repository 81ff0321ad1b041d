using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
	/// <summary>
	/// Waits in real time, so the wait goes on while the game is paused through Time.timeScale.
	/// </summary>
	public static IEnumerator WaitForUnscaledSeconds(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
	}
}
