using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The match part of the "Game" scene: the camera, the Loader that picks the scene class by game
/// mode, and the in-game canvas with its GameUI (start, score, pause, end panels and the drive
/// buttons of the human players).
/// </summary>
public static partial class GameScene
{
	static partial void BuildMatch()
	{
		GameObject cameraObject = Ui.Obj("Main Camera", null);
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraResizer>().targetWidth = 550f;

		Loader loader = Ui.Add<Loader>("Loader", null);
		loader.helmetHitEffect = Resources.Load<ParticleSystem>("Effects/HelmetHitEffect");
		loader.slowmotionSpeed = 0.25f;
		loader.newRoundDelay = 3f;
		loader.victoryStarPrefab = Resources.Load<GameObject>("Effects/VictoryStars");

		_canvas = BuildGameUi().transform;
		Ui.Add<UnityEngine.EventSystems.EventSystem>("EventSystem", null);
	}

	static GameUI BuildGameUi()
	{
		GameObject canvasObject = Ui.Rect("Canvas", null);
		canvasObject.AddComponent<Canvas>();
		GameUI ui = canvasObject.AddComponent<GameUI>();
		Transform canvas = canvasObject.transform;

		ui.startPanel = Ui.Rect("StartPanel", canvas);
		ui.missionText = Ui.Text("MissionText", ui.startPanel.transform);
		Ui.Text("TutorialText", ui.startPanel.transform).gameObject.AddComponent<TutorialText>();
		Ui.Button("StartButton", ui.startPanel.transform, ui, "OnClickStart");

		ui.hudPanel = Ui.Rect("HudPanel", canvas);
		Transform hud = ui.hudPanel.transform;
		ui.p1ScoreText = Ui.Text("P1Score", hud, "0");
		ui.p2ScoreText = Ui.Text("P2Score", hud, "0");
		ui.suddenDeathText = Ui.Text("SuddenDeath", hud);
		ui.missionTimerText = Ui.Text("MissionTimer", hud);
		Ui.Button("PauseButton", hud, ui, "OnClickPause");
		ui.p1Controls = DriveButtons("P1Controls", hud, ui, 1);
		ui.p2Controls = DriveButtons("P2Controls", hud, ui, 2);

		ui.pausePanel = Ui.Rect("PausePanel", canvas);
		Ui.Button("ResumeButton", ui.pausePanel.transform, ui, "OnClickResume");
		Ui.Button("RetryButton", ui.pausePanel.transform, ui, "OnClickRetry");
		Ui.Button("BackButton", ui.pausePanel.transform, ui, "OnClickBack");

		ui.endPanel = Ui.Rect("EndPanel", canvas);
		Transform end = ui.endPanel.transform;
		ui.resultText = Ui.Text("Result", end);
		ui.coinsText = Ui.Text("CoinsWon", end);
		ui.coinCounterUpdater = CoinCounter(end);
		Ui.Button("RetryButton", end, ui, "OnClickRetry");
		Ui.Button("MenuButton", end, ui, "OnClickBack");
		Ui.Button("ReplayButton", end, ui, "OnClickReplay");
		Ui.Button("WinPrizesButton", end, ui, "OnClickWinPrizes");
		return ui;
	}

	// The forward and backward buttons of one player; they are held down through
	// GameUI.ForwardDown/ForwardUp and BackwardDown/BackwardUp with the player's number.
	static GameObject DriveButtons(string name, Transform parent, GameUI ui, int player)
	{
		GameObject controls = Ui.Rect(name, parent);
		DriveButton("Forward", controls.transform, ui, player);
		DriveButton("Backward", controls.transform, ui, player);
		return controls;
	}

	// A finger down on the button calls GameUI's ...Down handler, lifting it the ...Up one.
	static void DriveButton(string name, Transform parent, GameUI ui, int player)
	{
		EventTrigger trigger = Ui.Image(name, parent).gameObject.AddComponent<EventTrigger>();
		foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp })
		{
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = type;
			entry.callback.AddPersistentListener(ui, name + (type == EventTriggerType.PointerDown ? "Down" : "Up"), player);
			trigger.triggers.Add(entry);
		}
	}

	// The player's coins, counting up to the new balance when the match pays out.
	static GameObject CoinCounter(Transform parent)
	{
		Text coins = Ui.Text("Coins", parent);
		CoinCounterAnimation counter = coins.gameObject.AddComponent<CoinCounterAnimation>();
		counter.plusCoinsText = Ui.Text("PlusCoins", coins.transform);
		counter.plusCoinsText.gameObject.AddComponent<ShowCoinUpdate>();
		counter.plusCoinsText.gameObject.SetActive(false);
		return coins.gameObject;
	}
}
