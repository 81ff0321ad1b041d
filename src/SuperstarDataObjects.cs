/*
 * Reads every theme asset under "Random Generator/Custom Themes" and turns each into a superstar
 * theme with int id pools. It sorts the theme names into groups by their pools and tags, then
 * builds seven fixed mission types. CreateType gives each mission type its own copies of those
 * groups for player 1, player 2 and the arena. Both lists stay empty until Initialize runs.
 * CountCollectables loads the layout prefabs to size the collect goal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The building blocks of the superstar stadium's missions: the kinds of mission, and the themes
/// (car, helmet and arena pools) they draw from. The themes are read from the mission generator's
/// theme assets, so both describe the same content.
/// </summary>
public class SuperstarDataObjects
{
	public enum MissionTypes
	{
		Classic,
		Flawless,
		KillEnemies,
		KillEnemiesInTime,
		Survive,
		Collect,
		Headless
	}

	public List<SuperstarMissionTheme> missionThemes = new List<SuperstarMissionTheme>();
	public List<SuperstarMissionType> missionTypes = new List<SuperstarMissionType>();

	public void Initialize()
	{
		// Both lists are replaced rather than appended to, so a second call to Initialize rebuilds
		// them without doubling entries.
		missionThemes = new List<SuperstarMissionTheme>();
		missionTypes = new List<SuperstarMissionType>();

		RandomMissionData[] themeData = Resources.LoadAll<RandomMissionData>("Random Generator/Custom Themes");

		ArrayList normalCarThemes = new ArrayList();
		ArrayList smallCarThemes = new ArrayList();
		ArrayList collectorCarThemes = new ArrayList();
		ArrayList levelThemes = new ArrayList();
		ArrayList collectorLevelThemes = new ArrayList();

		foreach (RandomMissionData data in themeData)
		{
			SuperstarMissionTheme theme = new SuperstarMissionTheme();
			theme.name = data.poolname;
			theme.carPool = data.intCarpool();
			theme.helmetPool = data.intHelmetpool();
			theme.levelPool = data.intLevelpool();
			// Any listed level marks the arena pool as forced; an empty level pool leaves it
			// false.
			theme.forcedLevelPool = theme.levelPool.Count > 0;
			theme.carSize = data.hasTag(Utils.MissionGeneratorTags.GiantCars) ? SuperstarMissionTheme.CarSize.GIANT : SuperstarMissionTheme.CarSize.NORMAL;

			if (data.collectableLayouts != null && data.collectableLayouts.Length > 0)
			{
				// Only the first layout is kept as the theme's layout, but the count is the
				// largest over all layouts: for example, layouts with 5 and 8 children give 8.
				theme.collectableLayout = data.collectableLayouts[0];
				theme.maxAmountOfCollectables = CountCollectables(data.collectableLayouts);
			}

			missionThemes.Add(theme);

			// A car theme needs at least one car and the NormalCars tag to join the normal groups.
			// Those without GiantCars also join smallCarThemes, which collect missions use for
			// player 2.
			if (theme.carPool.Count > 0 && data.hasTag(Utils.MissionGeneratorTags.NormalCars))
			{
				normalCarThemes.Add(theme.name);

				if (!data.hasTag(Utils.MissionGeneratorTags.GiantCars))
				{
					smallCarThemes.Add(theme.name);
				}
			}
			if (theme.carPool.Count > 0 && data.hasTag(Utils.MissionGeneratorTags.CollectorCars))
			{
				collectorCarThemes.Add(theme.name);
			}
			// Any theme with levels can supply arenas for the regular types; the CollectorLevels
			// tag also puts it in the collect arena group.
			if (theme.levelPool.Count > 0)
			{
				levelThemes.Add(theme.name);
			}
			if (theme.levelPool.Count > 0 && data.hasTag(Utils.MissionGeneratorTags.CollectorLevels))
			{
				collectorLevelThemes.Add(theme.name);
			}
		}

		// The rules follow the mission generator's defaults for the same kind of mission.
		missionTypes.Add(CreateType("classic", Utils.GameMode.Classic, MissionTypes.Classic, "win_a_match", normalCarThemes, normalCarThemes, levelThemes));
		missionTypes.Add(CreateType("flawless", Utils.GameMode.Classic, MissionTypes.Flawless, "win_without_dying", normalCarThemes, normalCarThemes, levelThemes));

		SuperstarMissionType kill = CreateType("kill_enemies", Utils.GameMode.Koth, MissionTypes.KillEnemies, "kill_x_enemies", normalCarThemes, normalCarThemes, levelThemes);
		kill.enemies = 3;
		missionTypes.Add(kill);

		SuperstarMissionType killInTime = CreateType("kill_enemies_in_time", Utils.GameMode.Koth, MissionTypes.KillEnemiesInTime, "kill_x_in_y_seconds", normalCarThemes, normalCarThemes, levelThemes);
		killInTime.enemies = 3;
		// With 3 enemies this gives 3 * 5 + 10 = 25 seconds.
		killInTime.seconds = killInTime.enemies * 5 + 10;
		missionTypes.Add(killInTime);

		SuperstarMissionType survive = CreateType("survive", Utils.GameMode.Koth, MissionTypes.Survive, "survive", normalCarThemes, normalCarThemes, levelThemes);
		survive.timeToSurvive = 20;
		missionTypes.Add(survive);

		// Collect missions draw player 1's cars only from CollectorCars themes, player 2's from
		// non-giant normal themes, and arenas only from CollectorLevels themes.
		SuperstarMissionType collect = CreateType("collect", Utils.GameMode.Koth, MissionTypes.Collect, "collect_x_gifts", collectorCarThemes, smallCarThemes, collectorLevelThemes);
		collect.collectableObject = "PresentPickUp";
		missionTypes.Add(collect);

		SuperstarMissionType headless = CreateType("headless", Utils.GameMode.Koth, MissionTypes.Headless, "win_a_match", normalCarThemes, normalCarThemes, levelThemes);
		headless.useInvisibleHelmetForP2 = true;
		missionTypes.Add(headless);
	}

	private SuperstarMissionType CreateType(string name, Utils.GameMode gameMode, MissionTypes type, string description, ArrayList p1Themes, ArrayList p2Themes, ArrayList commonThemes)
	{
		SuperstarMissionType missionType = new SuperstarMissionType();
		missionType.name = name;
		missionType.gameMode = gameMode;
		missionType.missionType = type;
		missionType.missionDescription = description;
		// Each group is copied, so editing one mission type's themes leaves the shared groups and
		// the other types unchanged.
		missionType.p1Themes = new ArrayList(p1Themes);
		missionType.p2Themes = new ArrayList(p2Themes);
		missionType.commonThemes = new ArrayList(commonThemes);
		return missionType;
	}

	/// <summary>
	/// The most items to collect among the layouts: each child of a layout prefab is one item.
	/// </summary>
	private int CountCollectables(string[] layouts)
	{
		int max = 0;

		foreach (string layoutName in layouts)
		{
			GameObject layout = Resources.Load<GameObject>("SceneObjects/ObjectLayouts/" + layoutName);
			// A layout name that loads nothing adds nothing, so with no prefab found the result
			// stays 0.
			if (layout != null && layout.transform.childCount > max)
			{
				max = layout.transform.childCount;
			}
		}

		return max;
	}
}
