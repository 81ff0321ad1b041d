/*
 * Runs a timed frame-rate sampling coroutine, and RunFrameRateTest lets only one run at a time.
 * Each frame the coroutine counts frames against real elapsed time and records an integer fps for
 * each measure interval until testTime runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QualitySettingsManager : MonoBehaviour
{
    public float testTime = 60;
    public float measureInterval;

    public int fpsThreshold = 60;
    public int thresholdDelta = 5;

    bool _testIsRunning;

    void Awake ()
    {
        // Caps the frame rate at 60 and gives measureInterval a half-second default when it is
        // unset.
        Application.targetFrameRate = 60;
        if (measureInterval <= 0)
            measureInterval = 0.5f;
    }

    void Start () 
    {
    }

    public void RunFrameRateTest() 
    {
        if (_testIsRunning == false)
        {
            _testIsRunning = true;
            StartCoroutine(TestFrameRate());
        }
        else
            Debug.LogError("ERROR! Framerate test already running!");
    }

    void ChangeQualitySettingsForAppleDevices()
    {

    }

    IEnumerator TestFrameRate()
    {
        int frames = 0;
        float accumulatedTime = 0;
        float previousMeasureTime = 0;

        List<int> fpsRecords = new List<int>();

        // testTime counts down in place, so after one run ends, a later run's loop exits on its
        // first check.
        while (testTime > 0)
        {
            frames++;
            accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;
            previousMeasureTime = Time.realtimeSinceStartup;

            if (accumulatedTime >= measureInterval)
            {
                // For example, 31 frames over 0.52 seconds gives 59 after truncation.
                int fps = (int)(frames / accumulatedTime);
                fpsRecords.Add (fps);

                accumulatedTime = 0;
                frames = 0;
            }

            testTime -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
        _testIsRunning = false;
    }
}
