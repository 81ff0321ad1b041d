/*
 * Fills this transform with one label per mission of every available stadium, plus a second label
 * prefixed with the localized "hardcore" when the mission has a hardcoreVersion. Reload clears the
 * labels and rebuilds them, and DebugToolsBehaviour.ReloadContentTabs calls it.
 */
using UnityEngine;

public class DebugToolsMissionList : MonoBehaviour {

    public UnityEngine.UI.Text missionNameLabel;

	void Start () {
        Load();
    }

    void Load() {
        foreach(var pool in GameManager.Instance.stadiumManager.availableStadiums) {
            foreach(var mission in GameManager.Instance.stadiumManager.GetStadiumMissions(pool).Values) {
                var label = (UnityEngine.UI.Text)Instantiate(missionNameLabel, transform);
                label.text = LocalizationManager.Instance.GetString(mission.missionName);
                label.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
                if(mission.hardcoreVersion != null) {
                    label = (UnityEngine.UI.Text)Instantiate(missionNameLabel, transform);
                    label.text = LocalizationManager.Instance.GetString("hardcore") + " " + LocalizationManager.Instance.GetString(mission.missionName);
                    label.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
                }

            }
        }

    }

    public void Reload() {
        // Destroy takes effect at the end of the frame, so old and new labels coexist until then.
        foreach(Transform child in transform) {
            Destroy(child.gameObject);
        }
        Load();
    }
}
