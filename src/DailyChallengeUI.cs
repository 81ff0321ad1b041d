using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows today's daily challenge: its description, the progress towards it and the reward. The
/// progress follows the challenge while a match counts it, and Serializer.DailyChallenge calls
/// ShowCompleted the moment it is completed.
/// </summary>
public class DailyChallengeUI : MonoBehaviour
{
	//parent of the texts below; hidden when there is no challenge
	public GameObject content;
	public Text descriptionText;
	public Text progressText;
	public Text rewardText;
	//shown once the challenge is completed, the progress is hidden then
	public GameObject completedObject;
	public GameObject progressObject;

	private Serializer.DailyChallenge _shownChallenge;
	private int _shownStatus = -1;

	void OnEnable()
	{
		Refresh();
	}

	void Update()
	{
		Serializer.DailyChallenge challenge = CurrentChallenge();

		if (challenge != _shownChallenge || (challenge != null && challenge.status != _shownStatus))
		{
			Refresh();
		}
	}

	public void ShowCompleted()
	{
		Refresh();

		if (completedObject != null)
		{
			completedObject.SetActive(true);
		}

		if (progressObject != null)
		{
			progressObject.SetActive(false);
		}

		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("Completed");
		}
	}

	// None before the GameManager has loaded the player data.
	private Serializer.DailyChallenge CurrentChallenge()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		if (gman == null || gman.PlayerData == null)
		{
			return null;
		}

		return gman.CurrentDailyChallenge;
	}

	private void Refresh()
	{
		Serializer.DailyChallenge challenge = CurrentChallenge();

		_shownChallenge = challenge;
		_shownStatus = challenge != null ? challenge.status : -1;

		if (content != null)
		{
			content.SetActive(challenge != null);
		}

		if (challenge == null)
		{
			return;
		}

		LocalizationManager loc = SingletonBase<LocalizationManager>.Instance;
		bool completed = challenge.status >= challenge.requirement;

		if (descriptionText != null)
		{
			if (challenge.descriptionReplaceStrings != null)
			{
				descriptionText.text = loc.GetFormattedString(challenge.descriptionKey, challenge.descriptionReplaceStrings);
			}
			else
			{
				descriptionText.text = loc.GetString(challenge.descriptionKey);
			}
		}

		if (progressText != null)
		{
			progressText.text = Mathf.Min(challenge.status, challenge.requirement) + "/" + challenge.requirement;
		}

		if (rewardText != null)
		{
			rewardText.text = (challenge.CoinRewardAmount() * SingletonBase<GameManager>.Instance.GetRewardMultiplier()).ToString();
		}

		if (completedObject != null)
		{
			completedObject.SetActive(completed);
		}

		if (progressObject != null)
		{
			progressObject.SetActive(!completed);
		}
	}
}
