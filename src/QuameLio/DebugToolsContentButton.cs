/*
 * Drives one toggle button in the debug content lists, standing for a car, helmet, level or
 * mission. Each InitContentButton overload fills the button's id text, name text and image from
 * the item, sets its first state from the player's data, and subscribes RefreshButton to the
 * parent DebugToolsBehaviour's refresh event. Every change of state, whether from a click, from
 * init or from a refresh, goes through Toggle. Toggle fades the graphics and writes through to the
 * player's data via AddContentToPlayer or RemoveContentFromPlayer, so the look and the data edit
 * happen together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace QuameLio
{
    public class DebugToolsContentButton : MonoBehaviour {

        /// <summary>
        /// Matched against a mission's poolId to pick the button's color and icon.
        /// </summary>
        public QuameLioMissionTheme[] missionThemes;

        int id;
        DebugToolsContentItemType debugToolsItemType;

        private Image[] _buttonImages;
        private Text[] _buttonTexts;

        /// <summary>
        /// Starts true. Toggle does not touch this field, so the item-type init sets it to false by
        /// hand when the item is not owned.
        /// </summary>
        private bool _isToggeled = true;
        public bool IsToggled    
        {
            get {return _isToggeled;}
            // Setting this is not only visual: Toggle also adds the id to, or removes it from, the
            // player's data.
            set{
                _isToggeled = value;
                Toggle(_isToggeled);
            }
        }

        public void InitContentButton(ContentInfo info, Utils.ItemType itemType)
        {
            // Must run first, because it fills the arrays indexed below.
            CacheComponents();

            // Indices follow GetComponentsInChildren order, which starts with this object and
            // walks the hierarchy, so they depend on the prefab's layout.
            _buttonTexts[0].text = info.id.ToString();
            _buttonTexts[1].text = LocalizationManager.Instance.GetString(info.localizationKey);

            Sprite sprite = null;

            id = info.id;
            
            if(itemType == Utils.ItemType.Car) {
                sprite = GameManager.Instance.resourceManager.GetCarThumb(info.id);
                debugToolsItemType = DebugToolsContentItemType.CAR;
            } else if(itemType == Utils.ItemType.Helmet) {
                sprite = GameManager.Instance.resourceManager.GetHelmetThumb(info.id);
                debugToolsItemType = DebugToolsContentItemType.HELMET;

            } else if(itemType == Utils.ItemType.Level) {
                sprite = GameManager.Instance.resourceManager.GetLevelThumb(info.id);
                debugToolsItemType = DebugToolsContentItemType.LEVEL;

            } else {
                // For other item types, the sprite stays null and debugToolsItemType keeps its
                // current value.
                Debug.LogError("ERROR! sprite for given item type not found");
            }

            HashSet<int> playerSet = GameManager.Instance.GetUnlockedItems( itemType, info.unlockedBy);

            // Toggle is called directly, bypassing the setter. It still fades the graphics and
            // writes this state to the player's data.
            if( playerSet.Contains(info.id) ) {
                Toggle(true);
            } else {
                Toggle(false);
                _isToggeled = false;
            }

            _buttonImages[1].sprite = sprite;
            // Subscribing here lets bulk edits in DebugToolsBehaviour update this button.
            GetComponentInParent<DebugToolsBehaviour>().OnDebugToolsRefreshed += RefreshButton;
        }

        public void InitContentButton(Serializer.Mission mission)
        {
            CacheComponents();
            id = mission.id;

            debugToolsItemType = DebugToolsContentItemType.MISSION;
            _buttonTexts[0].text = mission.id.ToString();
            // Ids above hardcoreMissionIdAddition get the localized "hardcore" prefix before the
            // mission name.
            if(mission.id > GameManager.Instance.hardcoreMissionIdAddition) {
                StringBuilder missionNameBuilder = new StringBuilder();
                missionNameBuilder.Append(LocalizationManager.Instance.GetString("hardcore"));
                missionNameBuilder.Append(" ");
                missionNameBuilder.Append(LocalizationManager.Instance.GetString(mission.missionName));
                _buttonTexts[1].text = missionNameBuilder.ToString();
            } else {
                _buttonTexts[1].text = LocalizationManager.Instance.GetString(mission.missionName);
            }

            bool foundPool = false;

            Debug.Log("mission themes length: " + missionThemes.Length);

            for (int i=0; i<missionThemes.Length; i++ ) {
                Debug.Log("theme: " + missionThemes[i].theme.ToString());
            }

            // The loop does not stop at a match, so if several themes share a poolId, the last one
            // sets the color and icon.
            for (int i=0; i<missionThemes.Length; i++ ) {
                if(mission.poolId == missionThemes[i].theme ) {
                    var theme = missionThemes[i];
                    _buttonImages[0].color = theme.activeColor;
                    _buttonImages[1].sprite = theme.icon;
                    foundPool = true;
                }
            }

            if(!foundPool)
                Debug.LogError("Error! Pool type couldn't be resolved! poold id: " + mission.poolId);                   

            IsToggled = false;
            if(GameManager.Instance.PlayerData.HasCompletedMission(mission.id)) {
                IsToggled = true;
            }
               
            

            GetComponentInParent<DebugToolsBehaviour>().OnDebugToolsRefreshed += RefreshButton;
        }

        public void OnToggleButton()
        {
            // A click flips the state. The setter then does the fading and the data edit.
            IsToggled = !IsToggled;
        }

        void CacheComponents()
        {
            var button = GetComponent<Button>(); 
            // Adds a listener on every call, so calling init once per button keeps each click to a
            // single toggle.
            button.onClick.AddListener(() => {
                OnToggleButton();
            });
            
            _buttonImages = GetComponentsInChildren<Image>();
            _buttonTexts = GetComponentsInChildren<Text>();
        }

        void Toggle(bool active)
        {
            var graphics = GetComponentsInChildren<Graphic>();
            foreach(var graph in graphics) {
                // Keeps each graphic's RGB and sets alpha to 1 when on or 0.4 when off.
                graph.color = active ? new Color(graph.color.r, graph.color.g, graph.color.b, 1) : new Color(graph.color.r, graph.color.g, graph.color.b, 0.4f);
            }

            if(active) {
                AddContentItemToPlayer();
            }
            else {
                RemoveContentItemFromPlayer();
            }
        }

        void AddContentItemToPlayer()
        {
            GetComponentInParent<DebugToolsBehaviour>().AddContentToPlayer(debugToolsItemType, id);
        }

        void RemoveContentItemFromPlayer()
        {
            GetComponentInParent<DebugToolsBehaviour>().RemoveContentFromPlayer(debugToolsItemType, id);
        }

        void RefreshButton()
        {
            // Re-reads ownership or completion from the player's data after a bulk edit. Writing
            // IsToggled then writes the same state back through Toggle. Types with no case keep
            // their state.
            switch (debugToolsItemType) {
                case DebugToolsContentItemType.CAR:
                    IsToggled = GameManager.Instance.PlayerData.HasItem( Utils.ItemType.Car, id);
                    break;
                case DebugToolsContentItemType.HELMET:
                    IsToggled = GameManager.Instance.PlayerData.HasItem( Utils.ItemType.Helmet, id);
                    break;
                case DebugToolsContentItemType.LEVEL:
                    IsToggled = GameManager.Instance.PlayerData.HasItem( Utils.ItemType.Level, id);
                    break;
                case DebugToolsContentItemType.MISSION:
                    IsToggled = GameManager.Instance.PlayerData.HasCompletedMission(id);
                    break;
                default:
                    break;
            }
        }

    }
}
