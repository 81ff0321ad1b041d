/*
 * Turns a MissionTemplate asset into a Serializer.Mission by filling a fresh mission, and a nested
 * round-settings object, from the template's fields inside the delegates given to
 * MissionWithAction and SettingsWithAction. Typed arrays become untyped ArrayLists, GameObject
 * references become their names, and the sudden-death strings become a set. A template's hardcore
 * version is converted recursively the same way. The remaining private helpers run the other way,
 * turning ArrayLists and sets back into typed arrays and mapping sudden-death names to enum
 * values.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public static class MissionTemplateConverter
{
    /// <summary>
    /// All assignments happen in the delegate passed to MissionWithAction; the template is only
    /// read, except that getId can overwrite its id and dayOffset.
    /// </summary>
    public static Serializer.Mission ConvertTemplateToMission(MissionTemplate template)
    {
        Serializer.Mission m = Serializer.Mission.MissionWithAction(delegate (Serializer.Mission mission)
        {
            // getId runs before dayOffset is copied: for a superstar mission it refreshes
            // template.dayOffset through getOffset, so the next line copies the offset that
            // matches the id just computed. Swapping the two lines would copy the older offset.
            mission.id = template.getId();
            mission.dayOffset = template.dayOffset;
            mission.gameMode = template.gameMode;
            mission.missionName = template.missionName;
            mission.missionDescription = template.missionDescrption;
            mission.missionDescriptionReplaceStrings = template.missionDescriptionReplaceStrings;
            mission.isHardcoreVersion = template.isHardCoreVersion;
            // A null pool on the template becomes an empty ArrayList rather than null.
            mission.carPoolP1 = convertToArrayList(template.carPoolP1);
            mission.carPoolP2 = convertToArrayList(template.carPoolP2);
            mission.alternativeCarPoolP2 = convertToArrayList(template.alternativeCarPoolP2);
            mission.useAlternativeCarPool = template.useAlternativeCarPool;
            mission.customSpawnInterval = template.customSpawnInterval;
            mission.useCustomSpawnInterval = template.useCustomSpawnInterval;
            mission.summonP2CarsAndHelmetsInOrder = template.summonP2CarsAndHelmetsInOrder;
            mission.helmetPoolP1 = convertToArrayList(template.helmetPoolP1);
            mission.helmetPoolP2 = convertToArrayList(template.helmetPoolP2);
            mission.useInvisibleHelmetForP1 = template.useInvisibleHelmetForP1;
            mission.useInvisibleHelmetForP2 = template.useInvisibleHelmetForP2;
            mission.specificCarToKill = template.specificCarToKill;
            mission.specificHelmetToKill = template.specificHelmetToKill;
            mission.levelPool = convertToArrayList(template.levelPool);
            // The end-condition and reward arrays are assigned by reference, so the mission and
            // the template asset share the same arrays and their elements.
            mission.endConditions = template.endConditions;
            mission.rewards = template.rewards;
            mission.resetOnFail = template.resetOnFail;
            mission.useImmuneHelmetP1 = template.useImmuneHelmetP1;
            mission.useImmuneHelmetP2 = template.useImmuneHelmetP2;
            mission.missionVersion = template.missionVersion;
            mission.musicFile = template.musicFile;
            // Round rules, sudden death, camera, water, theme and gravity go into a separate
            // RoundSettings object stored as the mission's roundSettingsOverride.
            mission.roundSettingsOverride = Serializer.RoundSettings.SettingsWithAction(delegate (Serializer.RoundSettings settings)
            {
                settings.p1HitEndsGame = template.p1HitEndsGame;
                settings.p2HitEndsGame = template.p2HitEndsGame;
                settings.winByTime = template.winByTime;
                settings.playerToWinByTime = template.playerToWinByTime;
                settings.winTime = template.winTime;
                settings.winByCollectingItems = template.winByCollectingItems;
                settings.itemsToCollect = template.itemsToCollect;
                settings.winByEvent = template.winByEvent;
                settings.eventFlags = template.eventFlags;
                settings.playerToWinByEvent = template.playerToWinByEvent;
                settings.suddenDeathEnabled = template.suddenDeathEnabled;
                settings.overrideSuddenDeathTime = template.overrideSuddenDeathTime;
                settings.suddenDeathRetracts = template.suddenDeathRetracks;
                settings.suddenDeathTime = template.suddenDeathTime;
                settings.useCustomTheme = template.useCustomLevelTheme;
                settings.levelTheme = template.customLevelTheme;
                settings.scoreToEndGame = template.scoreToEndGame;
                settings.spawnEnemies = template.spawnEnemies;
                settings.spawnInterval = template.spawnInterval;
                // A null or empty string array gives null here, not an empty set.
                settings.suddenDeathTypes = convertToSerializedSet(template.suddenDeathTypeStrings);
                if (template.suddenDeathEnums != null)
                {
                    settings.suddenDeathEnums = template.suddenDeathEnums;
                }
                else
                {
                    settings.suddenDeathEnums = null;
                }
                settings.upsideDownCamera = template.upsideDownCamera;
                settings.useCustomWaterType = template.useCustomWaterType;
                settings.waterType = template.WaterType;
                settings.foreGround = template.foreGround;
                settings.suddenDeathResets = template.suddenDeathResets;
                settings.suddenDeathResetTime = template.suddenDeathResetTime;
                settings.fastRetractEnabled = template.fastRetractEnabled;
                settings.anchorCameraToRotatingLevel = template.anchorCameraToRotatingLevel;
                settings.headLightsOn = template.headLightsOn;
                settings.gravity = template.gravity;
            });
            mission.poolId = template.missionPoolType;

            // collectableLayouts stays unset when the template has no layouts array; layout slots
            // that are null in the array come out as null names.
            if (template.collectableLayouts != null)
            {
                mission.collectableLayouts = collectableLayoutConverter(template.collectableLayouts);
            }
            if (template.collectableObject != null)
            {
                // Only the prefab's name is stored for the collectable object, not the reference
                // itself.
                mission.collectableObject = template.collectableObject.name;
            }
            mission.collectablesSpawnInOrder = template.collectablesSpawnInOrder;
            if (template.customItemSpawnerLayout != null)
            {
                // The single spawner layout goes through the array helper as a one-element array,
                // and element 0 is its name.
                mission.customItemSpawnerLayoutName = collectableLayoutConverter(new GameObject[] { template.customItemSpawnerLayout })[0];
            }
            // Recursion stops at a template flagged isHardCoreVersion, so a normal template and
            // its hardcore version convert in two levels as long as the hardcore one carries the
            // flag.
            if (template.hardcoreVersion != null && !template.isHardCoreVersion)
            {
                mission.hardcoreVersion = ConvertTemplateToMission(template.hardcoreVersion);
            }
            mission.helpText = template.helpText;
            mission.rarity = template.rarity;
            mission.epic = template.EpicBorder;
            mission.missionTheme = template.missionTheme;
        });

    return m;
    }

    /// <summary>
    /// The three convertToArrayList overloads box each ID into a non-generic ArrayList in order,
    /// keeping duplicates, and return an empty list for a null array.
    /// </summary>
    private static System.Collections.ArrayList convertToArrayList(CarID[] array)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                arrayList.Add(array[i]);
            }
        }

        return arrayList;
    }

    private static System.Collections.ArrayList convertToArrayList(HelmetID[] array)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                arrayList.Add(array[i]);
            }
        }
        return arrayList;
    }

    private static System.Collections.ArrayList convertToArrayList(LevelID[] array)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();

        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                arrayList.Add(array[i]);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Maps each GameObject to its name at the same index; a null array gives null, and null
    /// entries leave null at their index, so the result length always equals the input length.
    /// </summary>
    private static string[] collectableLayoutConverter(GameObject[] array)
    {
        if (array != null)
        {
            string[] names = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] != null)
                {
                    names[i] = array[i].name;
                }
            }
            return names;
        }
        return null;
    }

    /// <summary>
    /// Adds the strings in order and returns null when the set ends up with no entries, so callers
    /// see null for both a null and an empty array.
    /// </summary>
    private static Utils.SerializableSet<string> convertToSerializedSet(string[] array)
    {
        Utils.SerializableSet<string> set = new Utils.SerializableSet<string>();
        if (array != null)
        {
            for (int i = 0; i < array.Length; i++)
            {
                set.Add(array[i]);
            }
        }
        if (set.Count > 0)
            return set;
        else
            return null;
    }

    /// <summary>
    /// The reverse helpers unbox each ArrayList element into the typed array at the same index; a
    /// null list gives null, and an element of another type makes the cast throw
    /// InvalidCastException.
    /// </summary>
    private static LevelID[] convertToArrayLevel(System.Collections.ArrayList arrayList)
    {
        if (arrayList == null)
        {
            return null;
        }
        LevelID[] array = new LevelID[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            array[i] = (LevelID)arrayList[i];
        }
        return array;
    }

    private static CarID[] convertToArrayCar(System.Collections.ArrayList arrayList)
    {
        if (arrayList == null)
        {
            return null;
        }
        CarID[] array = new CarID[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            array[i] = (CarID)arrayList[i];
        }
        return array;
    }

    private static HelmetID[] convertToArrayHelmet(System.Collections.ArrayList arrayList)
    {
        if (arrayList == null)
        {
            return null;
        }
        HelmetID[] array = new HelmetID[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            array[i] = (HelmetID)arrayList[i];
        }
        return array;
    }

    /// <summary>
    /// Uses LINQ's ToArray on the set, so the order is the set's enumeration order; null passes
    /// through as null.
    /// </summary>
    private static string[] convertToStringArray(Utils.SerializableSet<string> set)
    {
        if (set == null)
        {
            return null;
        }
        return set.ToArray();
    }

    /// <summary>
    /// Builds an enum array the same length as the input, keeping positions aligned: index advances
    /// once per string whether or not it matched.
    /// </summary>
    private static Utils.SuddenDeathType[] convertSuddenDeathStringsToEnums(string[] stringDeaths)
    {
        if (stringDeaths == null)
        {
            return null;
        }
        Utils.SuddenDeathType[] enums = new Utils.SuddenDeathType[stringDeaths.Length];

        int index = 0;

        for (int e = 0; e < enums.Length; e++)
        {
            // Matching is exact and case-sensitive; a string with no case, such as "Water", leaves
            // its slot at the enum's default value. Note that "tyre" maps to Tyres.
            switch (stringDeaths[e])
            {
                case ("water"):
                    enums[index] = Utils.SuddenDeathType.Water;
                    break;
                case ("staticwater"):
                    enums[index] = Utils.SuddenDeathType.StaticWater;
                    break;
                case ("asteroids"):
                    enums[index] = Utils.SuddenDeathType.Asteroids;
                    break;
                case ("spikes"):
                    enums[index] = Utils.SuddenDeathType.Spikes;
                    break;
                case ("volcano"):
                    enums[index] = Utils.SuddenDeathType.Volcano;
                    break;
                case ("cows"):
                    enums[index] = Utils.SuddenDeathType.Cows;
                    break;
                case ("football"):
                    enums[index] = Utils.SuddenDeathType.Football;
                    break;
                case ("mine"):
                    enums[index] = Utils.SuddenDeathType.Mine;
                    break;
                case ("tyre"):
                    enums[index] = Utils.SuddenDeathType.Tyres;
                    break;
                case ("randomItems"):
                    enums[index] = Utils.SuddenDeathType.RandomItems;
                    break;
                case ("penguins"):
                    enums[index] = Utils.SuddenDeathType.Penguins;
                    break;
                case ("rockets"):
                    enums[index] = Utils.SuddenDeathType.Rockets;
                    break;
                case ("lanterns"):
                    enums[index] = Utils.SuddenDeathType.Lanterns;
                    break;
                case ("burningTyres"):
                    enums[index] = Utils.SuddenDeathType.BurningTyres;
                    break;
                default:
                    break;
            }
            index++;
        }
        return enums;
    }
}
