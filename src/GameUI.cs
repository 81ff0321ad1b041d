using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game UI on the "Canvas" of the Game scene. It starts the match from the start panel,
/// carries the drive buttons of the human players, shows scores, the sudden death countdown and the
/// mission timer, pauses and resumes, and at the end shows the result and the coins won with
/// retry, menu, replay and prize machine buttons. Buttons call the On... methods; the drive buttons
/// call ForwardDown/ForwardUp and BackwardDown/BackwardUp with their player's number.
/// </summary>
public class GameUI : MonoBehaviour
{
	[Header("Panels")]
	public GameObject startPanel;
	public GameObject hudPanel;
	public GameObject pausePanel;
	public GameObject endPanel;
	public GameObject missionRewardPanel;

	[Header("Drive buttons")]
	public GameObject p1Controls;
	public GameObject p2Controls;

	[Header("Texts")]
	public Text p1ScoreText;
	public Text p2ScoreText;
	public Text suddenDeathText;
	public Text missionTimerText;
	public Text missionText;
	public Text resultText;
	public Text coinsText;

	[Header("Coins")]
	public GameObject coinCounterUpdater;

	// The countdown shows from this many seconds left.
	public int suddenDeathWarningSeconds = 10;

	private BaseScene _scene;
	private bool _started;
	private bool _gameOver;
	private int _winner;
	private bool _suddenDeathCounting;

	private BaseScene Scene
	{
		get
		{
			if (_scene == null)
			{
				GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
				if (sceneManager != null)
				{
					_scene = sceneManager.GetComponent<BaseScene>();
				}
			}
			return _scene;
		}
	}

	private void OnEnable()
	{
		BaseScene.PlayerScored += OnPlayerScored;
		BaseScene.GameStateChanged += OnGameStateChanged;
		BaseScene.SuddenDeathTimerTick += OnSuddenDeathTimerTick;
		BaseScene.MissionTimerTick += OnMissionTimerTick;
		InputManager.KeyDown += OnKeyDown;
		HumanController.ReleaseAll();
	}

	private void OnDisable()
	{
		BaseScene.PlayerScored -= OnPlayerScored;
		BaseScene.GameStateChanged -= OnGameStateChanged;
		BaseScene.SuddenDeathTimerTick -= OnSuddenDeathTimerTick;
		BaseScene.MissionTimerTick -= OnMissionTimerTick;
		InputManager.KeyDown -= OnKeyDown;
		HumanController.ReleaseAll();
	}

	private void Start()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		// A Wi-Fi round starts by itself, so the HUD shows from the first round on; each device
		// drives its own car with player 1's buttons.
		bool wifi = gman.matchSettings.gameMode == Utils.GameMode.Multiplayer;
		_started = wifi;

		SetActive(startPanel, !wifi);
		SetActive(hudPanel, wifi);
		SetActive(pausePanel, false);
		SetActive(endPanel, false);
		SetActive(p1Controls, !gman.matchSettings.p1AIOn);
		SetActive(p2Controls, !wifi && !gman.matchSettings.p2AIOn && gman.matchSettings.gameMode != Utils.GameMode.Koth);
		SetActive(suddenDeathText, false);
		SetActive(missionTimerText, false);
		SetActive(p2ScoreText, gman.matchSettings.gameMode != Utils.GameMode.Koth);
		ResetScores();

		if (missionText != null)
		{
			Serializer.Mission mission = gman.currentMission;
			if (mission != null && mission.active && !string.IsNullOrEmpty(mission.missionDescription))
			{
				string[] replacements = mission.missionDescriptionReplaceStrings != null ? mission.missionDescriptionReplaceStrings : new string[0];
				missionText.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString(mission.missionDescription, replacements);
			}
			else
			{
				missionText.text = string.Empty;
			}
		}
	}

	#region buttons

	public void OnClickStart()
	{
		if (_started || Scene == null)
		{
			return;
		}

		_started = true;
		SetActive(startPanel, false);
		SetActive(hudPanel, true);
		Scene.StartGame();
	}

	public void OnClickPause()
	{
		if (!_started || _gameOver || Scene == null)
		{
			return;
		}

		HumanController.ReleaseAll();
		Scene.Pause();
		SetActive(pausePanel, true);
	}

	public void OnClickResume()
	{
		if (Scene == null)
		{
			return;
		}

		SetActive(pausePanel, false);
		Scene.Unpause();
	}

	public void OnClickRetry()
	{
		if (Scene == null)
		{
			return;
		}

		HumanController.ReleaseAll();
		SetActive(pausePanel, false);
		SetActive(endPanel, false);
		SetActive(startPanel, false);
		SetActive(hudPanel, true);
		_started = true;
		Scene.Retry();
	}

	public void OnClickBack()
	{
		if (Scene == null)
		{
			return;
		}

		HumanController.ReleaseAll();
		Scene.Back();
	}

	public void OnClickReplay()
	{
		if (Scene != null)
		{
			Scene.PlayReplay();
		}
	}

	public void OnClickWinPrizes()
	{
		if (Scene != null)
		{
			Scene.OnClickWinPrizesSlider();
		}
	}

	public void ForwardDown(int player)
	{
		HumanController.SetButton(player, true, true);
	}

	public void ForwardUp(int player)
	{
		HumanController.SetButton(player, true, false);
	}

	public void BackwardDown(int player)
	{
		HumanController.SetButton(player, false, true);
	}

	public void BackwardUp(int player)
	{
		HumanController.SetButton(player, false, false);
	}

	#endregion

	/// <summary>
	/// Shows the coins just won (or spent) and plays the coin counter when there is one.
	/// </summary>
	public void PlayFlyingCoins(int amount, bool playCoins)
	{
		if (coinsText != null)
		{
			coinsText.text = amount >= 0 ? "+" + amount : amount.ToString();
		}

		if (coinCounterUpdater != null)
		{
			CoinCounterAnimation counter = coinCounterUpdater.GetComponent<CoinCounterAnimation>();
			if (counter != null)
			{
				counter.PlayCoins(amount, playCoins);
			}
		}

		Debug.Log("Coins won: " + amount);
	}

	#region scene events

	/// <summary>
	/// A score of 0 with a win is a win without points (time ran out, a king of the hill run ended),
	/// which leaves the shown score alone.
	/// </summary>
	private void OnPlayerScored(int player, int score, bool playerWon)
	{
		if (!(playerWon && score == 0))
		{
			if (player == 1)
				SetText(p1ScoreText, score.ToString());
			else if (player == 2)
				SetText(p2ScoreText, score.ToString());
		}

		if (playerWon)
		{
			_winner = player;
		}
	}

	private void OnGameStateChanged(GameStateEvent gameStateEvent)
	{
		switch (gameStateEvent)
		{
			case GameStateEvent.GameStarted:
				_gameOver = false;
				_winner = 0;
				ResetScores();
				SetActive(endPanel, false);
				SetText(coinsText, string.Empty);
				break;
			case GameStateEvent.RoundStarted:
				_suddenDeathCounting = false;
				SetActive(suddenDeathText, false);
				break;
			case GameStateEvent.GameEnded:
				_gameOver = true;
				HumanController.ReleaseAll();
				SetActive(pausePanel, false);
				SetActive(endPanel, true);
				// A completed mission's reward screen comes over the end panel.
				Serializer.Mission mission = SingletonBase<GameManager>.Instance.currentMission;
				SetActive(missionRewardPanel, mission != null && mission.active && mission.completed);
				SetText(resultText, ResultString());
				break;
		}
	}

	/// <summary>
	/// The countdown shows its last suddenDeathWarningSeconds; when it has run out the sudden death
	/// itself is announced.
	/// </summary>
	private void OnSuddenDeathTimerTick(int secondsLeft)
	{
		if (secondsLeft > 0)
		{
			_suddenDeathCounting = true;
			SetActive(suddenDeathText, secondsLeft <= suddenDeathWarningSeconds);
			SetText(suddenDeathText, secondsLeft.ToString());
		}
		else if (_suddenDeathCounting)
		{
			SetActive(suddenDeathText, true);
			SetText(suddenDeathText, SingletonBase<LocalizationManager>.Instance.GetString("sudden_death"));
		}
	}

	private void OnMissionTimerTick(int secondsLeft)
	{
		int seconds = Mathf.Max(secondsLeft, 0);
		SetActive(missionTimerText, true);
		SetText(missionTimerText, (seconds / 60) + ":" + (seconds % 60).ToString("00"));
	}

	private void OnKeyDown(InputManager.Keys key)
	{
		if (key != InputManager.Keys.AndroidBackButton)
		{
			return;
		}

		if (!_started || _gameOver)
		{
			OnClickBack();
		}
		else if (pausePanel != null && pausePanel.activeSelf)
		{
			OnClickResume();
		}
		else
		{
			OnClickPause();
		}
	}

	#endregion

	private string ResultString()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		LocalizationManager lman = SingletonBase<LocalizationManager>.Instance;

		if (gman.matchSettings.gameMode == Utils.GameMode.Koth)
		{
			return lman.GetString("game_over");
		}

		// Football ends the game before it reports the last goal: the scores tell the winner.
		int winner = _winner;
		if (gman.matchSettings.gameMode == Utils.GameMode.Football || gman.matchSettings.gameMode == Utils.GameMode.Multiplayer && gman.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football)
		{
			winner = gman.footballScore1 > gman.footballScore2 ? 1 : 2;
		}

		if (gman.matchSettings.p2AIOn)
		{
			return lman.GetString(winner == 1 ? "you_win" : "you_lose");
		}

		return lman.GetString(winner == 1 ? "blue_wins" : "red_wins");
	}

	private void ResetScores()
	{
		SetText(p1ScoreText, "0");
		SetText(p2ScoreText, "0");
	}

	private static void SetActive(GameObject target, bool active)
	{
		if (target != null)
		{
			target.SetActive(active);
		}
	}

	private static void SetActive(Component target, bool active)
	{
		if (target != null)
		{
			target.gameObject.SetActive(active);
		}
	}

	private static void SetText(Text target, string text)
	{
		if (target != null)
		{
			target.text = text;
		}
	}
}
