/*
 * Holds the game's fixed catalog data in static fields and provides lookups over it. Helmet
 * definitions, achievement unlock rules and daily challenge templates are declared inline. Car and
 * arena components are read from prefabs under the Resources folders Cars and Levels by
 * LoadCarData and LoadLevelData, which must run before Cars, Levels or ShootingCarIds are read.
 * The achievement description callbacks and the challenge instantiation actions are lambdas that
 * touch GameManager and LocalizationManager only when invoked, so building these arrays during
 * class initialisation does not need those singletons. GetAchievementConditionForItem searches the
 * unlock rules by item type and id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.IO.Compression;

/// <summary>
/// Has no instance members, so it is used through its static fields, its static methods and its
/// nested types.
/// </summary>
public class StaticDataObjects
{

    /// <summary>
    /// Serializable, so Unity can keep instances of this struct in serialized fields and show them
    /// in the inspector. Because it is a struct, assigning it copies all three fields, and editing
    /// a copy leaves the original untouched.
    /// </summary>
    [System.Serializable]
    public struct AchievementItem
    {

        public Utils.ItemType type;
        public int id;
        public string description;
        /// <summary>
        /// Copies the three arguments straight into the fields without validating them; a null
        /// description is stored as null.
        /// </summary>
        public AchievementItem(Utils.ItemType type, int id, string description)
        {
            this.type = type;
            this.id = id;
            this.description = description;
        }
    }

    /// <summary>
    /// Describes one wearable helmet: its numeric id, its asset-style name, how it is unlocked, the
    /// level theme it belongs to and its rarity. The four constructors differ only in which of
    /// unlockedBy and theme the caller passes. The compiler picks between the two five-argument
    /// overloads by whether the fourth argument is a Utils.UnlockedBy or a Utils.LevelTheme value.
    /// </summary>
    public class Helmet
    {

        /// <summary>
        /// Identifier used to refer to the helmet. Each entry in the Helmets table has its own id,
        /// but the id equals the array index plus one only for the first block of entries.
        /// </summary>
        public int id;
        /// <summary>
        /// Stored exactly as given; most names in the table are lowercase with underscores, while a
        /// few, such as "Rocker" and "Spiky", are capitalised.
        /// </summary>
        public string name;
        int price;

        /// <summary>
        /// How the helmet is obtained; the constructors that take no unlockedBy argument set it to
        /// SlotMachine.
        /// </summary>
        public Utils.UnlockedBy unlockedBy;
        /// <summary>
        /// Taken unchanged from the constructor. In the Helmets table every entry is Common except
        /// burning_skull, which is Achievement.
        /// </summary>
        public Rarity rarity;

        /// <summary>
        /// Level theme the helmet is grouped under, for example Halloween, Winter or Robots.
        /// </summary>
        public Utils.LevelTheme theme;


        /// <summary>
        /// Fullest overload, in which every descriptive field comes from the caller. The table uses
        /// it wherever an unlock route is spelled out, including entries that name SlotMachine
        /// explicitly.
        /// </summary>
        public Helmet(int id, string name, int price, Utils.UnlockedBy unlockedBy, Utils.LevelTheme theme, Rarity rarity) {
            this.id = id;
            this.name = name;
            this.unlockedBy = unlockedBy;
            this.theme = theme;
            this.rarity = rarity;
        }

        /// <summary>
        /// Overload for the common case: the caller gives theme and rarity, and the unlock route is
        /// fixed to SlotMachine. Early table entries such as biker are built through it.
        /// </summary>
        public Helmet(int id, string name, int price, Utils.LevelTheme theme, Rarity rarity) {
            this.id = id;
            this.name = name;
            this.unlockedBy = Utils.UnlockedBy.SlotMachine;
            this.theme = theme;
            this.rarity = rarity;
        }

        /// <summary>
        /// Overload with an explicit unlock route and no theme argument. The golden helmet (id 999,
        /// unlocked via IAP) is the table entry built with it.
        /// </summary>
        public Helmet(int id, string name, int price, Utils.UnlockedBy unlockedBy, Rarity rarity) {
            this.id = id;
            this.name = name;
            this.unlockedBy = unlockedBy;
            this.rarity = rarity;
        }

        /// <summary>
        /// Shortest overload, in which only id, name and rarity vary; the unlock route becomes
        /// SlotMachine and the theme becomes Default.
        /// </summary>
        public Helmet(int id, string name, int price, Rarity rarity) {
            this.id = id;
            this.name = name;
            this.unlockedBy = Utils.UnlockedBy.SlotMachine;
            this.theme = Utils.LevelTheme.Default;
            this.rarity = rarity;
        }
    }

    /// <summary>
    /// Parameterless callback that returns display text. AchievementCondition stores one so that
    /// its description is built when it is requested rather than when the table is created.
    /// </summary>
    public delegate string GetLocalizedDescriptionDelegate();
    /// <summary>
    /// One unlock rule: which item (type plus id) it grants, which kind of condition grants it, the
    /// target that condition is measured against, and a callback that produces the player-facing
    /// description.
    /// </summary>
    public class AchievementCondition
    {
        public Utils.ItemType itemTypeToBeUnlocked;
        /// <summary>
        /// Id of the granted item, read within itemTypeToBeUnlocked. Car 55 and level 55 are
        /// separate rules in the table, told apart only by the type.
        /// </summary>
        public int itemToBeUnlockedID;
        public Utils.AchievementConditionType achievementConditionType;
        /// <summary>
        /// Extra operand for the condition. For Mission rules in the table it is the mission id;
        /// for the statistic rules and the Free rule it is 0.
        /// </summary>
        public int itemIDForCondition;
        /// <summary>
        /// Target amount. In the table it is 50, 100 and 30 for the three statistic rules, 1 for
        /// each single-mission rule and 0 for the Free rule.
        /// </summary>
        public int valueToAchieve;
        /// <summary>
        /// Each call recomputes the text, so remaining counts reflect the player's statistics at
        /// the moment of the call.
        /// </summary>
        public GetLocalizedDescriptionDelegate GetLocalizedDescription;

        /// <summary>
        /// Stores all six arguments as given and does not check that the item or mission ids exist.
        /// A bad mission id only shows up when the description callback passes it to GetMission.
        /// </summary>
        public AchievementCondition(Utils.ItemType itemTypeToBeUnlocked, int itemIDToBeUnlocked, Utils.AchievementConditionType achievementConditionType, int itemIDForCondition, int valueToAchieve, GetLocalizedDescriptionDelegate getLocalizedDescription) {
            this.itemTypeToBeUnlocked = itemTypeToBeUnlocked;
            this.itemToBeUnlockedID = itemIDToBeUnlocked;
            this.achievementConditionType = achievementConditionType;
            this.itemIDForCondition = itemIDForCondition;
            this.valueToAchieve = valueToAchieve;
            this.GetLocalizedDescription = getLocalizedDescription;
        }
    }

    /// <summary>
    /// Filled by LoadCarData and null until it runs. It holds CarBehavior components in the order
    /// Resources.LoadAll returned the prefabs, so an index into it is not a car id.
    /// </summary>
    public static CarBehavior[] Cars;
    /// <summary>
    /// Complete helmet catalog, built once when the class is initialised. Ids 1 to 141 appear in
    /// order at indices 0 to 140, so within that block index equals id minus 1. After that the ids
    /// jump (939 to 966, 971 to 981, then 999), so id 939 sits at index 141. A lookup for any id
    /// above 141 therefore has to search by id rather than index. Every entry passes 0 as price.
    /// </summary>
    public static Helmet[] Helmets = new Helmet[] {
        new Helmet(1, "biker", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(2, "animal_skull", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(3, "astronaut", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(4, "angel", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(5, "chieftain", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(6, "clown", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(7, "devil", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(8, "dog", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(9, "eye", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(10, "soldier", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(11, "space_soldier", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(12, "horse", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(13, "knight", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(14, "kunin", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(15, "mohawk", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(16, "panda", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(17, "pilot", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(18, "jack_o_lantern", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(19, "robot", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(20, "centurion", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(21, "samurai", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(22, "skeleton", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(23, "snowman", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(24, "sombrero", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(25, "unicorn", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(26, "viking", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(27, "diver", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(28, "pelican", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(29, "pirate", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(30, "plague_doctor", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(31, "toucan", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(32, "troll_face", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(33, "archer", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(34, "cowboy", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(35, "dragon", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(36, "mummy", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(37, "pharaoh", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(38, "princess", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(39, "alien", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(40, "tin_foil_hat_man", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(41, "grey", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(42, "space_captain", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(43, "space_monster", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(44, "green", 0, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(45, "hockey_mask", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(46, "muzzle", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(47, "Rocker", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(48, "Spiky", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(49, "vampire", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(50, "werewolf", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(51, "frankenstein", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(52, "skeleton_knight", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(53, "zombie", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(54, "ghost", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(55, "witch", 0, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(56, "police", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(57, "sharkhelmet", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(58, "inuit", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(59, "ice_cube", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(60, "gift", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(61, "penguin", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(62, "polar_bear", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(63, "yeti", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(64, "miner", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(65, "fur_cap", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(66, "snowboarder", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(67, "krampus", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(68, "santa", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(69, "elf", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(70, "reindeer", 0, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(71, "hoodie", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(72, "plumber", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(73, "pompadour", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(74, "reggae", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(75, "shiba_inu", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(76, "chicken", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(77, "gentleman", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(78, "leprechaun", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(79, "eagle", 0, Utils.LevelTheme.Motordrome, Rarity.Common),
        new Helmet(80, "fireman", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(81, "mushroom", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(82, "archeologist", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(83, "dinosaur", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(84, "pterodactyl", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(85, "sabre_tooth", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(86, "tiki_mask", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(87, "caveman", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(88, "monkey", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(89, "black_knight", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(90, "egg_shell", 0, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(91, "happy_face", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(92, "pineapple", 0, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(93, "mouse", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(94, "soccer_ball", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(95, "headguard", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(96, "referee", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(97, "soccer_fan", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(98, "soda_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(99, "trophy", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(100, "cat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(101, "annihilator", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(102, "cyborg", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(103, "mecha", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(104, "doombot", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(105, "cyborg_ninja", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(106, "night_vision", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(107, "brain_in_a_jar", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(108, "bit_kid", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(109, "steampunk", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(110, "buddy", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(111, "anime", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(112, "lightbulb", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(113, "android", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(114, "dome", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(115, "combat_visor", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(116, "snowbuddy", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(117, "frost", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(118, "robo_elf", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(119, "robo_santa", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(120, "burning_skull", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Motordrome, Rarity.Achievement),
        new Helmet(121, "bunny", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(122, "dodo", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Dinosaurs, Rarity.Common),
        new Helmet(123, "chinese_dragon", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(124, "conical_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(125, "emperor", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(126, "monkey_king", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(127, "old_master", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(128, "braid_hat", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(129, "rooster", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(130, "executioner", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(131, "goblin", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(132, "hero", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(133, "jester", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(134, "monarch", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(135, "prince", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(136, "wizard", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(137, "spinner", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Halloween, Rarity.Common),
        new Helmet(138, "beekeeper", 0, Utils.UnlockedBy.SlotMachine, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(139, "festive_lights", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Winter, Rarity.Common),
        new Helmet(140, "glitch", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Robots, Rarity.Common),
        new Helmet(141, "alien_overlord", 0, Utils.UnlockedBy.Achievement, Utils.LevelTheme.Alien, Rarity.Common),
        new Helmet(939, "god_mode", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(940, "country1", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(941, "country2", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(942, "country3", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(943, "country4", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(944, "country5", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(945, "country6", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(946, "country7", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(947, "country8", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(948, "country9", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(949, "country10", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(950, "country11", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(951, "country12", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(952, "country13", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(953, "country14", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(954, "country15", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(955, "country16", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(956, "country17", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(957, "country18", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(958, "country19", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(959, "country20", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(960, "country21", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(961, "country22", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(962, "country23", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(963, "country24", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(964, "country25", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(965, "country26", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(966, "country27", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(971, "staff_member_1", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(972, "staff_member_2", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(973, "staff_member_3", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(974, "staff_member_4", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(975, "staff_member_5", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(976, "staff_member_6", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(977, "staff_member_7", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(978, "staff_member_8", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(979, "staff_member_9", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(980, "staff_member_10", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(981, "staff_member_11", 0, Utils.UnlockedBy.None, Utils.LevelTheme.Default, Rarity.Common),
        new Helmet(999, "golden", 0, Utils.UnlockedBy.IAP, Rarity.Common)
    };
    /// <summary>
    /// Filled by LoadLevelData from prefabs under Resources/Levels. It is null until that call and
    /// is ordered by load order rather than by Arena.id.
    /// </summary>
    public static Arena[] Levels;

    /// <summary>
    /// Table of item unlock rules, searched by GetAchievementConditionForItem. It mixes three kinds
    /// of rule: cumulative statistics (missions completed, games won in 1P score, flawless
    /// victories), completion of one specific mission, and a single Free rule. Each description
    /// lambda dereferences GameManager.Instance and LocalizationManager.Instance when called, so it
    /// may only be invoked once both exist. The lookup returns the first rule that matches a type
    /// and id pair, so a second rule for the same pair would never be returned. Every helmet marked
    /// UnlockedBy.Achievement in Helmets has a rule here.
    /// </summary>
    public static AchievementCondition[] achievementConditions = {
        new AchievementCondition(Utils.ItemType.Car, 55, Utils.AchievementConditionType.MissionsCompleted, 0, 50, () => {
            // Remaining count shown to the player: the target of 50 minus the missions already
            // completed. For example, with 38 completed the text shows 12.
            int missionsToDo = 50 - GameManager.Instance.PlayerData.statistics.MissionCompleted;
            // Clamped so that a player past the target sees 0 instead of a negative number; with
            // 63 completed the raw value is -13, which becomes 0.
            if (missionsToDo < 0) missionsToDo = 0;
            return LocalizationManager.Instance.GetFormattedString("shredder_description", missionsToDo.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 56, Utils.AchievementConditionType.GamesPlayed1PScore, 0, 100, () => {
            // Same pattern with a target of 100 games won in 1P score: 70 wins leave 30, and any
            // count above 100 is clamped to 0.
            int gamesToWin = 100 - GameManager.Instance.PlayerData.statistics.GamesWon1PScore;
            if (gamesToWin < 0) gamesToWin = 0;
            return LocalizationManager.Instance.GetFormattedString("monstercannon_description", gamesToWin.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 61, Utils.AchievementConditionType.FlawlessVictories, 0, 30, () => {
            // Target of 30 flawless victories: 30 minus the current count, floored at 0 on the
            // next line. With 12 victories the text shows 18.
            int flawlessVictoriesToWin = 30 - GameManager.Instance.PlayerData.statistics.FlawlessVictories;
            if (flawlessVictoriesToWin < 0) flawlessVictoriesToWin = 0;
            return LocalizationManager.Instance.GetFormattedString("spacebike_description", flawlessVictoriesToWin.ToString());
        }),
        new AchievementCondition(Utils.ItemType.Car, 62, Utils.AchievementConditionType.Mission, 17, 1, () => {
            // Looks up the mission by the same id stored in itemIDForCondition. The mission's
            // missionName is itself a localization key, so it is translated before being inserted
            // into the complete_x_mission template.
            var mission = GameManager.Instance.resourceManager.GetMission(17);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Car, 68, Utils.AchievementConditionType.Mission, 25, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(25);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Car, 85, Utils.AchievementConditionType.Mission, 113, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(113);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Car, 88, Utils.AchievementConditionType.Mission, 124, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(124);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Car, 97, Utils.AchievementConditionType.Mission, 511, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(511);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Car, 109, Utils.AchievementConditionType.Mission, 613, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(613);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Car, 115, Utils.AchievementConditionType.Mission, 613, 1, () => {
            // Same condition type and mission id as the car 109 rule above, but this description
            // reads mission 613's hardcoreVersion and uses the hardcore template. The stored
            // fields alone cannot tell the two rules apart; only the text differs.
            var mission = GameManager.Instance.resourceManager.GetMission(613).hardcoreVersion;
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 52, Utils.AchievementConditionType.Mission, 26, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(26);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 63, Utils.AchievementConditionType.Mission, 106, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(106);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 78, Utils.AchievementConditionType.Free, 0, 0, () => { return LocalizationManager.Instance.GetString("leprechaun_description"); }),
        new AchievementCondition(Utils.ItemType.Helmet, 88, Utils.AchievementConditionType.Mission, 603, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(603);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 89, Utils.AchievementConditionType.Mission, 405, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(405);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 120, Utils.AchievementConditionType.Mission, 25, 1, () => {
            // Helmet 120 names mission 25, the same mission that unlocks car 68, but describes
            // that mission's hardcore version.
            var mission = GameManager.Instance.resourceManager.GetMission(25).hardcoreVersion;
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 139, Utils.AchievementConditionType.Mission, 128, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(128).hardcoreVersion;
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 137, Utils.AchievementConditionType.Mission, 407, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(407).hardcoreVersion;
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 140, Utils.AchievementConditionType.Mission, 729, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(729).hardcoreVersion;
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Helmet, 141, Utils.AchievementConditionType.Mission, 17, 1, () => {
            // Helmet 141 and car 62 share mission 17; this rule describes the mission's hardcore
            // version, while car 62's rule uses the plain one.
            var mission = GameManager.Instance.resourceManager.GetMission(17).hardcoreVersion;
            return LocalizationManager.Instance.GetFormattedString("complete_hardcore_mission_x", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Level, 55, Utils.AchievementConditionType.Mission, 27, 1, () => {
            // Level rules use ItemType.Level, so id 55 here does not clash with car 55, because
            // the lookup compares both type and id.
            var mission = GameManager.Instance.resourceManager.GetMission(27);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Level, 65, Utils.AchievementConditionType.Mission, 120, 1, () => {
            var mission = GameManager.Instance.resourceManager.GetMission(120);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        }),
        new AchievementCondition(Utils.ItemType.Level, 108, Utils.AchievementConditionType.Mission, 407, 1, () => {
            // Mission 407 also appears in the helmet 137 rule, which describes its hardcore
            // version; this level rule uses the plain mission text.
            var mission = GameManager.Instance.resourceManager.GetMission(407);
            return LocalizationManager.Instance.GetFormattedString("complete_x_mission", LocalizationManager.Instance.GetString(mission.missionName));
        })
    };
    /// <summary>
    /// Ids of cars whose prefab has a TurretBehaviour on itself or on a child, filled by
    /// LoadCarData. Because it is a set, loading again adds no duplicate ids, and it is not emptied
    /// by the load.
    /// </summary>
    public static HashSet<int> ShootingCarIds = new HashSet<int>();
    /// <summary>
    /// Loads every prefab under Resources/Cars, keeps each one's CarBehavior in Cars and records
    /// cars that carry a turret in ShootingCarIds. Every prefab in that folder needs a CarBehavior
    /// on its root object, since its id is read without a null check.
    /// </summary>
    public static void LoadCarData() {
        int chosenMaxCarId = 0; //0 if we want to load all of them; only used for debugging

        // Resources.LoadAll returns every GameObject asset in that folder, and the order it
        // returns decides the order of Cars.
        GameObject[] CarPrefabs = Resources.LoadAll<GameObject>("Cars");
        // With the limit at 0 the array length is simply the prefab count, so the loop below fills
        // every slot exactly once.
        Cars = new CarBehavior[chosenMaxCarId > 0 ? chosenMaxCarId : CarPrefabs.Length];
        int i = 0;
        foreach (GameObject carGO in CarPrefabs) {
            CarBehavior carBehaviour = carGO.GetComponent<CarBehavior>();
            // When the limit is 0 the first clause is true and every prefab is kept. With a
            // positive limit only cars whose id does not exceed it are stored, packed from index 0
            // upward.
            if (chosenMaxCarId <= 0 || carBehaviour.id <= chosenMaxCarId) {
                Cars[i++] = carGO.GetComponent<CarBehavior>();
            }
            // GetComponentInChildren also checks the root object itself, so a turret anywhere in
            // the prefab hierarchy marks the car as shooting. This check runs for every prefab,
            // independently of the id filter above.
            if (carGO.GetComponentInChildren<TurretBehaviour>() != null) {
                ShootingCarIds.Add(carBehaviour.id);
            }
        }
    }

    /// <summary>
    /// Counterpart of LoadCarData for arenas: loads every prefab under Resources/Levels and stores
    /// their Arena components in Levels in load order. Each prefab needs an Arena component on its
    /// root, since arena.id is read directly.
    /// </summary>
    public static void LoadLevelData() {
        int chosenMaxLevelId = 0; //0 if we want to load all of them; only used for debugging
        GameObject[] LevelPrefabs = Resources.LoadAll<GameObject>("Levels");
        Levels = new Arena[chosenMaxLevelId > 0 ? chosenMaxLevelId : LevelPrefabs.Length];
        int i = 0;
        foreach (GameObject levelGO in LevelPrefabs) {
            Arena arena = levelGO.GetComponent<Arena>();
            // Same filter as for cars: a limit of 0 keeps every level, while a positive limit
            // keeps only arenas with id up to that value.
            if (chosenMaxLevelId <= 0 || arena.id <= chosenMaxLevelId) {
                Levels[i++] = levelGO.GetComponent<Arena>();
            }
        }
    }

    /// <summary>
    /// Templates for daily challenges. Each entry is built by
    /// Serializer.DailyChallenge.ChallengeWithAction from a lambda that sets the template's fixed
    /// settings and assigns an instantiationAction. The fixed settings are the description key and,
    /// for some templates, completedChallengesRequired. The action, run on a concrete challenge c,
    /// sets the numeric requirement, the strings substituted into the description, the end
    /// conditions and the coin reward. Requirements grow with
    /// GameManager.ChallengeTypeCompletionCount for c.descriptionKey and are capped with Mathf.Min.
    /// </summary>
    public static Serializer.DailyChallenge[] DailyChallenges = {

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_in_classic";
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Requirement starts at 2 and rises by 1 for each earlier completion, capped
                    // at 6: 0 completions give 2, 3 give 5, and 4 or more give 6. The count is
                    // looked up by the descriptionKey of the challenge c the action runs on.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey), 6);
                    c.requirement = requirement;
                    // The single substitution value for the description: the requirement as a
                    // string.
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() };
                    // The same requirement value drives both the displayed number and the tracked
                    // WinGames goal, so the text and the goal always agree.
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, requirement) };
                    // Pays 100 coins plus 20 per required win: 2 wins pay 140 coins, and the
                    // capped 6 pay 220.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                // King-of-the-hill score challenge; like the two templates around it, it sets no
                // completedChallengesRequired.
                dailyChallenge.descriptionKey = "get_score_x_in_koth";
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Starts at 2 and adds 1 per completion up to 30, so the cap is reached only
                    // after 28 completions. The multiplication by 1 leaves the value unchanged.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 1, 30);
                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, requirement) };
                    // Reward is 100 + 20 × requirement: a score target of 2 pays 140 coins, and
                    // the cap of 30 pays 700.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                // Helmet-smashing challenge; its targets are larger numbers, so its ramp and
                // reward use different constants.
                dailyChallenge.descriptionKey = "crash_x_helmets";
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Starts at 10 and adds 5 per completion, capped at 50: 0 completions give 10,
                    // 3 give 25, and 8 or more give 50.
                    int requirement = Mathf.Min(10 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 5, 50);
                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.SmashHelmets, requirement) };
                    // Pays 50 coins plus 10 per helmet: 10 helmets pay 150 coins, and 50 pay 550.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 50 + requirement * 10) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_games_in_classic_with_y";
                // Unlike the three templates above, this one sets completedChallengesRequired,
                // here to 2.
                dailyChallenge.completedChallengesRequired = 2;

                dailyChallenge.instantiationAction = (c) =>
                {
                    // Same 2-to-6 ramp as the plain classic-win challenge, but counted separately
                    // under this template's own description key.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 1, 6);
                    // Read once into a local so that the id list and its Count come from the same
                    // player data object.
                    Serializer.PlayerDataObject player = GameManager.Instance.PlayerData;
                    // Picks a car uniformly from the player's open cars; Random.Range with int
                    // arguments excludes the upper bound, so the index runs from 0 to Count − 1.
                    // This requires at least one open car: with none, Random.Range(0, 0) returns 0
                    // and indexing the empty array throws.
                    int carID = player.openCarIds.ToArray()[UnityEngine.Random.Range(0, player.openCarIds.Count)]; //gets random car id from open cars
                    c.requiredP1CarID = carID;
                    // The chosen car's localizationKey is translated below and becomes the second
                    // description argument.
                    string name = GameManager.Instance.GetCar(carID).localizationKey;

                    c.requirement = requirement;
                    // Two substitutions, in this order: the win count and then the translated car
                    // name.
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString(), LocalizationManager.Instance.GetString(name) };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, requirement) };
                    // Base of 150 instead of 100, plus 20 per win: 2 wins pay 190 coins, and 6 pay
                    // 270.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_games_in_classic_in_y";
                dailyChallenge.completedChallengesRequired = 2;

                dailyChallenge.instantiationAction = (c) =>
                {
                    // Same 2-to-6 ramp, counted under this template's key.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 1, 6);
                    Serializer.PlayerDataObject player = GameManager.Instance.PlayerData;
                    // Same uniform pick as the car variant, but over openLevelIds, so at least one
                    // open level must exist. The chosen id goes into requiredArenaID, and its
                    // nameKey is translated for the description.
                    int levelID = player.openLevelIds.ToArray()[UnityEngine.Random.Range(0, player.openLevelIds.Count)]; //gets random level id from open levels
                    c.requiredArenaID = levelID;
                    string name = GameManager.Instance.GetLevel(levelID).nameKey;

                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString(), LocalizationManager.Instance.GetString(name) };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, requirement) };
                    // Same scale as the car-restricted win challenge: 190 coins at 2 wins, 270 at
                    // 6.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                // Assigned before the next lines read it, so the template's own replacement string
                // becomes "8"; moving this assignment below them would change that string.
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.descriptionKey = "shoot_x_headshots_with_any_shooting_vehicle";
                // This template-level substitution is separate from the per-challenge array the
                // instantiation action assigns on c.
                dailyChallenge.descriptionReplaceStrings = new string[] { dailyChallenge.completedChallengesRequired.ToString() };
                // This is the only template in the list that sets shootingCarRequired.
                dailyChallenge.shootingCarRequired = true;


                dailyChallenge.instantiationAction = (c) =>
                {
                    // Starts at 3 and adds 3 per completion, capped at 15: 0 completions give 3, 2
                    // give 9, and 4 or more give 15.
                    int requirement = Mathf.Min(3 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 3, 15);
                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() }; // interpolated in description
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.HeadShots, requirement) };
                    // 3 headshots pay 160 coins, and 15 pay 400.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + requirement * 20) };
                };
            }),


            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "push_x_enemies_to_water";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Water kills required go 5, 10, 15, 20 and then stop at 25, which is reached
                    // after 4 completions.
                    int requirement = Mathf.Min(5 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 5, 25);
                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WaterKills, requirement) };
                    // 5 kills pay 200 coins, and 25 pay 600.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 100 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_flawless";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Flawless wins required go from 2 to 5, one more per completion.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 1, 5);
                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.FlawlessVictories, requirement) };
                    // Pays 300 coins plus 50 per flawless win: 400 at 2, and 550 at 5.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 300 + requirement * 50) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_in_a_row";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Same 2-to-5 ramp as the flawless challenge, counted under this template's
                    // key.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 1, 5);
                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString() };
                    // Pairs the WinGames target with a LoseGames condition of 1 that is passed
                    // false as its first argument; every other end condition in this list passes
                    // true.
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.WinGames, requirement), new Serializer.Mission.EndCondition(false, Serializer.Mission.EndConditionType.LoseGames, 1) };
                    // 150 coins plus 20 per win: 190 coins at 2 wins, 250 at 5.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "get_score_x_with_y";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Starts at 5 and adds 3 per completion, capped at 25: 0 completions give 5, 6
                    // give 23, and 7 or more give 25.
                    int requirement = Mathf.Min(5 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 3, 25);
                    Serializer.PlayerDataObject player = GameManager.Instance.PlayerData;
                    // Uniform pick among open cars, which, as in the other car-restricted
                    // templates, requires at least one.
                    int carID = player.openCarIds.ToArray()[UnityEngine.Random.Range(0, player.openCarIds.Count)]; //gets random car id from open cars
                    c.requiredP1CarID = carID;
                    string name = GameManager.Instance.GetCar(carID).localizationKey;

                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString(), LocalizationManager.Instance.GetString(name) };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, requirement) };
                    // 200 coins plus 30 per point: a target of 5 pays 350 coins, and 25 pays 950.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 200 + requirement * 30) };

                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "get_score_x_in_y";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Same 5-to-25 ramp as the car-restricted score challenge, counted under this
                    // template's key.
                    int requirement = Mathf.Min(5 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 3, 25);
                    Serializer.PlayerDataObject player = GameManager.Instance.PlayerData;
                    int levelID;
                    bool foundLevel = false;
                    int attempts = 0;
                    // Repeatedly draws a random open level until one has allowedInKothMode set,
                    // giving up after 100 draws. If no open level allows it, the loop ends with
                    // the last drawn level, which is then used as it is. At least one open level
                    // must exist for the indexing to succeed.
                    do {
                        levelID = player.openLevelIds.ToArray()[UnityEngine.Random.Range(0, player.openLevelIds.Count)]; //gets random level id from open levels
                        if (GameManager.Instance.GetLevel(levelID).allowedInKothMode == true) foundLevel = true; //select only koth levels
                        attempts++;
                    } while (!foundLevel && attempts < 100);
                    
                    c.requiredArenaID = levelID;
                    // GetLevel is called again for the chosen id to read its nameKey for the
                    // description.
                    string name = GameManager.Instance.GetLevel(levelID).nameKey;

                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString(), LocalizationManager.Instance.GetString(name) };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.KothScore, requirement) };
                    // 150 coins plus 20 per point: 250 at a target of 5, 650 at 25.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 150 + requirement * 20) };
                };
            }),

            Serializer.DailyChallenge.ChallengeWithAction((dailyChallenge) =>
            {
                dailyChallenge.descriptionKey = "win_x_matches_flawless_with_y";
                dailyChallenge.completedChallengesRequired = 8;
                dailyChallenge.instantiationAction = (c) =>
                {
                    // Same 2-to-5 flawless ramp, counted under this template's key.
                    int requirement = Mathf.Min(2 + GameManager.Instance.ChallengeTypeCompletionCount(c.descriptionKey) * 1, 5);
                    Serializer.PlayerDataObject player = GameManager.Instance.PlayerData;
                    // Uniform pick among open cars; as elsewhere, the list must not be empty.
                    int carID = player.openCarIds.ToArray()[UnityEngine.Random.Range(0, player.openCarIds.Count)]; //gets random car id from open cars
                    c.requiredP1CarID = carID;
                    string name = GameManager.Instance.GetCar(carID).localizationKey;

                    c.requirement = requirement;
                    c.descriptionReplaceStrings = new string[] { ((int)requirement).ToString(), LocalizationManager.Instance.GetString(name) };
                    c.endConditions = new Serializer.Mission.EndCondition[] { new Serializer.Mission.EndCondition(true, Serializer.Mission.EndConditionType.FlawlessVictories, requirement) };
                    // Highest base in the list: 400 coins plus 50 per flawless win, giving 500 at
                    // 2 and 650 at 5.
                    c.rewards = new Serializer.Mission.Reward[] { new Serializer.Mission.Reward(Serializer.Mission.RewardType.Coins, 400 + requirement * 50) };
                };
            }),


        };



    /// <summary>
    /// Returns the LocalizedName field of the item info the resource manager holds for this type
    /// and id. No LocalizationManager lookup happens here, so the result is whatever that field
    /// contains.
    /// </summary>
    public static string GetLocalizationKeyForItem(Utils.ItemType type, int id)
    {
        var info = GameManager.Instance.resourceManager.GetItemInfo(type, id);
        return info.LocalizedName;
    }

    /// <summary>
    /// Linear scan of achievementConditions that compares both item type and id and returns the
    /// first match. It returns null when no rule exists, which is the case for any item not listed,
    /// such as helmet 1, so callers must handle null.
    /// </summary>
    public static AchievementCondition GetAchievementConditionForItem(Utils.ItemType type, int id) {
        for (int i = 0; i < achievementConditions.Length; i++) {
            if (achievementConditions[i].itemTypeToBeUnlocked == type && achievementConditions[i].itemToBeUnlockedID == id) {
                return achievementConditions[i];
            }
        }
        return null;
    }

}
