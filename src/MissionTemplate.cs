/*
 * Holds one mission's authored settings as an asset, grouped into inspector sections for mission
 * info, level, cars, helmets, round rules, collectables, spawning, sudden death, end conditions
 * and misc. The converter in this document copies these fields into a runtime mission object.
 * Three methods derive values when read: getDate builds a DateTime from the day, month and year
 * fields, getOffset asks the GameManager singleton for that date's offset and stores it in
 * dayOffset, and getId returns either the stored id or one computed from that offset.
 */
using UnityEngine;
using System;


/// <summary>
/// CreateAssetMenu lets a designer create instances of this asset from the editor's Create menu,
/// with fileName as the default asset name.
/// </summary>
[CreateAssetMenu(fileName = "MissionTemplate", menuName = "MissionTemplate")]
public class MissionTemplate : ScriptableObject
{
    [Header("Mission Info")]
    public int id;
    public bool isSuperstarMission = false;
    public bool isHardCoreVersion = false;
    public int day;
    public int month;
    public int year;
    public Serializer.MissionPoolType missionPoolType;
    public Utils.GameMode gameMode;
    public string missionName;
    public string missionDescrption;
    public string[] missionDescriptionReplaceStrings;
    public string helpText;
    public bool EpicBorder;
    public Utils.MissionTheme missionTheme;
    public Rarity rarity = Rarity.Common;
    public MissionTemplate hardcoreVersion;


    [Header("Level settings")]
    public LevelID[] levelPool;
    public bool upsideDownCamera = false;
    public bool useCustomWaterType = false;
    public SuddenDeathWater.WaterType WaterType;
    public string foreGround;
    public bool headLightsOn;
    public bool overrideSnowFall = false;
    public bool snowFall;
    public bool useCustomLevelTheme;
    public Utils.LevelTheme customLevelTheme;

    [Header("Car settings")]
    public CarID[] carPoolP1;
    public CarID[] carPoolP2;

    [Header("helmet settings")]
    public HelmetID[] helmetPoolP1;
    public HelmetID[] helmetPoolP2;
    public bool useInvisibleHelmetForP1 = false;
    public bool useInvisibleHelmetForP2 = false;
    public bool useImmuneHelmetP1 = false;
    public bool useImmuneHelmetP2 = false;

    [Header("round settings")]
    public bool p1HitEndsGame = true;
    public bool p2HitEndsGame = true;
    public bool winByTime = false;
    public int playerToWinByTime = 2;
    public float winTime;
    public bool winByCollectingItems = false;
    public int itemsToCollect;
    public bool winByEvent = false;
    public int eventFlags = 1;
    public int playerToWinByEvent = 1;
    public int scoreToEndGame = -1;
    public int specificCarToKill;
    public int specificHelmetToKill;
    public bool completeMissionOnPlayerDead;

    [Header("Collectable settings")]
    public GameObject[] collectableLayouts;
    public GameObject collectableObject;
    public bool collectablesSpawnInOrder = false;

    [Header("Custom ItemSpwaner")]
    public GameObject customItemSpawnerLayout;

    [Header("Spawning settings")]
    public int spawnEnemies;
    public float spawnInterval;
    public bool useCustomSpawnInterval = false;
    public float customSpawnInterval;
    public bool useAlternativeCarPool = false;
    public CarID[] alternativeCarPoolP2;
    public bool summonP2CarsAndHelmetsInOrder = false;
    public int p2PoolIndex = 0;

    [Header("sudden death settings")]
    public bool suddenDeathEnabled;
    public bool overrideSuddenDeathTime;
    public bool suddenDeathRetracks = false;
    public float suddenDeathTime;
    public string[] suddenDeathTypeStrings;
    public Utils.SuddenDeathType[] suddenDeathEnums;
    public bool suddenDeathResets = false;
    public float suddenDeathResetTime = 6f;
    public bool fastRetractEnabled = false;


    [Header("End conditions")]
    public Serializer.Mission.EndCondition[] endConditions;
    public Serializer.Mission.Reward[] rewards;
    public bool resetOnFail = false;


    /// <summary>
    /// Range limits the inspector slider to -150 through 0, and the default sits at the lower end
    /// of that range.
    /// </summary>
    [Range(-150, 0)]
    public float gravity = -150f;
    [Header("Misc")]
    [Tooltip("General variable to be used to change scripted behaviour of bosses in alternative boss missions")]
    public int missionVersion = 0;
    public bool anchorCameraToRotatingLevel = false;
    public string musicFile;
    public int dayOffset;

    private DateTime date;


    /// <summary>
    /// Recomputes the offset on every call and writes it back into dayOffset, so once this has run
    /// the field holds the last lookup rather than the serialized value.
    /// </summary>
    public int getOffset()
    {
        dayOffset = SingletonBase<GameManager>.Instance.MissionOffsetForDate(getDate());
        return dayOffset;
    }
    /// <summary>
    /// DateTime's constructor throws ArgumentOutOfRangeException when the fields don't form a real
    /// date, for example when month or day is left at 0.
    /// </summary>
    public System.DateTime getDate()
    {
        DateTime d = new DateTime(year, month, day);
        return d;
    }
    public int getId()
    {
        // Superstar missions take their id from the date offset instead of the serialized one and
        // store it back into id; an offset of 3 gives 20103.
        if (isSuperstarMission)
        {
            id = 20100 + getOffset();
            return id;
        }
        else
        {
            return id;
        }
    }

}
