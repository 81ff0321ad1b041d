using System;
using UnityEngine;

namespace QuameLio
{
    /// <summary>
    /// A tab of the debug tools that lists every unlockable item of one type as a content button.
    /// </summary>
    public class DebugToolsScrollView : MonoBehaviour
    {
        public Utils.ItemType itemType;

        // The button copied for each item; it needs a Button, two Images and two Texts.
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

            ContentInfo[] items = GameManager.Instance.resourceManager.GetOpenContentItems(itemType);
            Array.Sort<ContentInfo>(items, CompareById);
            for (int i = 0; i < items.Length; i++)
            {
                var button = (DebugToolsContentButton)Instantiate(buttonTemplate, parent);
                button.transform.localScale = new Vector3(1, 1, 1);
                button.InitContentButton(items[i], itemType);
            }
        }

        Transform ContentParent()
        {
            if (content != null)
                return content;
            return transform;
        }

        static int CompareById(ContentInfo a, ContentInfo b)
        {
            return a.id.CompareTo(b.id);
        }
    }
}
