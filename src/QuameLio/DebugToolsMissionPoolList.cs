using UnityEngine;

namespace QuameLio
{
    /// <summary>
    /// The debug tab that lists the missions of every stadium pool of the player as content
    /// buttons, so each can be marked finished or not.
    /// </summary>
    public class DebugToolsMissionPoolList : MonoBehaviour
    {
        // The button copied for each mission; its missionThemes colour it by stadium.
        public DebugToolsContentButton buttonTemplate;

        // Where the buttons go (the scroll view's content); this object when left empty.
        public Transform content;

        void Start()
        {
            Reload();
        }

        public void Reload()
        {
            // The buttons write into the player data as they are created, so outside debug builds
            // nothing is listed.
            if (!Debug.isDebugBuild)
                return;

            Transform parent = ContentParent();
            foreach (Transform child in parent)
            {
                Destroy(child.gameObject);
            }

            foreach (Serializer.MissionPool pool in GameManager.Instance.PlayerData.missionPools)
            {
                if (pool.missions == null)
                    continue;
                foreach (Serializer.Mission mission in pool.missions)
                {
                    var button = (DebugToolsContentButton)Instantiate(buttonTemplate, parent);
                    button.transform.localScale = new Vector3(1, 1, 1);
                    button.InitContentButton(mission);
                }
            }
        }

        Transform ContentParent()
        {
            if (content != null)
                return content;
            return transform;
        }
    }
}
