/*
 * Mirrors Unity log messages into the UI while this object exists. It subscribes in Awake and
 * unsubscribes in OnDestroy. Each message clones the outputText template twice under this
 * transform: one clone colored by log type, and one smaller clone for the stack trace. ClearLog
 * destroys every clone.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugToolsLogOutput : MonoBehaviour {

    public Text outputText;

    void Awake() {
        Application.logMessageReceived += HandleLog;
    }

    void OnDestroy() {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logMessage, string stackTrace, LogType type) {
        
        Text text = (Text)Instantiate(outputText, transform); //instance of output prefab
        // Keeps the new text under this transform.
        text.transform.SetParent(transform, true);
        text.transform.localScale = new Vector3(1,1,1);
        // Assert messages match none of these branches and keep the template's color.
        if(type == LogType.Log)
            text.color = Color.white;
        else if(type == LogType.Warning)
            text.color = Color.yellow;
        else if(type == LogType.Exception || type == LogType.Error)
            text.color = Color.red;

        text.text = logMessage;

        Text stackTraceOutput = (Text)Instantiate(outputText, transform);
        stackTraceOutput.transform.SetParent(transform, true);
        stackTraceOutput.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        stackTraceOutput.text = stackTrace;
    }

    public void ClearLog() {
        foreach( Transform child in transform) {
            Destroy(child.gameObject);
        }
    }
}
