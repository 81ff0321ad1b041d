/*
 * Shows a featured replay video for a mission on a card that slides and scales into view. Each
 * mission gets a MissionVideoQueryEntry, which adds a video fetcher component, builds a replay
 * query and, on completion, calls FetcherCallback on the card. The card keeps the entries in a
 * dictionary keyed by mission id, and the daily mission's query starts in Start. The card appears
 * only for the currently selected mission, either at once if its query has finished or later from
 * the callback. Showing and dismissing both run one movement coroutine, which replaces any one
 * already running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ReplayCard : MonoBehaviour
{
    public AnimationCurve movementEase;
    public float easeSpeed;
    public Vector3 startPos;
    public Vector3 endPos;
    /// <summary>
    /// Passed to each weekly mission's query, where it turns the part of the day that has passed
    /// into a chance to sort by popularity.
    /// </summary>
    public AnimationCurve viralityRatio;
    Dictionary<int, MissionVideoQueryEntry> _missionReplays;
    /// <summary>
    /// Mission whose replay the card should show; DismissReplayCard sets it to -1 so that a query
    /// finishing later does not bring the card back.
    /// </summary>
    int _selectedMission;

    /// <summary>
    /// Kept so that a new movement can stop the one still running and the two do not fight over
    /// position and scale.
    /// </summary>
    IEnumerator _movementRoutine;

    void Start()
    {
        // ShowReplay may already have created the dictionary, with an entry still in flight.
        if (_missionReplays == null)
        {
            _missionReplays = new Dictionary<int, MissionVideoQueryEntry>();
        }

        GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            OnPlayButtonOnClick();
        });

        Serializer.Mission dailyMission = SingletonBase<GameManager>.Instance.GetDailyMission(SingletonBase<GameManager>.Instance.today.Date);
        // The daily mission's query starts here unless ShowReplay already made one, since the
        // dictionary allows only one entry per mission id.
        if (!_missionReplays.ContainsKey(dailyMission.id))
        {
            CreateMissionQueryEntry(dailyMission);
        }
    }

    /// <summary>
    /// Selecting a mission that already has a finished query shows its thumbnail and slides the
    /// card in. A query still in flight changes nothing now, and FetcherCallback shows the card
    /// later because the mission is now selected.
    /// </summary>
    public void ShowReplay(Serializer.Mission mission)
    {
        if (_missionReplays == null)
        {
            _missionReplays = new Dictionary<int, MissionVideoQueryEntry>();
        }

        if (_missionReplays.ContainsKey(mission.id))
        {
            if (_missionReplays[mission.id].isCompleted)
            {
                GetComponentInChildren<UnityEngine.UI.RawImage>().texture = _missionReplays[mission.id].fetcher.Texture;
                ShowReplayCard(1);
            }
        }
        else
        {
            // A new query is created before the selection is stored below.
            CreateMissionQueryEntry(mission);
        }

        _selectedMission = mission.id;
    }

    void PlayReplay(string videoUrl)
    {
        Everyplay.PlayVideoWithURL(videoUrl);
    }

    /// <summary>
    /// Each call adds a new fetcher component to this object. Dictionary.Add throws if the mission
    /// id already has an entry, so callers check ContainsKey first.
    /// </summary>
    public void CreateMissionQueryEntry(Serializer.Mission mission)
    {
        Debug.Log("creating replay query for " + mission.missionName);
        var fetcher = gameObject.AddComponent<EveryplayVideoFetcher>();
        _missionReplays.Add(mission.id, new MissionVideoQueryEntry(mission, fetcher, viralityRatio, this));
    }

    /// <summary>
    /// Direction 1 brings the card in and -1 sends it out. The "Shown" analytics event is sent for
    /// both.
    /// </summary>
    public void ShowReplayCard(int direction)
    {
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Featured Replay", "Shown" });
        AnalyticsController.FlurryEvent("FEATURED_REPLAY_SHOWN", new Dictionary<string, string>
        {
            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode},
        });

        if (_movementRoutine != null)
        {
            StopCoroutine(_movementRoutine);
        }

        _movementRoutine = MovementRoutine(direction);
        StartCoroutine(_movementRoutine);
    }

    public void DismissReplayCard()
    {
        _selectedMission = -1;
        ShowReplayCard(-1);
    }

    public void FetcherCallback(int missionID)
    {
        Debug.Log("video for mission: " + missionID + " found!");

        if (_selectedMission == missionID)
        {
            Debug.Log("showing replay");
            GetComponentInChildren<UnityEngine.UI.RawImage>().texture = _missionReplays[missionID].fetcher.Texture;
            ShowReplayCard(1);
        }
    }

    /// <summary>
    /// Progress and scale both move by easeSpeed per second, so they finish together. Example: with
    /// easeSpeed 2 and 0.1 s frames, progress goes 0.2, 0.4 and so on to 1 in five frames. Scale
    /// rises from 0 to 1 when coming in, and falls from 1 to 0 when going out.
    /// </summary>
    IEnumerator MovementRoutine(int direction)
    {
        bool process = true;

        // The distance is measured once from the position at the start, and each frame sets the
        // local position to that distance scaled by the eased progress.
        Vector3 distance = endPos - transform.position;
        float scale = 0;

        if (direction < 0)
        {
            distance = startPos - transform.position;
            scale = 1;
        }

        float progress = 0;
        while (process)
        {

            progress += Time.deltaTime * easeSpeed;
            // Clamping keeps the curve's input within 0 to 1 even when a long frame would push
            // past the end.
            progress = Mathf.Clamp01(progress);

            scale += direction * Time.deltaTime * easeSpeed;
            scale = Mathf.Clamp01(scale);

            float travel = movementEase.Evaluate(progress);

            transform.localPosition = distance * travel;
            transform.localScale = new Vector3(scale, scale, scale);


            // The frame that reaches 1 still applies its position and scale before the loop stops.
            if (progress >= 1)
            {
                process = false;
            }

            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    public void OnPlayButtonOnClick()
    {
        AnalyticsController.GameAnalyticsDesignEvent(new string[] { "Featured Replay", "Clicked" });
        AnalyticsController.FlurryEvent("FEATURED_REPLAY_CLICKED", new Dictionary<string, string>
        {
            {"country", SingletonBase<GameManager>.Instance.PlayerData.countryCode},
        });

        // Nothing plays unless the selected mission has an entry, for example after a dismiss has
        // set the selection to -1.
        if (_missionReplays.ContainsKey(_selectedMission))
        {
            PlayReplay(_missionReplays[_selectedMission].fetcher.VideoUrl);
        }
    }
}

/// <summary>
/// Holds one mission's replay query. The constructor subscribes to the fetcher before starting the
/// query, so the completion event has a listener by the time it fires, and completion marks the
/// entry done and notifies the owning card.
/// </summary>
public class MissionVideoQueryEntry
{
    public int missionID;
    public bool isCompleted;
    ReplayCard _replayCard;

    public EveryplayVideoFetcher fetcher;

    public MissionVideoQueryEntry(Serializer.Mission mission, EveryplayVideoFetcher fetcher, AnimationCurve viralityRatio, ReplayCard replayCard)
    {
        this.missionID = mission.id;
        this.fetcher = fetcher;
        _replayCard = replayCard;
        SubscribeToFetcher(true);
        GetVideoForMission(mission, viralityRatio);
    }

    public void SubscribeToFetcher(bool subscribe)
    {
        // Removing the handler first means that subscribing twice still leaves one handler, and
        // that passing false unsubscribes.
        fetcher.DoOnFetchComplete -= OnQueryComplete;

        if (subscribe)
        {
            fetcher.DoOnFetchComplete += OnQueryComplete;
        }
    }

    /// <summary>
    /// Default: newest 20 videos for the mission. Missions with an override where player 2 wins by
    /// time take, half the time, the three fastest completed runs with a game time above zero.
    /// Missions with id 20000 or more are treated as weekly missions and sort by popularity more
    /// often as the day goes on.
    /// </summary>
    public void GetVideoForMission(Serializer.Mission mission, AnimationCurve viralityRatio)
    {
        if (mission == null)
            return;

        ReplayVideoRequest request = new ReplayVideoRequest();

        request.limit = 20;
        request.missionId = mission.id;

        bool weeklyMission = mission.id >= 20000;

        float specialMissionLikelihood = 0.5f;

        if (mission.roundSettingsOverride != null && mission.roundSettingsOverride.winByTime && mission.roundSettingsOverride.playerToWinByTime == 2
            && UnityEngine.Random.Range(0f, 1f) < specialMissionLikelihood)
        {
            request.sortElement = ReplayVideoRequest.SortElement.Custom;
            request.customSortElement = "metadata.gameTime";
            request.sortAscending = true;
            request.limit = 3;
            request.filters = "\"metadata.missionCompleted\":\"true\",\"metadata.gameTime\":{\"gt\":\"0\"}";
        }
        else if (weeklyMission)
        {
            var now = SingletonBase<GameManager>.Instance.GetServerOrDeviceTime();
            var tomorrow = now.Date.AddDays(1);
            var remain = tomorrow - now;
            long secondsLeftToday = remain.Ticks / TimeSpan.TicksPerSecond;
            long dayLength = 86400;
            // Part of the day still left. Example: at 18:00 there are 21600 of 86400 seconds left,
            // so the ratio is 0.25 and the curve is read at 0.75, the part of the day that has
            // passed.
            float ratio = ((float)secondsLeftToday) / ((float)dayLength);
            float interpolatedValue = viralityRatio.Evaluate(1f - ratio);

            // If the curve gives p, then Views has chance p squared, Likes has p times (1 − p),
            // and newest-first has 1 − p. Example: p 0.6 gives 0.36, 0.24 and 0.4.
            if (UnityEngine.Random.Range(0f, 1f) < interpolatedValue)
            {
                if (UnityEngine.Random.Range(0f, 1f) < interpolatedValue)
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
        fetcher.FetchVideoWithFullQuery(request.QueryString());
    }

    /// <summary>
    /// This overload takes the fetcher, as its event passes it, and notifies the card through the
    /// overload below.
    /// </summary>
    public void OnQueryComplete(EveryplayVideoFetcher fetcher)
    {
        OnQueryComplete();
    }

    /// <summary>
    /// The entry is marked complete before the card is told, so a later ShowReplay for this mission
    /// can show the thumbnail at once.
    /// </summary>
    public void OnQueryComplete()
    {
        isCompleted = true;
        _replayCard.FetcherCallback(missionID);
    }
}
