/*
 * Builds one random daily mission from a seed by filling a Serializer.Mission with a rarity,
 * reward set, game mode, car, helmet and level pools, end conditions and round settings.
 * Initialize must run first: it loads the RandomMissionData assets that every pool lookup filters.
 * GetDaily seeds one System.Random, picks a weighted mission type, and hands the mission to one
 * generate method, each of which draws pools through getRandomMissionDataObject. A shared call
 * counter and theme slots let an active timed theme take over the first, second or third lookup.
 * Because every choice comes from the one seeded generator, the same seed and data give the same
 * mission.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "theme", menuName = "Mission Generator", order = 99)]
public class MissionGenerator : ScriptableObject
{
    /// <summary>
    /// GetDaily's switch picks the generate method by these values; a value without its own case
    /// there, such as KOTH_HEADLESS, falls to the default and gets a classic mission.
    /// </summary>
    public enum MissionTypeEnums
    {
        KOTH_DEFAULT,
        KOTH_KILL_ENEMIES_IN_TIME,
        KOTH_HEADLESS,
        KOTH_SURVIVE,
        CLASSIC_DEFAULT,
        COLLECT,

        MINIBOSS
    }

    /// <summary>
    /// One weighted entry in missionTypes, set in the inspector; randomMissionType reads only the
    /// weight that matches the mission's rarity.
    /// </summary>
    [System.Serializable]
    public class MissionType
    {
        public MissionTypeEnums name;
        /// <summary>
        /// Relative weights, not percentages: a type's chance is its weight divided by the sum of
        /// that rarity's weights over all entries, and a weight of 0 removes the type for that
        /// rarity.
        /// </summary>
        public int weightCommon = 10;
        public int weightRare = 10;
        public int weightLegendary = 10;

        /// <summary>
        /// When false, the headlight roll at the end of GetDaily is skipped, so such missions never
        /// get darkness.
        /// </summary>
        public bool darknessAllowed = true;
    }

    /// <summary>
    /// A date window during which GetDaily forces pools of the given theme or themes into the
    /// mission.
    /// </summary>
    [System.Serializable]
    public class TimedTheme 
    {
        public Serializer.MissionPoolType primaryTheme;

        public bool hasSecondaryTheme;
        public Serializer.MissionPoolType secondaryTheme;

        public int startYear = 2000;
        public int startMonth = 1;
        public int startDay = 1;

        public int endYear = 2000;
        public int endMonth = 1;
        public int endDay = 1;

        /// <summary>
        /// Built with the DateTime constructor, so an impossible day or month set in the inspector
        /// throws when GetDaily checks the window.
        /// </summary>
        public DateTime getStartDate()
        {
            return new DateTime(startYear, startMonth, startDay);
        }

        public DateTime getEndDate()
        {
            return new DateTime(endYear, endMonth, endDay);
        }
    }

    //this is just the generic template for welcome to gas town missions. the missions you get from this may have additonal rewards imbedded in
    //the loading screen
    private Serializer.Mission.Reward[] commonReward = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 20),
                                                                                           new Serializer.Mission.Reward(Serializer.Mission.RewardType.CoinsWithAdReward, 100)};
    /// <summary>
    /// These arrays are assigned to missions by reference, so every mission of one rarity shares
    /// the same Reward array instance.
    /// </summary>
    private Serializer.Mission.Reward[] rareReward = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 50),
                                                                                          new Serializer.Mission.Reward(Serializer.Mission.RewardType.CoinsWithAdReward, 175)};
    private Serializer.Mission.Reward[] legendaryReward = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150),
                                                                                              new Serializer.Mission.Reward(Serializer.Mission.RewardType.CoinsWithAdReward, 350)};

    /// <summary>
    /// Created fresh from the seed on each GetDaily call; all random choices of one mission draw
    /// from it in a fixed order, so adding, removing or reordering a Next call changes the mission
    /// every seed produces.
    /// </summary>
    private System.Random rnd;
    /// <summary>
    /// Filled by Initialize; it is the only source getRandomMissionDataObject searches, so GetDaily
    /// depends on Initialize having run.
    /// </summary>
    private List<RandomMissionData> _missionDataObjects = new List<RandomMissionData>();

    public MissionType[] missionTypes;

    public TimedTheme[] timedThemes;

    private bool _hasPrimaryTheme;
    private bool _hasSecondaryTheme;

    /// <summary>
    /// Values 1 to 3 name which pool lookup (by _timesRandomizerIsUsed) must use the theme; -1
    /// means no lookup is forced, since the counter is at least 1 when compared.
    /// </summary>
    private int _usePrimaryThemeAt;
    private int _useSecondaryThemeAt;

    /// <summary>
    /// Counts getRandomMissionDataObject calls within one GetDaily; reset there before any lookup
    /// so the theme slots line up with the first, second and third lookups.
    /// </summary>
    private int _timesRandomizerIsUsed = 0;

    private Serializer.MissionPoolType _primaryTheme;
    private Serializer.MissionPoolType _secondaryTheme;
    private bool _forcedPool;


    /// <summary>
    /// Percent chance out of 100 that a classic mission asks for a win without losing a round.
    /// </summary>
    public int FlawlessChange = 25;    
    public int DarknessChange = 10;    //The chance that if a level is allowed to use headlights, they will use them.


    /// <summary>
    /// Replaces the list rather than appending, so calling it again does not duplicate entries.
    /// </summary>
    public void Initialize()
    {
        RandomMissionData[] itemsFromResources = Resources.LoadAll<RandomMissionData>("Random Generator/Custom Themes");

        _missionDataObjects = new List<RandomMissionData>();
        _missionDataObjects.AddRange(itemsFromResources);
    }

    /// <summary>
    /// The seed doubles as the day number: it sets the id, date and dayOffset, and -1 is treated as
    /// no seed, logging an error and returning null.
    /// </summary>
    public Serializer.Mission GetDaily(DateTime currentDate, int seed = -1)
    {
        if (seed == -1)
        {
            Debug.LogError("No date given for daily mission generator!");
            return null;
        }

        // All per-call state below is reset here because the generator is a shared asset and
        // fields from the previous call would otherwise leak into this mission.
        rnd = new System.Random(seed);

        _timesRandomizerIsUsed = 0;
        _hasPrimaryTheme = false;
        _hasSecondaryTheme = false;
        _usePrimaryThemeAt = -1;
        _useSecondaryThemeAt = -1;

        //loop through the array holding the timed missions
        foreach (TimedTheme tt in timedThemes)
        {
            //if the dateTime is between the two times, we use this for modifying our daily. If you want to set a theme for a week, just have the date be like a week apart
            if (currentDate > tt.getStartDate() && currentDate < tt.getEndDate())
            {
                // Every matching theme overwrites the primary one, so with overlapping windows the
                // last match in the array wins; a secondary theme is only set, never cleared, so
                // an earlier match's secondary stays if a later match has none.
                _hasPrimaryTheme = true;
                _primaryTheme = tt.primaryTheme;
                if (tt.hasSecondaryTheme)
                {
                    _hasSecondaryTheme = true;
                    _secondaryTheme = tt.secondaryTheme;
                }
            }
        }

        Serializer.Mission m = new Serializer.Mission();
        // For example seed 10 gives id 20110 and a date 10 days after the start date below, since
        // days is just id minus 20100.
        m.id = 20100 + seed;
        m.dayOffset = seed;

        m.isRandomMission = true;

        //start date is before any welcome to gas town mission; 3d day
        System.DateTime startDate = new System.DateTime(2016, 4, 26);
        double days = m.id - 20100;
        System.DateTime resultDate = startDate.AddDays(days);
        m.date = resultDate;


        // Next(0, 100) gives 0 to 99, so values 0 to 84 make the mission Common (85 percent) and
        // 85 to 99 make it Rare; Legendary is never chosen here.
        int roll = rnd.Next(0, 100);
        if (roll < 85)
        {
            m.rarity = Rarity.Common;
            m.rewards = commonReward;
        }
        else
        {
            m.rarity = Rarity.Rare;
            m.rewards = rareReward;
        }

        m.missionName = "daily_challenge";
        m.missionDescription = "win_a_match";
        m.roundSettingsOverride = new Serializer.RoundSettings();

        // Called after the rarity is set, since the weights it sums depend on it, and before the
        // theme slots are rolled, which fixes its place in the random sequence.
        MissionType missionType = randomMissionType(m);

        if (_hasPrimaryTheme)
        {
            // Next(1, 4) gives 1, 2 or 3, matching the three pool lookups that the classic, koth
            // and collector generators make; for example 3 forces the level pool lookup to the
            // primary theme.
            _usePrimaryThemeAt = rnd.Next(1, 4);

            if (_hasSecondaryTheme)
            {
                _useSecondaryThemeAt = _usePrimaryThemeAt;

                // Rerolls until the secondary slot differs from the primary one, so the two themes
                // never compete for the same lookup.
                while (_useSecondaryThemeAt == _usePrimaryThemeAt)
                {
                    _useSecondaryThemeAt = rnd.Next(1, 4);
                }
            }
        }

        switch (missionType.name)
        {
            case MissionTypeEnums.CLASSIC_DEFAULT:
                m = generateClassicMission(m);
                break;
            case MissionTypeEnums.KOTH_DEFAULT:
                m = generateKothMission(m, missionType);
                break;
            case MissionTypeEnums.KOTH_KILL_ENEMIES_IN_TIME:
                m = generateKothMission(m, missionType);
                break;
            case MissionTypeEnums.KOTH_SURVIVE:
                m = generateKothMission(m, missionType);
                break;
            case MissionTypeEnums.COLLECT:
                m = generateCollectorMission(m);
                break;
            case MissionTypeEnums.MINIBOSS:
                m = generateMinibossMission(m);
                break;
            default:
                m = generateClassicMission(m);
                break;
        }
        
        //throw dice to see if we use headlights
        if (missionType.darknessAllowed)
        {
            // With the default DarknessChange of 10, rolls 0 to 9 turn headlights on, a 10 percent
            // chance; the roll is only taken when darkness is allowed.
            if (rnd.Next(0,100) < DarknessChange)
            {
                m.roundSettingsOverride.headLightsOn = true;
            }
        }

        return m;
    }

    /// <summary>
    /// Picks player 1 cars, player 2 cars and then a level, in that order, which is the order the
    /// theme slots 1, 2 and 3 refer to.
    /// </summary>
    private Serializer.Mission generateClassicMission(Serializer.Mission m)
    {
        m.gameMode = Utils.GameMode.Classic;


        RandomMissionData data1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);


        RandomMissionData data2 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);
        RandomMissionData data3;
        //if one of them has one of the giant performers here, the level must use a level that can handle it.
        if (data1.hasTag(Utils.MissionGeneratorTags.GiantCars) || data2.hasTag(Utils.MissionGeneratorTags.GiantCars))
            data3 = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.GiantLevels);
        else
            data3 = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.NormalLevels);

        m.carPoolP1 = data1.intCarpool();

        // A helmet pool is only set when the data has helmets, otherwise the mission's helmet pool
        // keeps whatever the new Mission starts with.
        if (data1.helmetpool.Count > 0)
            m.helmetPoolP1 = data1.intHelmetpool();

        m.carPoolP2 = data2.intCarpool();

        if (data2.helmetpool.Count > 0)
            m.helmetPoolP2 = data2.intHelmetpool();

        m.levelPool = data3.intLevelpool();

        LocalizationManager lm = LocalizationManager.Instance;
        m.missionName = lm.GetFormattedString("a_vs_b", new string[] { lm.GetString(data1.poolname), lm.GetString(data2.poolname) });

        // Positive when player 2's pool is rated harder than player 1's.
        int difficultyDif = data2.carDifficulty - data1.carDifficulty;

        // The random roll is on the left of the OR, so it is always drawn and the random sequence
        // stays the same; with FlawlessChange 25, rolls 0 to 25 (26 of 100) make the mission
        // flawless, but only when the difficulty gap is 2 or less.
        if (rnd.Next(0, 100) > FlawlessChange || difficultyDif > 2)
        {
            m.endConditions = new Serializer.Mission.EndCondition[] {
                new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, 1)

            };
            m.missionDescription = "win_a_match";
        }
        else
        {
            m.endConditions = new Serializer.Mission.EndCondition[] {
                new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, 1),
                new Serializer.Mission.EndCondition(false, Serializer.Mission.EndConditionType.LoseRounds, 1)

            };
            m.missionDescription = "win_without_dying";
            m.missionName = lm.GetFormattedString("flawless", new string[] { m.missionName});
        }
       
        return m;
    }

    /// <summary>
    /// Uses the same three lookups as the classic mission, then scales the kill target and survival
    /// time by how much harder player 2's pool is.
    /// </summary>
    private Serializer.Mission generateKothMission(Serializer.Mission m, MissionType type)
    {
        m.gameMode = Utils.GameMode.Koth;

        RandomMissionData data1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);

        RandomMissionData data2 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.NormalCars);
        RandomMissionData data3;
        //if one of them has one of the giant performers here, the level must use a level that can handle it.
        if (data1.hasTag(Utils.MissionGeneratorTags.GiantCars) || data2.hasTag(Utils.MissionGeneratorTags.GiantCars))
            data3 = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.GiantLevels);
        else
            data3 = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.NormalLevels);

        m.carPoolP1 = data1.intCarpool();

        if (data1.helmetpool.Count > 0)
            m.helmetPoolP1 = data1.intHelmetpool();

        m.carPoolP2 = data2.intCarpool();

        if (data2.helmetpool.Count > 0)
            m.helmetPoolP2 = data2.intHelmetpool();

        m.levelPool = data3.intLevelpool();

        // then is the number of kills to reach and today the survival time in seconds; these
        // defaults stay when the gap is below -4, since no branch matches.
        int then = 3;
        int today = 20;

        // Same sign as in the classic mission: positive means player 2 is rated harder; for
        // example a gap of 0 takes the -1 branch, so then is 3 to 5 and today starts at 25.
        int difficultyDif = data2.carDifficulty - data1.carDifficulty;

        if (difficultyDif >= 5)
        {
            then = 2;
            today = 15;
        }
        else if (difficultyDif >= 3)
        {
            // The upper bound of Next is exclusive, so this draw can give only 3.
            then = rnd.Next(3, 4);
            today = 15;
        }
        else if (difficultyDif >= 1)
        {
            then = rnd.Next(3, 5);
            today = 20;
        }
        else if (difficultyDif >= -1)
        {
            then = rnd.Next(3, 6);
            today = 25;
        }
        else if (difficultyDif >= -3)
        {
            then = rnd.Next(4, 7);
            today = 30;
        }
        else if (difficultyDif >= -4)
        {
            then = rnd.Next(5, 9);
            today = 30;
        }
        // Caps the kill target at 3 whenever player 2's difficulty is exactly 6, after the table
        // above.
        if (data2.carDifficulty == 6 && then > 3)
        {
            then = 3;
        }

        // Adds 0 or 5 seconds, so a base of 25 ends as 25 or 30.
        today += rnd.Next(0, 2) * 5;

        Serializer.RoundSettings rs = m.roundSettingsOverride;

        switch (type.name)
        {
            case MissionTypeEnums.KOTH_DEFAULT:

                // Resets the round settings to koth defaults before the fields below are set, so
                // the later assignments take effect.
                rs.DefaultKothModeSettings();
                rs.scoreToEndGame = then;
                rs.spawnInterval = 2f + data2.carDifficulty;
                m.missionDescription = "kill_x_enemies";
                m.missionDescriptionReplaceStrings = new string[1] { then.ToString() };

                m.endConditions = new Serializer.Mission.EndCondition[] {
                    new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, then)

                };
                break;


            case MissionTypeEnums.KOTH_KILL_ENEMIES_IN_TIME:

                // For example then 4 gives 4 * 5 + 10 = 30 seconds; the same count and time fill
                // the description's two placeholders.
                int time = (then * 5) + 10;

                rs.p2HitEndsGame = false;
                rs.suddenDeathEnabled = true;
                rs.suddenDeathRetracts = true;

                rs.spawnEnemies = -1;
                rs.spawnInterval = 5f;
                rs.scoreToEndGame = then;

                rs.suddenDeathResets = true;
                rs.suddenDeathResetTime = 6f;

                rs.fastRetractEnabled = true;

                rs.winByTime = true;
                rs.playerToWinByTime = 2;
                rs.winTime = time;

                m.missionDescription = "kill_x_in_y_seconds";
                m.missionDescriptionReplaceStrings = new string[] { then.ToString(), time.ToString() };

                m.endConditions = new Serializer.Mission.EndCondition[] {
                new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, then)
                };
                break;


            case MissionTypeEnums.KOTH_SURVIVE:

                rs.suddenDeathEnabled = true;
                // Half of survive missions set the sudden death time to 0 through the override.
                if (rnd.Next(0, 100) < 50)
                {
                   rs.overrideSuddenDeathTime = true;
                   rs.suddenDeathTime = 0;
                }
                rs.suddenDeathResets = true;
                rs.suddenDeathResetTime = 6f;

                rs.fastRetractEnabled = true;

                rs.winByTime = true;
                rs.playerToWinByTime = 1;
                rs.winTime = today;

                rs.spawnEnemies = -1;
                rs.spawnInterval = data2.carDifficulty + 2f;

                m.missionDescription = "survive";
                m.missionDescriptionReplaceStrings = new string[] { today.ToString() };

                m.endConditions = new Serializer.Mission.EndCondition[] {
                new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinRounds, 1)
                };
                break;

            case MissionTypeEnums.KOTH_HEADLESS:
             
                break;
        }
        LocalizationManager lm = LocalizationManager.Instance;
        m.missionName = lm.GetFormattedString("a_vs_b", new string[] { lm.GetString(data1.poolname), lm.GetString(data2.poolname) });


        return m;
    }

    /// <summary>
    /// Always makes three lookups: player 1 from collector cars, player 2 from normal cars that
    /// lack the giant tag and are rated below 4, then a collector level.
    /// </summary>
    private Serializer.Mission generateCollectorMission(Serializer.Mission m)
    {
        m.gameMode = Utils.GameMode.Koth;

        RandomMissionData data1 = getRandomMissionDataObject(false, Utils.MissionGeneratorTags.CollectorCars);

        RandomMissionData data2 = getRandomMissionDataObject(false, mustHaveTag: Utils.MissionGeneratorTags.NormalCars, mustNotHaveTag: Utils.MissionGeneratorTags.GiantCars, maximumDifficulty : 4);

        RandomMissionData data3 = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.CollectorLevels);

        m.carPoolP1 = data1.intCarpool();

        if (data1.helmetpool.Count > 0)
            m.helmetPoolP1 = data1.intHelmetpool();

        m.carPoolP2 = data2.intCarpool();
        m.carPoolP2 = data2.intCarpool();

        if (data2.helmetpool.Count > 0)
            m.helmetPoolP2 = data2.intHelmetpool();

        m.levelPool = data3.intLevelpool();

        // The layout index is drawn over collectableLayouts, so the chosen level data needs at
        // least one layout.
        int i = rnd.Next(0, data3.collectableLayouts.Length);
        string layoutName = data3.collectableLayouts[i];
        m.collectableLayouts = new string[] { layoutName };
        m.collectablesSpawnInOrder = true;

        // The per-layout order flag is only read when both arrays are the same length; otherwise
        // the mission keeps spawning in order.
        if (data3.collectablesSpawnInOrder != null && data3.collectableLayouts != null && data3.collectablesSpawnInOrder.Length == data3.collectableLayouts.Length)
        {
            if (data3.collectablesSpawnInOrder[i] == false)
                m.collectablesSpawnInOrder = false;
        }

        // The item count is the number of direct children of the loaded layout prefab, so a layout
        // with 6 children asks for 6 items in both the win setting and the end condition.
        GameObject layoutObject = (GameObject)Resources.Load("SceneObjects/ObjectLayouts/" + layoutName);

        int itemCount = layoutObject.transform.childCount;

        Serializer.RoundSettings rs = m.roundSettingsOverride;
        rs.DefaultKothModeSettings();
        rs.suddenDeathEnabled = false;
        rs.spawnEnemies = -1;
        rs.spawnInterval = 8f;
        rs.winByCollectingItems = true;
        rs.itemsToCollect = itemCount;

        m.collectableObject = "PresentPickUp";

        m.endConditions = new Serializer.Mission.EndCondition[] {
                new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.CollectItems, itemCount)
                };

        LocalizationManager lm = LocalizationManager.Instance;

        // The mission name comes from the first entry of the level data's levelpool, not from the
        // level the mission may later load.
        string firstPart = lm.GetString(GameManager.Instance.GetLevel((int)data3.levelpool[0]).nameKey);

        m.missionName = firstPart + " " + lm.GetString("collector");
        m.missionDescription = "collect_x_gifts";
        m.missionDescriptionReplaceStrings = new string[] { itemCount.ToString() };

        return m;
    }

    /// <summary>
    /// Builds a fixed wave for player 2: several identical minions, then one stronger leader whose
    /// helmet must be killed to win.
    /// </summary>
    private Serializer.Mission generateMinibossMission(Serializer.Mission m)
    {
        m.gameMode = Utils.GameMode.Koth;

        // tis list will contain every skin that you can find with the slot machine
        List<StaticDataObjects.Helmet> possibleHelmets = new List<StaticDataObjects.Helmet>();

        // Only helmets unlocked by the slot machine are candidates for the leader and minion
        // helmets.
        foreach (StaticDataObjects.Helmet hel in StaticDataObjects.Helmets)
        {
            if (hel.unlockedBy == Utils.UnlockedBy.SlotMachine)
                possibleHelmets.Add(hel);
        }

        //min is inclusive, max is exclusive. This can pick from '0 : possibleHelmets.Count - 1'
        int index = rnd.Next(0, possibleHelmets.Count);

        // helmetID is the leader's helmet; the loop below rerolls until miniBossHelmetID differs,
        // so the candidates need at least two different ids.
        int helmetID = possibleHelmets[index].id;

        int miniBossHelmetID = helmetID;

        while (miniBossHelmetID == helmetID)
            miniBossHelmetID = possibleHelmets[rnd.Next(0, possibleHelmets.Count)].id;

        // minimumDifficulty is exclusive in the lookup, so 2 means pools rated above 2; the four
        // lookups here are data1, strongData, normalData and the level, so a theme slot of 1, 2 or
        // 3 falls on a car lookup.
        RandomMissionData data1 = getRandomMissionDataObject(false, mustHaveTag: Utils.MissionGeneratorTags.NormalCars, minimumDifficulty: 2);

        RandomMissionData data3;

        // strongData must be rated above 5 and normalData below 4, so leader and minions come from
        // separate difficulty bands.
        RandomMissionData strongData = getRandomMissionDataObject(false, mustHaveTag: Utils.MissionGeneratorTags.NormalCars, minimumDifficulty: 5);

        RandomMissionData normalData = getRandomMissionDataObject(false, mustHaveTag: Utils.MissionGeneratorTags.NormalCars, maximumDifficulty: 4);

        //if one of them has one of the giant performers here, the level must use a level that can handle it.
        if (data1.hasTag(Utils.MissionGeneratorTags.GiantCars) || strongData.hasTag(Utils.MissionGeneratorTags.GiantCars))
            data3 = getRandomMissionDataObject(true, Utils.MissionGeneratorTags.GiantLevels);
        else
            data3 = getRandomMissionDataObject(true);

        m.carPoolP1 = data1.intCarpool();

        m.levelPool = data3.intLevelpool();

        ArrayList normalCarIDs = normalData.intCarpool();
        ArrayList strongCarIDs = strongData.intCarpool();

        // One car id is drawn from each pool and reused, so all minions share the same car.
        int normalCarID = (int)normalCarIDs[rnd.Next(0, normalCarIDs.Count)];
        int strongCarID = (int)strongCarIDs[rnd.Next(0, strongCarIDs.Count)];

        // 3 - 4 normal enemies
        int numberOfNormalEnemies = rnd.Next(3, 5);

        // Fresh lists so the cars and helmets added below line up index by index.
        m.carPoolP2 = new ArrayList();
        m.helmetPoolP2 = new ArrayList();
      

        //add three - four normal enemies
        for (int i = 0; i < numberOfNormalEnemies; i++)
        {
            m.carPoolP2.Add(normalCarID);
            m.helmetPoolP2.Add(miniBossHelmetID);
        }

        //add one strong enemy
        m.carPoolP2.Add(strongCarID);
        // Added last and summoned in order, the leader arrives after 3 or 4 minions; for example 4
        // minions plus the leader gives spawnEnemies of 5.
        m.helmetPoolP2.Add(helmetID);

        m.summonP2CarsAndHelmetsInOrder = true;

        m.roundSettingsOverride.DefaultKothModeSettings();

        m.roundSettingsOverride.spawnInterval = 6f;
        // Set after the loop so it equals the full wave size including the leader.
        m.roundSettingsOverride.spawnEnemies = m.carPoolP2.Count;
        m.specificHelmetToKill = helmetID;

        m.endConditions = new Serializer.Mission.EndCondition[] {
                new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KillSpecificEnemy, 1)
                };

        LocalizationManager lm = LocalizationManager.Instance;
        // The mission name is the leader's helmet name, the helmet at the original index.
        string name = lm.GetString(possibleHelmets[index].name);
        m.missionName = name;
        m.missionDescription = "defeat_the_enemy_leader!";

        return m;
    }


    //this is how it sorts.
    private RandomMissionData getRandomMissionDataObject(bool mustHaveLevels, Utils.MissionGeneratorTags mustHaveTag = Utils.MissionGeneratorTags.None, Utils.MissionGeneratorTags mustNotHaveTag = Utils.MissionGeneratorTags.None,   int minimumDifficulty = -1, int maximumDifficulty = -1)
    {
        // Increments before filtering so this call's number can be compared with the theme slots.
        _timesRandomizerIsUsed += 1;

        List<RandomMissionData> possiblePools = new List<RandomMissionData>();

        bool useFallbackThemes = false;

        // The first pass applies all filters plus any theme forced on this call; if nothing
        // matches, the second pass drops only the theme filter, while the level, tag and
        // difficulty filters stay.
        while (possiblePools.Count == 0)
        {
            //first pass will only look at the currently active 'primary' or 'secondary' theme, if it exists. this is for timed/forced active theme
            foreach (RandomMissionData data in _missionDataObjects)
            {
                bool add = true;
                if (mustHaveLevels)
                {
                    // Level lookups need a non-empty levelpool and car lookups a non-empty
                    // carpool.
                    if (data.levelpool.Count == 0) add = false;
                }
                else 
                {
                    if (data.carpool.Count == 0) add = false;
                }

                if (mustHaveTag != Utils.MissionGeneratorTags.None)
                {
                    if (!data.hasTag(mustHaveTag)) add = false;
                }

                if (mustNotHaveTag != Utils.MissionGeneratorTags.None)
                {
                    if (data.hasTag(mustNotHaveTag)) add = false;
                }

                // Both difficulty bounds are exclusive: with minimumDifficulty 5 a pool rated 5 is
                // rejected and 6 is accepted; -1 turns a bound off.
                if (minimumDifficulty != -1)
                {
                    if (data.carDifficulty <= minimumDifficulty) add = false;
                }

                if (maximumDifficulty != -1)
                {
                    if (data.carDifficulty >= maximumDifficulty) add = false;
                }

                if (!useFallbackThemes)
                {
                    // No _hasPrimaryTheme check is needed because _usePrimaryThemeAt stays -1 when
                    // no theme is active and the counter is never -1.
                    if (_timesRandomizerIsUsed == _usePrimaryThemeAt)
                    {
                        if (data.theme != _primaryTheme) add = false;
                    }

                    if (_hasSecondaryTheme)
                    {
                        if (_timesRandomizerIsUsed == _useSecondaryThemeAt)
                        {
                            if (data.theme != _secondaryTheme) add = false;
                        }
                    }
                }

                if (add) possiblePools.Add(data);
            }

            //if we did not find a single pool to work with, add every single theme!
            if (possiblePools.Count == 0)
            {
                useFallbackThemes = true;
            }   
        }

        // Each matching pool is equally likely, whatever filters narrowed the list.
        RandomMissionData selectedPool = possiblePools[rnd.Next(0, possiblePools.Count)];
        
        return selectedPool;
    }


    //using missionType's weightCommon, weightRare and weightLegendary properties, this will pick a type for the mission based
    //on the missions rarity
    private MissionType randomMissionType(Serializer.Mission m)
    {
        // Sums the weights for this rarity so the pick below covers every weight exactly once; for
        // example weights 10, 10, 0 give a total of 20.
        int total = 0;

        foreach(MissionType mt in missionTypes)
        {
            if (m.rarity == Rarity.Common)
            {
                total += mt.weightCommon;
            }
            if (m.rarity == Rarity.Rare)
            {
                total += mt.weightRare;
            }
            if (m.rarity == Rarity.Legendary)
            {
                total += mt.weightLegendary;
            }
        }

        // With that total of 20, picks 0 to 9 return the first type and 10 to 19 the second; if
        // the total is 0, Next(0, 0) returns 0, no type passes the check, and the entry at index 4
        // of missionTypes is returned.
        int pick = rnd.Next(0, total);
        total = 0;

        foreach (MissionType mt in missionTypes)
        {
            if (m.rarity == Rarity.Common)
            {
                total += mt.weightCommon;
            }
            if (m.rarity == Rarity.Rare)
            {
                total += mt.weightRare;
            }
            if (m.rarity == Rarity.Legendary)
            {
                total += mt.weightLegendary;
            }

            // Compares with >, so each type takes exactly its weight of the picks and a type of
            // weight 0 is never returned.
            if (total > pick)
            {
                return mt;
            }
        }

        //defaults to classic mission
        return missionTypes[4];
    }
}
