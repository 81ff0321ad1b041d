/*
 * Hides its own game object whenever it is enabled at or after a fixed cutoff, judged by
 * GameManager's server-or-device time.
 */
using UnityEngine;
using System;

public class BobbleHeadCap : MonoBehaviour {
    System.DateTime stopShowingCap = new System.DateTime (2017, 1, 1,  6, 0, 0);
    private void OnEnable() {
        if (GameManager.Instance.GetServerOrDeviceTime () >= stopShowingCap)
        {
            gameObject.SetActive(false);
        }
    }
}
