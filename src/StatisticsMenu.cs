/*
 * Shows player statistics as localized title and value pairs. Awake builds one scroll tile per
 * entry, and each OnEnable rewrites only the value texts. The share button runs a coroutine that
 * lays the same entries out in two columns on a separate canvas and renders it through its own
 * camera into a render texture. It then reads the pixels back as PNG bytes, optionally writes them
 * to disk, destroys everything it created and reports an achievement. GetStatisticValues feeds all
 * three paths and also sets entriesCount, which sizes the screenshot.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Serializer;
using System.Collections.Generic;

public class StatisticsMenu : MenuScreenBase
{

	/// <summary>
	/// A single display row: the localized title and the already formatted value text, kept
	/// together so tile and screenshot code can index both by the same position.
	/// </summary>
	private struct StatisticsMenuEntry
	{
		public string FieldTitle;
		public string FieldValue;

		public StatisticsMenuEntry (string fieldTitle,string fieldValue)
		{
			FieldTitle = fieldTitle;
			FieldValue = fieldValue;
		}
	}

	/// <summary>
	/// Entry count, padding included, from the last GetStatisticValues call that found statistics;
	/// it stays 0 until then and keeps its value when statistics are null, and the screenshot takes
	/// its row count and image height from it.
	/// </summary>
	private int entriesCount;


	/// <summary>
	/// Localization keys: each is passed to LocalizationManager.GetString to get the title shown
	/// for one statistic.
	/// </summary>
	private const string CARS_UNLOCKED = "cars_unlocked";
	private const string MISSIONS_COMPLETED = "missions_completed";
	private const string ARENAS_UNLOCKED = "arenas_unlocked";
	private const string KILLED_BY_METEOR = "killed_by_meteor";
	private const string HELMETS_UNLOCKED = "helmets_unlocked";
	private const string KILLED_BY_WATER = "killed_by_water";
	private const string PLAYED_SINGLE_PLAYER_MATCHES = "singleplayer_matches_played";
	private const string FLAWLESS_VICTORIES = "flawless_victories";
	private const string HEADSHOTS = "headshots";
	private const string MULTIPLAYER_MATCHES_PLAYED = "multiplayer_matches_played";
	private const string UNICORNS_KILLED = "unicorns_killed";
	private const string SINGLEPLAYER_MATCHES_WON = "singleplayer_matches_won";
	private const string TOTAL_PLAYTIME = "total_playtime";
	private const string KOTH_PLAYED = "koth_played";
	private const string FAVORITE_CAR = "favorite_car";
	private const string KOTH_AVERAGE_SCORE = "koth_average_score";
	private const string DEADLIEST_NEMESIS = "deadliest_nemesis";
	private const string HELMETS_SMASHED = "helmets_smashed";


	/// <summary>
	/// One tile per entry, in entry order, created once in Awake; UpdateStatisticsValues writes
	/// entry i into tile i, so the order must match GetStatisticValues.
	/// </summary>
	private GameObject[] _scrollTileReferences;
	/// <summary>
	/// When false the routine still captures and encodes the image but does not write the PNG to
	/// disk.
	/// </summary>
	public bool saveScreenShot;

	public RectTransform contentGameObject;
	public GameObject scrollTilePrefab;
	public GameObject screenshotCamPrefab;
	public GameObject screenshotCanvasPrefab;
	public GameObject headerTilePrefab;
	public GameObject leftTilePrefab;
	public GameObject rightTilePrefab;
	public GameObject footerTilePrefab;
	public GameObject shareButton;


	protected override void Awake ()
	{
		base.Awake ();

		// Tiles must exist before OnEnable refreshes them; Unity runs Awake before OnEnable on the
		// same object, so building them here keeps that order.
		InstantiateScrollTiles ();

	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		// Rewrites only the value texts each time the menu is enabled, so statistics that changed
		// while it was hidden show current numbers.
		UpdateStatisticsValues ();



	}

	public override void DidEnterMenu ()
	{
		base.DidEnterMenu ();

		AnalyticsController.GameAnalyticsDesignEvent (new string[] { "Menu","Enter","Statistics" }, 0);
		AnalyticsController.FlurryEvent ("ENTERED_STATISTICS_SCREEN");
	}


	public void ShareButtonOnClick ()
	{
		// Runs as a coroutine because the capture waits half a second between rendering and
		// reading the pixels back.
		StartCoroutine (ScreenShotRoutine ());
	}











	/// <summary>
	/// Builds every row in a fixed order: three unlock ratios, then counters and averages, then two
	/// car names, padded to an even count. Unlocks come from the open car, helmet and level id
	/// lists measured against resource manager totals over five rarities.
	/// </summary>
	private StatisticsMenuEntry[] GetStatisticValues ()
	{
		LocalizationManager localizationManager = LocalizationManager.Instance;
		List<StatisticsMenuEntry> statisticsEntries = new List<StatisticsMenuEntry> ();

		Statistics statistics = _gman.PlayerData.statistics;

		// With no statistics object the result is an empty array and entriesCount keeps its
		// previous value.
		if (statistics != null) {
			int c_unlocked = _gman.PlayerData.openCarIds.Count;
			int c_available = _gman.resourceManager.GetCarCount (Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.IAP, Rarity.Achievement);
			// The float cast avoids integer division; 12 unlocked of 40 gives 12 / 40f * 100 = 30.
			// With 0 available the float division does not throw but yields infinity or NaN.
			float c_percentage = c_unlocked / (float)c_available * 100;
			Debug.Log ("unlocked cars: " + c_unlocked + " available cars: " + c_available + " percentage " + c_percentage);

			int h_unlocked = _gman.PlayerData.openHelmetIds.Count;
			int h_available = _gman.resourceManager.GetHelmetCount (Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.IAP, Rarity.Achievement);
			float h_percentage = h_unlocked / (float)h_available * 100;
			Debug.Log ("unlocked helmets: " + h_unlocked + " available helmets: " + h_available + " percentage " + h_percentage);

			int a_unlocked = _gman.PlayerData.openLevelIds.Count;
			int a_available = _gman.resourceManager.GetArenaCount (Rarity.Common, Rarity.Rare, Rarity.Legendary, Rarity.IAP, Rarity.Achievement);
			float a_percentage = a_unlocked / (float)a_available * 100;
			Debug.Log ("unlocked levels: " + a_unlocked + " available levels: " + a_available + " percentage " + a_percentage);

			// Value text is count, slash, total, four spaces and a one-decimal percent, e.g.
			// "12/40    30.0%".
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();


			sb.Append (c_unlocked);
			sb.Append ("/");
			sb.Append (c_available);
			sb.Append ("    ");
			sb.Append (c_percentage.ToString ("0.0"));
			sb.Append ("%");
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (CARS_UNLOCKED), sb.ToString ()));

			sb = new System.Text.StringBuilder ();
			sb.Append (h_unlocked);
			sb.Append ("/");
			sb.Append (h_available);
			sb.Append ("    ");
			sb.Append (h_percentage.ToString ("0.0"));
			sb.Append ("%");
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (HELMETS_UNLOCKED), sb.ToString ()));

			sb = new System.Text.StringBuilder ();
			sb.Append (a_unlocked);
			sb.Append ("/");
			sb.Append (a_available);
			sb.Append ("    ");
			sb.Append (a_percentage.ToString ("0.0"));
			sb.Append ("%");
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (ARENAS_UNLOCKED), sb.ToString ()));

			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (PLAYED_SINGLE_PLAYER_MATCHES), statistics.GamesPlayed1PScore.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (MULTIPLAYER_MATCHES_PLAYED), statistics.GamesPlayed2PScore.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (SINGLEPLAYER_MATCHES_WON), statistics.GamesWon1PScore.ToString ()));


			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (KOTH_PLAYED), statistics.GamesPlayed1PKot.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (KOTH_AVERAGE_SCORE), statistics.KotAverageScore.ToString ("0.00")));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (HELMETS_SMASHED), statistics.HelmetSmashed.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (MISSIONS_COMPLETED), statistics.MissionCompleted.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (KILLED_BY_METEOR), statistics.KilledByMeteor.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (KILLED_BY_WATER), statistics.KilledByWater.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (FLAWLESS_VICTORIES), statistics.FlawlessVictories.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (HEADSHOTS), statistics.Headshots.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (UNICORNS_KILLED), statistics.UnicornsKilled.ToString ()));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (TOTAL_PLAYTIME), statistics.TotalPlayTimeHours.ToString ("0.00")));
			// FavoriteCar and NemesisCar results are passed through GetString as keys, so the car
			// names are localized like the titles.
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (FAVORITE_CAR), localizationManager.GetString (statistics.FavoriteCar ())));
			statisticsEntries.Add (new StatisticsMenuEntry (localizationManager.GetString (DEADLIEST_NEMESIS), localizationManager.GetString (statistics.NemesisCar ())));

			// The screenshot lays entries out two per row, so an odd count gets one blank entry to
			// fill the last right tile; the 18 entries built above are even, so none is added.
			if (statisticsEntries.Count % 2 != 0) {
				statisticsEntries.Add (new StatisticsMenuEntry (string.Empty, string.Empty));
			}

			entriesCount = statisticsEntries.Count;
		} else {
			Debug.Log ("stats null");
		}

		return statisticsEntries.ToArray ();
	}

	private void InstantiateScrollTiles ()
	{
		Debug.Log ("instantiating scroll tiles");


		StatisticsMenuEntry[] statisticValues = GetStatisticValues ();


		_scrollTileReferences = new GameObject[statisticValues.Length];
		// Total content height at 32 per entry: 18 entries give 576.
		float tileHeight = (statisticValues.Length) * 32;

		contentGameObject.sizeDelta = new UnityEngine.Vector2 (contentGameObject.sizeDelta.x, tileHeight);
		Vector2 contentVector = contentGameObject.anchoredPosition;

		for (int i = 0; i < statisticValues.Length; i++) {
			GameObject tilePrefab = (GameObject)Instantiate (scrollTilePrefab, new Vector3 (0, 0, 0), Quaternion.identity);
			tilePrefab.GetComponent<RectTransform> ().SetParent (contentGameObject);
			// Tiles stack downward from half the total height above the content's y: with 576
			// total, tile 0 sits at y + 288 and tile 17 at y + 288 - 544 = y - 256.
			tilePrefab.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (.5f, contentVector.y + tileHeight / 2 - i * 32);
			tilePrefab.transform.localScale = new UnityEngine.Vector3 (1.0f, 1.0f, 1.0f);

			_scrollTileReferences [i] = tilePrefab;



			// Text children are found in hierarchy order, so the prefab's first Text must be the
			// value field and the second the title.
			Text[] texts = tilePrefab.GetComponentsInChildren<Text> ();

			texts [0].text = statisticValues [i].FieldValue;
			texts [1].text = statisticValues [i].FieldTitle;

			texts [0].font = LocalizationManager.Instance.GetCurrentFontFamily ();
			texts [1].font = LocalizationManager.Instance.GetCurrentFontFamily ();
		}
	}

	private void UpdateStatisticsValues ()
	{
		StatisticsMenuEntry[] statisticValues = GetStatisticValues ();

		// Iterates the tiles made in Awake and indexes the new entries by the same i, so the new
		// array must be at least as long as the tile array.
		for (int i = 0; i < _scrollTileReferences.Length; i++) {
			Text[] texts = _scrollTileReferences [i].GetComponentsInChildren<Text> ();
			texts [0].text = statisticValues [i].FieldValue;
		}
	}

	private void ShowScreenshotCapturedPopup ()
	{
		// Shows the notify popup with a fixed title and message; it is raised right after
		// rendering, before the pixels are read.
		Popup popup = MenuHandlerScript.GetPopup (Utils.Popups.NotifyPopup);
		popup.Init ("Snap!", "Screenshot Saved to Gallery!", string.Empty, string.Empty, string.Empty, null, new UnityEngine.Vector2 (), null, null, 1.5f);
		MenuHandlerScript.ShowPopup (popup, false);
	}


	private IEnumerator ScreenShotRoutine ()
	{
		Debug.Log ("screenshot routine");

		float labelTileHeight = 36;
		float footerTileHeight = 45;
		float headerHeight = 109;
		// entriesCount / 2 is already integer division, so Floor changes nothing; 18 entries give
		// 9 rows of 36 = 324.
		float contentHeight = Mathf.Floor (entriesCount / 2) * labelTileHeight;


		// Full image height: 324 + 109 + 45 = 478 for 18 entries, or 154 when entriesCount is 0.
		float imageHeight = contentHeight + headerHeight + footerTileHeight;

		StatisticsMenuEntry[] statisticValues = GetStatisticValues ();


		Debug.Log("static values count: "+statisticValues.Length);

		GameObject screenShotCamObj = (GameObject)Instantiate (screenshotCamPrefab, new Vector3 (1000, 0, 0), Quaternion.identity);
		Camera screenShotCam = screenShotCamObj.GetComponent<Camera> ();


		GameObject canvasObj = (GameObject)Instantiate (screenshotCanvasPrefab, new Vector3 (1000, 0, 0), Quaternion.identity);
		Canvas canvasComponent = canvasObj.GetComponent<Canvas> ();
		RectTransform canvasRTransform = canvasObj.GetComponent<RectTransform>();
		canvasRTransform.pivot = new Vector2(.5f, 1);

		GameObject header = (GameObject)Instantiate (headerTilePrefab, new Vector3 (1000, 0, 0), Quaternion.identity);
		header.GetComponent<RectTransform> ().SetParent (canvasRTransform, false);
		header.GetComponent<RectTransform>().anchoredPosition = new Vector2 (.5f, imageHeight / 2);




		List<GameObject> tilePrefabReferences = new List<GameObject>();

		StatisticsMenuEntry[] statiscticsValues = GetStatisticValues ();


		// One row per pair: the left tile takes entry 2i and the right tile entry 2i + 1 at the
		// same y, stepping 36 down from below the header; for a 478 high image row 0 is at 239 -
		// 109 = 130 and row 8 at -158.
		for (int i = 0; i < entriesCount / 2; i++) {
			
			GameObject leftTile = (GameObject)Instantiate (leftTilePrefab, new Vector3 (1000, 0, 0), Quaternion.identity);
			leftTile.GetComponent<RectTransform> ().SetParent (canvasRTransform, false);
			leftTile.GetComponent<RectTransform>().anchoredPosition = new Vector2 (.5f, imageHeight / 2 - headerHeight - i *labelTileHeight);

			Text[] leftTiletexts = leftTile.GetComponentsInChildren<Text>();



			// Values come from statiscticsValues and titles from statisticValues; both come from
			// GetStatisticValues, so index 2i is the same entry in each.
			leftTiletexts [0].text = statiscticsValues [2 * i].FieldValue;
			leftTiletexts [1].text = statisticValues [2 * i].FieldTitle;

			tilePrefabReferences.Add (leftTile);


			Debug.Log("left tile value: "+leftTiletexts [0].text);
			Debug.Log("left tile title: "+leftTiletexts [1].text);

			leftTiletexts [0].font = LocalizationManager.Instance.GetCurrentFontFamily ();
			leftTiletexts [1].font = LocalizationManager.Instance.GetCurrentFontFamily ();


			GameObject rightTile = (GameObject)Instantiate (rightTilePrefab, new Vector3 (1000, 0, 0), Quaternion.identity);
			rightTile.GetComponent<RectTransform> ().SetParent (canvasRTransform, false);
			rightTile.GetComponent<RectTransform>().anchoredPosition = new Vector2 (.5f, imageHeight / 2 - headerHeight - i *labelTileHeight);

			Text[] rightTileTexts = rightTile.GetComponentsInChildren<Text>();
			rightTileTexts [0].text = statiscticsValues [2 * i + 1].FieldValue;
			rightTileTexts [1].text = statisticValues [2 * i + 1].FieldTitle;

			tilePrefabReferences.Add (rightTile);

			Debug.Log("right tile value: "+rightTileTexts [0].text);
			Debug.Log("right tile title: "+rightTileTexts [1].text);

			rightTileTexts [0].font = LocalizationManager.Instance.GetCurrentFontFamily ();
			rightTileTexts [1].font = LocalizationManager.Instance.GetCurrentFontFamily ();
		}

		GameObject footer = (GameObject)Instantiate (footerTilePrefab, new Vector3 (1000, 0, 0), Quaternion.identity);
		footer.GetComponent<RectTransform> ().SetParent (canvasRTransform, false);
		// The footer sits below the last row: 239 - 109 - 324 = -194 for 18 entries.
		footer.GetComponent<RectTransform>().anchoredPosition = new Vector2 (.5f, imageHeight / 2 - headerHeight - contentHeight);


		// ScreenSpaceCamera with this camera makes the canvas render in front of the screenshot
		// camera, so it appears in that camera's output.
		canvasComponent.renderMode = RenderMode.ScreenSpaceCamera;
		canvasComponent.worldCamera = screenShotCam;




		// Fixed 612 pixel width; the height is the computed image height truncated to int, RGB24
		// without mipmaps.
		Texture2D screenShot = new Texture2D (612, (int)imageHeight, TextureFormat.RGB24, false);
		RenderTexture rTex = new RenderTexture (612, (int)imageHeight, 0, RenderTextureFormat.Default);
		screenShotCam.targetTexture = rTex;

		rTex.Create ();

		// Draws one frame into rTex now; changes made to the canvas after this call would not
		// appear in the capture.
		screenShotCam.Render();


		ShowScreenshotCapturedPopup ();

		yield return new WaitForSeconds (.5f);
		// ReadPixels copies from the active render texture, so rTex is made active for the read
		// and the active target is cleared afterwards.
		RenderTexture.active = rTex;
		screenShot.ReadPixels (screenShotCam.pixelRect, 0, 0);
		screenShot.Apply ();
		RenderTexture.active = null;


		byte[] bytes = screenShot.EncodeToPNG();
		UnityEngine.Object.Destroy(screenShot);

		if (saveScreenShot) {
			// Writes to the parent folder of persistentDataPath, with a file name stamped from the
			// current local time.
			System.IO.File.WriteAllBytes(UnityEngine.Application.persistentDataPath+"/../ScreenShot-" + System.DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss") + ".png", bytes);
		}

		UnityEngine.Object.Destroy (screenShotCamObj);
		UnityEngine.Object.Destroy (canvasObj);
		UnityEngine.Object.Destroy (header);
		for (int i = 0; i < tilePrefabReferences.Count; i++) {
			UnityEngine.Object.Destroy (tilePrefabReferences [i]);
		}
		UnityEngine.Object.Destroy (footer);
		UnityEngine.Object.Destroy (rTex);

		GameManager.Instance.AchievementManager.SetAchievementValue (AchievementManager.AchievementType.ShareStats, 1);
	}


}
