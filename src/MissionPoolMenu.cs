/*
 * Pool selection screen: it enters or unlocks the pool shown by the ring view and keeps the
 * background scene in step. It moves the background camera on enter and hide, and swaps the
 * background level when a pool is entered or the screen is left. ChangeBGLevel reloads the
 * background only when the level or game mode changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPoolMenu : MenuScreenBase
{
	private BackgroundScene _bgScene;
	/// <summary>
	/// -1 matches no level, so the first ChangeBGLevel call always reloads the background.
	/// </summary>
	private int _currentBGLevel = -1;

	public MissionPoolRingView ringView;

	public Text titleText;
	public Text keyText;

	public Button playButton;
	public GameObject playButtonMiddle;
	public Button unlockButton;
	public GameObject unlockButtonMiddle;
	public GameObject lockedInfo;
	public Text unlockPriceLabel;
	public Text unlockButtonPriceLabel;

	public void EnterSelectedMissionPool()
	{
		SingletonBase<GameManager>.Instance.CurrentMissionPool = ringView.CurrentPool;

		BgScene();

		// The pool's own background level is used unless it is 0, in which case the background
		// scene's default level is used.
		var levelId = 
			ringView.CurrentPool.menuBackgroundLevelID != 0 ?
				ringView.CurrentPool.menuBackgroundLevelID :
				BgScene().bgLevelID;

		ChangeBGLevel((int)levelId, Utils.GameMode.Koth);

		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.MissionSelection);

		var atmosphereSound = SingletonBase<GameManager>.Instance.CurrentMissionPool.musicFile;
		// Pools without a music file fall back to the basic menu music.
		if (atmosphereSound == null)
		{
			atmosphereSound = SingletonBase<AudioManager>.Instance.basicMusicFile;
		}

		SingletonBase<AudioManager>.Instance.ChangeMusic(atmosphereSound);
	}

	public void IAPOnClick()
	{
		MenuHandlerScript.TransitionToNextScreen(Utils.Menus.IAPShop);
	}

	/// <summary>
	/// Example: a price of 5 with 3 keys only logs and returns; with 8 keys, 3 remain, the pool is
	/// marked opened and saved, the unlock achievement is completed for its id, and the item and
	/// buttons are refreshed.
	/// </summary>
	public void UnlockSelectedMissionPool()
	{
		if (ringView.CurrentPool.unlockPrice > SingletonBase<GameManager>.Instance.PlayerData.keys)
		{
			Debug.Log("Not enough keys to unlock");
			return;
		}
        
		SingletonBase<GameManager>.Instance.PlayerData.keys -= ringView.CurrentPool.unlockPrice;
		ringView.CurrentPool.lockOpened = true;
        
		SingletonBase<GameManager>.Instance.SaveGame();
		SingletonBase<GameManager>.Instance.AchievementManager.CompleteAchievementType(
			AchievementManager.AchievementType.UnlockStadium,
			(int)ringView.CurrentPool.id);

		MissionPoolItem itemScript = ringView.ObjectAtIndex(ringView.CurrentItem).GetComponent<MissionPoolItem>();
		itemScript.Refresh();
        
		ringView.RefreshButtons(ringView.CurrentPool);
	}

	public override void WillEnterMenu()
	{
		base.WillEnterMenu();
		BgScene().MoveCamera(true);
		titleText.font = SingletonBase<LocalizationManager>.Instance.GetCurrentFontFamily();
	}

	public override void DidEnterMenu()
	{
		base.DidEnterMenu();
		keyText.text = SingletonBase<GameManager>.Instance.PlayerData.keys.ToString();
		AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Menu", "Enter", "MissionPoolMenu" }, 0f);
	}

	public override void Hide()
	{
		base.Hide();
		BgScene().MoveCamera(false);
	}

	/// <summary>
	/// Leaving restores the background scene's default level and game mode, then reloads its cars.
	/// </summary>
	public override void TransitionToPreviousScreen()
	{
		base.TransitionToPreviousScreen();
		ChangeBGLevel((int)BgScene().bgLevelID, BgScene().gameMode);
		BgScene().LoadBGCars();
	}

	private void ChangeBGLevel(int level, Utils.GameMode gameMode)
	{
		// For the same level and game mode, Retry and the car reload are skipped.
		if (level == _currentBGLevel && gameMode == _gman.matchSettings.gameMode)
		{
			return;
		}

		_gman.matchSettings.level = level;
		_gman.matchSettings.demoMode = true;
		_gman.matchSettings.gameMode = gameMode;
		_currentBGLevel = level;
        
		BgScene().Retry();
		BgScene().LoadRandomCars();
	}

	/// <summary>
	/// Finds the BackgroundScene once and caches it; if none is found, it searches again on the
	/// next call.
	/// </summary>
	private BackgroundScene BgScene()
	{
		if (_bgScene != null)
		{
			return _bgScene;
		}

		_bgScene = FindObjectOfType<BackgroundScene>();
		return _bgScene;
	}
}
