/*
 * Slides the camera vertically between a visible height and a hidden height, both worked out once
 * in Awake from the level height and the CameraResizer's target orthographic height. hideCamera
 * and showCamera each start a 0.3 second linear move from wherever the camera is at that moment.
 */
using UnityEngine;
using System.Collections;
using Utils;

public class CameraMover : MonoBehaviour {

    private Camera _camera;
    public float cameraOffMenuHeight;
    public float originalCameraHeight;
    public bool hiddenAtStart = true;

    private void Awake() {

        _camera = GetComponent<Camera>();

        // Needs a CameraResizer on the same object. With a level height of 1000 and an ortho
        // height of 300, the visible height is 500 - 300 = 200.
        originalCameraHeight = GlobalConstants.LevelHeightInPixels/2f - _camera.GetComponent<CameraResizer>().TargetOrthoHeight();

        // With the same numbers, the hidden height is (500 + 300) * 2 = 1600.
        cameraOffMenuHeight = (GlobalConstants.LevelHeightInPixels / 2f + _camera.GetComponent<CameraResizer>().TargetOrthoHeight()) * 2;

        if(hiddenAtStart)
        this.transform.position = new Vector3(this.transform.position.x, cameraOffMenuHeight, this.transform.position.z);
    }

    public void hideCamera()
    {
        StartCoroutine( moveCamera(cameraOffMenuHeight));
    }

    public void showCamera()
    {
        StartCoroutine( moveCamera(originalCameraHeight));
    }


    /// <summary>
    /// Nothing stops an earlier run, so calling hide and show close together leaves both coroutines
    /// writing the height every frame until each finishes.
    /// </summary>
    IEnumerator moveCamera(float cameraTargetPosition)
    {

        float _cameraTimer = 0;

        float cameraMoveTime = 0.3f;

        bool finished = false;

        float cameraStartHeight = this.transform.position.y;

        while (!finished)
        {
            _cameraTimer += Time.deltaTime;

            // Snapping to the target on the last frame keeps timer / time from going past 1 and
            // overshooting.
            if (_cameraTimer >= cameraMoveTime)
            {
                this.transform.position = new Vector3(this.transform.position.x, cameraTargetPosition, this.transform.position.z);
                finished = true;
            }
            else
            {
                // calculate the height position based on the timer
                float position =  cameraStartHeight + _cameraTimer / cameraMoveTime * (cameraTargetPosition - cameraStartHeight);

                // assign the position to the camera
                this.transform.position = new Vector3(this.transform.position.x, position , this.transform.position.z);
            }

            yield return null;
        }
    }

}
