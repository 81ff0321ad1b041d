using System;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The water of an arena's sudden death (a Water or StaticWater modifier object of the arena,
/// which switches it on and moves it). It shows the look of its water type, which a mission can
/// replace with a custom one, and a helmet that goes under drowns.
/// </summary>
public class SuddenDeathWater : MonoBehaviour
{
	public enum WaterType
	{
		Normal,
		Toxic,
		Lava
	}

	[Serializable]
	public class WaterLook
	{
		public WaterType type;
		public GameObject visual;
	}

	// the arena's own water, used unless the round settings ask for a custom one
	public WaterType waterType;
	public WaterLook[] looks;

	public bool killsHelmets = true;

	void OnEnable()
	{
		// the arena keeps the water switched off until the sudden death, so the look is picked
		// when it comes on
		WaterType type = waterType;
		Serializer.RoundSettings roundSettings = SingletonBase<GameManager>.Instance.GetCurrentRoundSettings();
		if (roundSettings != null && roundSettings.useCustomWaterType)
		{
			type = roundSettings.waterType;
		}
		ShowLook(type);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (!killsHelmets)
		{
			return;
		}

		// only the server or an offline game decides a death
		if (NetworkClient.active && !NetworkServer.active)
		{
			return;
		}

		HelmetBehavior helmet = other.GetComponent<HelmetBehavior>();
		if (helmet != null)
		{
			CarBehavior car = helmet.GetComponentInParent<CarBehavior>();
			bool wasAlive = car != null && car.alive;
			helmet.KillPlayer();
			if (wasAlive && !car.alive)
			{
				CountDrowning(car);
			}
		}
	}

	// A drowned enemy is a water kill for player 1's missions and challenges; player 1 drowned
	// counts in his statistics.
	private void CountDrowning(CarBehavior car)
	{
		if (car.GetPlayer() == 1)
		{
			SingletonBase<GameManager>.Instance.PlayerData.statistics.KilledByWater++;
			return;
		}
		GameObject sceneManager = GameObject.Find(Loader.SCENE_MANAGER_NAME);
		if (sceneManager != null)
		{
			sceneManager.GetComponent<BaseScene>().IncreaseMissionEndCondition(Serializer.Mission.EndConditionType.WaterKills, 1);
		}
	}

	/// <summary>
	/// Shows the visual of the given type and hides the others; with no visual for the type the
	/// looks stay as they are.
	/// </summary>
	private void ShowLook(WaterType type)
	{
		bool found = false;
		foreach (WaterLook look in looks)
		{
			if (look.type == type && look.visual != null)
			{
				found = true;
			}
		}
		if (!found)
		{
			return;
		}

		foreach (WaterLook look in looks)
		{
			if (look.visual != null)
			{
				look.visual.SetActive(look.type == type);
			}
		}
	}
}
