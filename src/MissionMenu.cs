/*
 * Mission selection screen that flips the mission cards between normal and hardcore sets and
 * starts the chosen mission. Switching is a two-phase flip driven by Update: rotatingRight turns
 * every card to 90 degrees, where the MissionRingView gets the new mode and refreshes its cards,
 * then rotatingLeft turns them back to 0 and re-enables the other mode button. hardcoreActive
 * carries the requested mode from the button handlers to that midpoint. WillEnterMenu sets up the
 * mode buttons and may schedule an automatic flip to hardcore; PlaySelectedMission sets the match
 * settings and loads the game scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MissionMenu : MenuScreenBase
{
    public Text titleText;
    public Text coinText;
    public Text keyText;
    public Button normalModeButton;
    public Button hardcoreModeButton;
    public Transform scrollViewMissions;

    private bool rotatingRight;
    private bool rotatingLeft;
    private float rotationSpeed = 9f;

    private float lastAngle;

    private bool hardcoreActive;

    /// <summary>
    /// Mode buttons appear only for pool id 0 and the listed pool types; the button for the mode
    /// the ring already shows is made non-interactive, so only the other can be pressed.
    /// </summary>
    public override void WillEnterMenu()
    {
        base.WillEnterMenu();
		
		bool hardcoreButtonEnabled = false;

        Serializer.MissionPool pool = SingletonBase<GameManager>.Instance.CurrentMissionPool;
        if (pool.id == 0 || pool.id == Serializer.MissionPoolType.HalloweenStadium ||
            pool.id == Serializer.MissionPoolType.DinosaursStadium ||
            pool.id == Serializer.MissionPoolType.ChristmasStadium ||
            pool.id == Serializer.MissionPoolType.RobotsStadium ||
            pool.id == Serializer.MissionPoolType.MotordromeStadium ||
            pool.id == Serializer.MissionPoolType.AliensStadium)
        {
            hardcoreModeButton.gameObject.SetActive(true);
            normalModeButton.gameObject.SetActive(true);
			
			hardcoreButtonEnabled = true;

        } else
        {
            hardcoreModeButton.gameObject.SetActive(false);
            normalModeButton.gameObject.SetActive(false);
        }

        MissionRingView mRing = FindObjectOfType<MissionRingView>();
        if (mRing.hardcoreMissionsOn){
            hardcoreModeButton.interactable = false;
            normalModeButton.interactable = true;
        } else
        {
            hardcoreModeButton.interactable = true;
            normalModeButton.interactable = false;
        }

        //after completeting all missions rotate the wheel:
        if(pool.finishedMissionIds.Count >= pool.missions.Count &&
            pool.hardcoreMissionsUnlocked <= 1 && !mRing.hardcoreMissionsOn &&
            SingletonBase<GameManager>.Instance.currentMission != null &&
            SingletonBase<GameManager>.Instance.currentMission.completed &&
			hardcoreButtonEnabled)
        {
            // Requires every mission in the pool to be finished, hardcore unlocked at most once,
            // the ring still on normal missions, the current mission completed and the mode
            // buttons shown; then the flip to hardcore starts by itself two seconds later.
            StartCoroutine(ShowHCMissionsAfterSeconds(2f));
        }
    }

    private IEnumerator  ShowHCMissionsAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        showHardcoreMissions();
    }

    public override void DidEnterMenu()
    {
        base.DidEnterMenu();
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Menu", "Enter", "MissionMenu" }, 0f);
        keyText.text = SingletonBase<GameManager>.Instance.PlayerData.keys.ToString();
    }

    public void IAPOnClick()
    {
        MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
    }

    /// <summary>
    /// Debug builds skip the completion check; otherwise an unfinished pool, for example 7 of 10
    /// missions done, shows the info popup instead of flipping.
    /// </summary>
    public void showHardcoreMissions()
    {
        Serializer.MissionPool pool = SingletonBase<GameManager>.Instance.CurrentMissionPool;

        if (Debug.isDebugBuild || pool.finishedMissionIds.Count >= pool.missions.Count)
        {
            rotatingRight = true;
            hardcoreModeButton.interactable = false;
            hardcoreActive = true;
        }
        else
        {
            ShowHardcoreInfoPopUp();
        }
    }

    /// <summary>
    /// No completion check here: going back to normal missions is always allowed.
    /// </summary>
    public void showNormalMissions()
    {
        rotatingRight = true;
        normalModeButton.interactable = false;
        hardcoreActive = false;
    }

    protected override void Update()
    {
        // Base Update runs first so the first-frame button selection still happens.
        base.Update();

        if (rotatingRight)
        {
            // Each card moves 9 degrees per frame, so from 0 it reaches 90 on the tenth frame and
            // is snapped to exactly 90.
            foreach (Transform missionCard in scrollViewMissions)
            {
                missionCard.localEulerAngles = new Vector3(
                    missionCard.localEulerAngles.x,
                    missionCard.localEulerAngles.y + rotationSpeed,
                    missionCard.localEulerAngles.z);

                if(missionCard.localEulerAngles.y >= 90)
                {
                    missionCard.localEulerAngles = new Vector3(
                    missionCard.localEulerAngles.x,
                    90,
                    missionCard.localEulerAngles.z);

                    // At 90 degrees the phase switches to turning back, and the ring is given the
                    // requested mode and refreshes its cards.
                    rotatingRight = false;
                    rotatingLeft = true;

                    //Change the missions now
                    MissionRingView mRing = FindObjectOfType<MissionRingView>();
                    mRing.hardcoreMissionsOn = hardcoreActive;
                    mRing.RefreshCardsWithoutMovingToBeginning();
                }
            }
        }

        if (rotatingLeft)
        {
            foreach (Transform missionCard in scrollViewMissions)
            {
                // Euler angles read back between 0 and 360, so stepping below 0 wraps to 351; a
                // new angle larger than the previous one detects that wrap. Example: from 90 the
                // cards go 81, 72 and on to 0, and the next step reads 351, which is more than 0,
                // so they are snapped to 0.
                lastAngle = missionCard.localEulerAngles.y;
                missionCard.localEulerAngles = new Vector3(
                    missionCard.localEulerAngles.x,
                    missionCard.localEulerAngles.y - rotationSpeed,
                    missionCard.localEulerAngles.z);

                if (lastAngle < missionCard.localEulerAngles.y)
                {
                    missionCard.localEulerAngles = new Vector3(
                    missionCard.localEulerAngles.x,
                    0,
                    missionCard.localEulerAngles.z);

                    rotatingLeft = false;

                    // Only the button for the mode not now shown is re-enabled, matching the state
                    // WillEnterMenu sets up.
                    if (hardcoreActive)
                    {
                        normalModeButton.interactable = true;
                    }
                    else
                    {
                        hardcoreModeButton.interactable = true;
                    }
                }
            }
        }

    }

    public void PlaySelectedMission()
    {

        // Does nothing for a locked mission unless MissionRingView.ALL_MISSIONS_OPEN is set.
        if (SingletonBase<GameManager>.Instance.IsMissionLocked(SingletonBase<GameManager>.Instance.currentMission) &&
            !MissionRingView.ALL_MISSIONS_OPEN)
        {
            return;
        }

        // The current mission is replaced with the result of instantiatedMission, and that result
        // is what gets marked active and played.
        SingletonBase<GameManager>.Instance.currentMission = 
            SingletonBase<GameManager>.Instance.currentMission.instantiatedMission();
        Serializer.Mission mission = SingletonBase<GameManager>.Instance.currentMission;

        if (mission == null)
        {
            Debug.LogError("Mission missing");
            return;
        }

        mission.active = true;

        string missionName = string.Empty;

        // pentru fiecare misiune se va trimite un mesaj de analytics diferit
        if( _gman.currentMission.isRandomMission )
        {
            // Generated missions are named by their date, with month and day not zero-padded;
            // other missions use their own name.
            missionName = "GeneratedMission_" + mission.date.Year + "-" + mission.date.Month + "-" + mission.date.Day;
        }
        else
        {
            missionName = mission.missionName;
        }

        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Mission", "Started", missionName }, 0f);

        AnalyticsController.FlurryEvent("PLAY_MISSION_SELECTED",
            new Dictionary<string, string>()
			{
				{ "from", "mission_screen" },
				{ "mission", missionName }
            });

        // Human player 1 against AI player 2, and demo mode off, are set before the scene load so
        // the match reads them.
        SingletonBase<GameManager>.Instance.matchSettings.p1AIOn = false; // player 1 is human
        SingletonBase<GameManager>.Instance.matchSettings.p2AIOn = true;
        SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;

        // LoadScene completes on the next frame, so the assignment below still runs in this one.
        SceneManager.LoadScene("Game");

        SingletonBase<GameManager>.Instance.activeScene = Utils.Scenes.Main;

    }

    /// <summary>
    /// Explains in a single-button info popup that the pool must be completed before hardcore
    /// opens.
    /// </summary>
    public void ShowHardcoreInfoPopUp()
    {
        var popup = MenuHandlerScript.GetPopup(Utils.Popups.Info);

        Popup.BtnDelegate btn1del = () =>
        {
            popup.Hide();
        };

        popup.Init(SingletonBase<LocalizationManager>.Instance.GetString("hardcore"), 
            SingletonBase<LocalizationManager>.Instance.GetString("complete_mission_pool_to_open_hc"), 
            string.Empty, 
            string.Empty, 
            string.Empty,
            null, new Vector2(), btn1del);
        MenuHandlerScript.ShowPopup(popup, false);
    }
}
