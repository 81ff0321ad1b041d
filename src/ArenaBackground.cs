using UnityEngine;

/// <summary>
/// The stadium behind an arena. It holds the big screen's place, where the scene hangs the
/// background screen (BgScreen).
/// </summary>
public class ArenaBackground : MonoBehaviour
{
	// Child that marks the middle of the big screen; without one the screen hangs at the origin of
	// the background.
	public Transform screenPosition;

	public Vector3 GetScreenPosition()
	{
		if (screenPosition != null)
		{
			return screenPosition.position;
		}

		return transform.position;
	}

	/// <summary>
	/// Mirrors the background left to right (a multiplayer client sees the field from the other
	/// side) and returns it.
	/// </summary>
	public ArenaBackground FlipBackground()
	{
		foreach (Transform child in transform)
		{
			Vector3 pos = child.localPosition;
			child.localPosition = new Vector3(-pos.x, pos.y, pos.z);

			Vector3 scale = child.localScale;
			child.localScale = new Vector3(-scale.x, scale.y, scale.z);
		}

		return this;
	}
}
