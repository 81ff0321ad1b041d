using UnityEngine;
using Utils;

/// <summary>
/// Sizes the game camera to the screen: the whole width of the arena is always in view, and the
/// height follows from the screen's aspect, up to the full level height.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraResizer : MonoBehaviour
{
	// Width of the arena, in world units, that must fit on the screen: by default the space between
	// the spike walls that BaseScene puts at x = -275 and 275.
	public float targetWidth = 550f;

	private Camera _camera;

	/// <summary>
	/// Half the visible height (a camera's orthographic size). For example a width of 550 on a 16:9
	/// screen gives about 155; the result is never more than half the level height, 384.
	/// </summary>
	public float TargetOrthoHeight()
	{
		if (_camera == null)
		{
			_camera = GetComponent<Camera>();
		}

		Rect screen = _camera.pixelRect;
		float aspect = screen.height > 0f ? screen.width / screen.height : 1f;

		float orthoHeight = targetWidth / 2f / aspect;
		return Mathf.Min(orthoHeight, GlobalConstants.LevelHeightInPixels / 2f);
	}
}
