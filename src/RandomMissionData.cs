using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One theme of the daily mission generator (the assets in "Random Generator/Custom Themes"): a
/// pool of cars with their helmets and difficulty, and/or a pool of arenas with the collectable
/// layouts that fit them. MissionGenerator picks themes by their tags.
/// </summary>
[CreateAssetMenu(fileName = "theme", menuName = "Random Mission Data", order = 100)]
public class RandomMissionData : ScriptableObject
{
	//localization key of the theme, e.g. shown as "a vs b" in the mission name
	public string poolname;
	//stadium theme, matched against the generator's timed themes
	public Serializer.MissionPoolType theme;
	public Utils.MissionGeneratorTags[] tags;

	[Header("Cars")]
	//how strong the cars are, compared between the player's and the enemy's theme
	public int carDifficulty;
	public List<CarID> carpool;
	public List<HelmetID> helmetpool;

	[Header("Levels")]
	public List<LevelID> levelpool;
	//layout prefab names under "SceneObjects/ObjectLayouts", and per layout if it spawns in order
	public string[] collectableLayouts;
	public bool[] collectablesSpawnInOrder;

	public bool hasTag(Utils.MissionGeneratorTags tag)
	{
		if (tags == null)
		{
			return false;
		}

		for (int i = 0; i < tags.Length; i++)
		{
			if (tags[i] == tag)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The pools as lists of plain int ids, the form Serializer.Mission keeps them in.
	/// </summary>
	public ArrayList intCarpool()
	{
		ArrayList list = new ArrayList();

		if (carpool != null)
		{
			for (int i = 0; i < carpool.Count; i++)
			{
				list.Add((int)carpool[i]);
			}
		}

		return list;
	}

	public ArrayList intHelmetpool()
	{
		ArrayList list = new ArrayList();

		if (helmetpool != null)
		{
			for (int i = 0; i < helmetpool.Count; i++)
			{
				list.Add((int)helmetpool[i]);
			}
		}

		return list;
	}

	public ArrayList intLevelpool()
	{
		ArrayList list = new ArrayList();

		if (levelpool != null)
		{
			for (int i = 0; i < levelpool.Count; i++)
			{
				list.Add((int)levelpool[i]);
			}
		}

		return list;
	}
}
