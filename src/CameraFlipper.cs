/*
 * Mirrors this camera's view left to right each frame, and flips triangle culling only while this
 * camera renders.
 */
using UnityEngine;

public class CameraFlipper : MonoBehaviour
{
    private Vector3 flipVector;
    private Camera camera;

    private void Awake()
    {
        flipVector = new Vector3(-1f, 1f, 1f);
        camera = GetComponent<Camera>();
    }

    void OnPreCull()
    {
        // Resetting first keeps the x scale from piling onto last frame's already flipped matrix,
        // which would undo the mirror every other frame.
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(flipVector);
    }

    void OnPreRender()
    {
        GL.invertCulling = true;
    }

    void OnPostRender()
    {
        GL.invertCulling = false;
    }
}
