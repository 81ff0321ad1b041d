using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission part of the "Game" scene's canvas: the reward screen a completed mission ends on
/// (the plain reward, or double it with a rewarded video), and the daily challenge with its
/// progress, which the match counts when it fits the challenge.
/// </summary>
public static partial class GameScene
{
	static partial void BuildMissionUi()
	{
		_canvas.GetComponent<GameUI>().missionRewardPanel = BuildMissionReward(_canvas).gameObject;
		BuildDailyChallenge(_canvas);
	}

	static ChooseMissionReward BuildMissionReward(Transform canvas)
	{
		GameObject go = Ui.Rect("MissionReward", canvas);
		go.SetActive(false);
		ChooseMissionReward reward = go.AddComponent<ChooseMissionReward>();
		Transform t = go.transform;
		reward.topic = Ui.Text("Topic", t);

		Button normal = Ui.Button("NormalReward", t, reward, "OnClickNormalReward");
		Localize(normal, "collect");
		reward.normalRewardParent = normal.GetComponent<RectTransform>();
		reward.normalRewardText = Ui.Text("Coins", normal.transform);

		Button double_ = Ui.Button("DoubleReward", t, reward, "OnClickDoubleReward");
		Localize(double_, "double_reward");
		reward.doubleRewardParent = double_.gameObject;
		reward.doubleRewardCoffin = Ui.Image("Coffin", double_.transform).rectTransform;
		reward.doubleRewardText = Ui.Text("Coins", double_.transform);

		GameObject prefabs = Ui.Obj("MissionPrefabs", null);
		prefabs.SetActive(false);
		reward.sparklePrefab = Ui.Image("Sparkle", prefabs.transform).gameObject;
		return reward;
	}

	static DailyChallengeUI BuildDailyChallenge(Transform canvas)
	{
		DailyChallengeUI ui = Ui.Rect("DailyChallenge", canvas).AddComponent<DailyChallengeUI>();
		ui.content = Ui.Rect("Content", ui.transform);
		Transform content = ui.content.transform;
		ui.descriptionText = Ui.Text("Description", content);
		ui.progressObject = Ui.Rect("Progress", content);
		ui.progressText = Ui.Text("Count", ui.progressObject.transform);
		ui.rewardText = Ui.Text("Reward", content);
		ui.completedObject = Ui.Text("Completed", content).gameObject;
		ui.completedObject.AddComponent<LocalizedLabel>().localizationKey = "daily_challenge_complete";
		return ui;
	}

	static void Localize(Button button, string key)
	{
		button.GetComponentInChildren<Text>(true).gameObject.AddComponent<LocalizedLabel>().localizationKey = key;
	}
}
