using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records matches through Everyplay. The scenes fill in metadata while a round is played; it is
/// handed to Everyplay with the mission and score details when the recording stops, so replays can
/// be found by mission, result or game time.
/// </summary>
public class EveryplayManager
{
	public EveryplayMetadata metadata;

	private bool _recording;
	private bool _paused;

	public EveryplayManager()
	{
		metadata = new EveryplayMetadata();
	}

	public void Initialize()
	{
		_recording = false;
		_paused = false;
		ResetMetaData();
	}

	public void ResetMetaData()
	{
		metadata = new EveryplayMetadata();
	}

	/// <summary>
	/// Starts a recording unless one is already going.
	/// </summary>
	public void StartRecording()
	{
		if (_recording)
		{
			return;
		}

		_recording = true;
		_paused = false;
		Everyplay.StartRecording();
	}

	public void PauseRecording(bool pause)
	{
		if (!_recording || _paused == pause)
		{
			return;
		}

		_paused = pause;
		if (pause)
		{
			Everyplay.PauseRecording();
		}
		else
		{
			Everyplay.ResumeRecording();
		}
	}

	/// <summary>
	/// Ends the recording now and keeps it with its metadata.
	/// </summary>
	public void StopRecording()
	{
		if (!_recording)
		{
			return;
		}

		Everyplay.SetMetadata(MetadataValues());

		_recording = false;
		_paused = false;
		Everyplay.StopRecording();
	}

	/// <summary>
	/// Ends the recording after delay seconds of game time.
	/// </summary>
	public void StopRecording(float delay)
	{
		if (delay <= 0f)
		{
			StopRecording();
			return;
		}

		SingletonBase<GameManager>.Instance.StopEveryplayRecordingAfterDelay(delay);
	}

	public void PlayLastRecording()
	{
		Everyplay.PlayLastRecording();
	}

	/// <summary>
	/// The metadata as Everyplay keeps it, named as in EveryplayMetadata, with the mission being
	/// played, the daily challenge and the football score added.
	/// </summary>
	private Dictionary<string, object> MetadataValues()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;

		if (gman != null)
		{
			Serializer.Mission mission = gman.currentMission;
			if (mission != null && mission.active)
			{
				metadata.missionId = mission.id;
				metadata.missionNameKey = mission.missionName;
				metadata.missionCompleted = mission.completed;
				metadata.missionPool = (int)mission.poolId;
				if (mission.roundSettingsOverride != null)
				{
					metadata.headlightsOn = mission.roundSettingsOverride.headLightsOn;
				}
			}

			if (gman.PlayerData != null && gman.CurrentDailyChallenge != null)
			{
				metadata.dailyChallengeNameKey = gman.CurrentDailyChallenge.descriptionKey;
			}

			if (metadata.gameMode == Utils.GameMode.Football)
			{
				metadata.footballScore1 = gman.footballScore1;
				metadata.footballScore2 = gman.footballScore2;
			}
		}

		Dictionary<string, object> values = new Dictionary<string, object>();
		values.Add("car1Id", metadata.car1Id);
		values.Add("car2Id", metadata.car2Id);
		values.Add("levelId", metadata.levelId);
		values.Add("missionNameKey", metadata.missionNameKey);
		values.Add("missionId", metadata.missionId);
		values.Add("dailyChallengeNameKey", metadata.dailyChallengeNameKey);
		values.Add("missionCompleted", metadata.missionCompleted);
		values.Add("blueStars", metadata.blueStars);
		values.Add("redStars", metadata.redStars);
		values.Add("kothScore", metadata.kothScore);
		values.Add("minesExploded", metadata.minesExploded);
		values.Add("minesOnField", metadata.minesOnField);
		values.Add("cowMeteors", metadata.cowMeteors);
		values.Add("helmet1Id", metadata.helmet1Id);
		values.Add("helmet2Id", metadata.helmet2Id);
		values.Add("footballScore1", metadata.footballScore1);
		values.Add("footballScore2", metadata.footballScore2);
		values.Add("humanPlayers", metadata.humanPlayers);
		values.Add("gameMode", (int)metadata.gameMode);
		values.Add("headlightsOn", metadata.headlightsOn);
		values.Add("missionPool", metadata.missionPool);
		values.Add("winner", metadata.winner);
		values.Add("deathBy", metadata.deathBy);
		values.Add("outsideScreen", metadata.outsideScreen);
		values.Add("suddenDeathActivations", metadata.suddenDeathActivations);
		values.Add("wheelsLost", metadata.wheelsLost);
		values.Add("asteroidsFallen", metadata.asteroidsFallen);
		values.Add("gotToParadiseIsland", metadata.gotToParadiseIsland);
		values.Add("helmetInsideCar", metadata.helmetInsideCar);
		values.Add("gameTime", metadata.gameTime);
		return values;
	}
}
