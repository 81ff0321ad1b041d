using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stadium in the MissionPoolRingView (the "Menus/Pool..." prefabs): its name, how many of its
/// missions are finished, and its lock with the key price while it is locked.
/// </summary>
public class MissionPoolItem : MonoBehaviour
{
	//set in each prefab, and by the ring view when it adds the item
	public Serializer.MissionPoolType poolType;

	public Text nameText;
	public Text progressText;
	public Text priceText;
	public GameObject lockObject;
	public GameObject completedObject;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		GameManager gman = SingletonBase<GameManager>.Instance;
		if (gman == null || gman.PlayerData == null || gman.PlayerData.missionPools == null)
		{
			return;
		}

		Serializer.MissionPool pool = null;
		foreach (Serializer.MissionPool mp in gman.PlayerData.missionPools)
		{
			if (mp.id == poolType)
			{
				pool = mp;
				break;
			}
		}

		if (pool == null)
		{
			return;
		}

		// Only the normal missions count; their hardcore versions are not part of the total.
		int total = 0;
		int finished = 0;
		if (pool.missions != null)
		{
			foreach (Serializer.Mission mission in pool.missions)
			{
				total++;
				if (pool.finishedMissionIds != null && pool.finishedMissionIds.Contains(mission.id))
				{
					finished++;
				}
			}
		}

		if (lockObject != null)
		{
			lockObject.SetActive(!pool.lockOpened);
		}

		if (completedObject != null)
		{
			completedObject.SetActive(total > 0 && finished >= total);
		}

		if (nameText != null)
		{
			nameText.text = SingletonBase<LocalizationManager>.Instance.GetString(pool.nameKey);
		}

		if (progressText != null)
		{
			progressText.text = finished + "/" + total;
		}

		if (priceText != null)
		{
			priceText.text = pool.unlockPrice.ToString();
		}
	}
}
