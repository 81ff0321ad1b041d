/*
 * Builds a replay video query for a mission, picks its sort order by mission kind and chance, and
 * sends it to the video fetcher on the same GameObject; when loading completes, the listed
 * components are enabled.
 */
using UnityEngine;

public class MissionVideoQuery : MonoBehaviour
{
	public MonoBehaviour[] componentsToActivate;
	public AnimationCurve viralityRatio;

	public int testMission;

	private EveryplayVideoFetcher _fetcher;

	void Start()
	{
		// In debug builds a positive testMission id triggers a query at start.
		if (Debug.isDebugBuild)
		{
			if (testMission > 0)
			{
				GetVideoForMission (SingletonBase<GameManager>.Instance.resourceManager.GetMission(testMission));
			}
		}
	}

	/// <summary>
	/// Subscribes on enable and unsubscribes on disable, so LoadComplete only fires while this
	/// component is active.
	/// </summary>
	void OnEnable()
	{
		if (_fetcher == null)
			_fetcher = GetComponent<EveryplayVideoFetcher>();

		_fetcher.LoadComplete += LoadComplete;
	}

	void OnDisable()
	{
		if (_fetcher != null)
		{
			_fetcher.LoadComplete -= LoadComplete;
		}
	}

	public void GetVideoForMission(Serializer.Mission mission)
	{
		if (mission == null) {
			return;
		}

		ReplayVideoRequest request = new ReplayVideoRequest();
		request.limit = 20;
		request.missionId = mission.id;

		// Missions with an id of 20000 or more are treated as timed.
		bool isTimedMission = (mission.id >= 20000);

		float probabilityOfSpeedRun = 0.5f;
		// When the mission is won by time for player 2, half the time the fastest completed runs
		// with a game time above 0 are requested.
		if (mission.roundSettingsOverride != null &&
			mission.roundSettingsOverride.winByTime &&
			mission.roundSettingsOverride.playerToWinByTime == 2 && 
			Random.Range(0.0f, 1.0f) < probabilityOfSpeedRun)
		{
			request.sortElement = ReplayVideoRequest.SortElement.Custom;
			request.customSortElement = "metadata.gameTime";
			request.sortAscending = true;

			// get 3 videos for speeding
			request.limit = 3;

			request.filters = "\"metadata.missionCompleted\":\"true\",\"metadata.gameTime\":{\"gt\":\"0\"}";
		}
		else if (isTimedMission) 
		{
			System.DateTime now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
			System.DateTime tomorrow = now.Date.AddDays(1);
			System.TimeSpan span = (tomorrow - now);
			// Ticks are 100 ns, so dividing by 10,000,000 gives seconds. Example: at 18:00 there
			// are 21600 s left, alpha is 0.25 and the curve is read at 0.75.
			long timeUntilCycleEnds = span.Ticks / 10000000L;
			long dailyCycleLength = 86400L;

			var alpha = (float)timeUntilCycleEnds / (float)dailyCycleLength;

			// Evaluate uses the right time for the curve config
			var appetiteForVirality = viralityRatio.Evaluate(1 - alpha);

			// The same probability p is tested twice: Views comes out with chance p squared, Likes
			// with p times (1 - p), and newest first otherwise. Example: p = 0.6 gives 0.36, 0.24
			// and 0.4.
			if (Random.Range(0.0f, 1.0f) < appetiteForVirality)
			{
				if (Random.Range(0.0f, 1.0f) < appetiteForVirality)
				{
					request.sortElement = ReplayVideoRequest.SortElement.Views;
				}
				else
				{
					request.sortElement = ReplayVideoRequest.SortElement.Likes;
				}
			}
			else
			{
				request.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
			}
		}
		else
		{
			request.sortElement = ReplayVideoRequest.SortElement.CreatedAt;	
		}

		GetVideoForRequest(request);
	}

	public void GetVideoForRequest(ReplayVideoRequest request)
	{
		_fetcher.FetchVideoWithFullQuery(request.QueryString());
	}

	private void LoadComplete(EveryplayVideoFetcher fetcher)
	{
		if (componentsToActivate != null) {
			foreach (var component in componentsToActivate) {
				component.enabled = true;
			}        
		}
	}
}
