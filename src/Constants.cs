/*
 * Declares the shared enums for button and calendar slot states, car tags and ids, rarity, helmet
 * and arena ids, arena ground and camera placement. They carry no behaviour, so the only rules are
 * their numeric values: members without an explicit number take their position counting from zero,
 * so inserting or reordering them changes every later value and anything stored or sent as that
 * integer.
 */
using UnityEngine;


/// <summary>
/// Two states only; Available is 0 and so is the default of an unset field.
/// </summary>
public enum ButtonStateID
{
    Available,
    NotAvailable,
}

/// <summary>
/// Available is the default value 0; the order fixes Disabled through Selected as 1 to 4.
/// </summary>
public enum CalendarSlotState
{
    Available,
    Disabled,
    NotAvailable,
    VideoLocked,
    Selected,
}

/// <summary>
/// Tags take values 0 to 11 by position and carry no Flags attribute, so each value names one tag
/// rather than a bit set.
/// </summary>
public enum CarTags
{
    Shooting,
    SmallSize,
    MediumSize,
    BigSize,
    Originals,
    Starters,
    Bouncy,
    Monster,
    Achievement,
    Restricted,
    Motorbikes,
    Thrusters,
}

/// <summary>
/// Every member has an explicit number, so the listing order can change freely but a number is the
/// car's identity; no member uses 0, so a default CarID names no car, and 114, 122 and 123 are not
/// assigned.
/// </summary>
public enum CarID : int
{
    monster = 1,
    monster_bus = 100,
    rockwheel = 101,
    tow_truck = 102,
    mammoth = 103,
    prehistoric_car = 104,
    pterodactyl = 105,
    sauropod = 106,
    stegotank = 107,
    triceratops = 108,
    tyrannosaurus_rex = 109,
    velociraptor = 110,
    fossil = 111,
    egg_mobile = 112,
    parasaurolophus = 113,
    allosaurus = 115,
    tentabot = 116,
    caterdog = 117,
    soccershoe = 118,
    soccer_delivery_car = 119,
    soccer_cannon = 120,
    soccer_ball_car = 121,
    hexabot = 124,
    doombot = 125,
    rocket_fist = 126,
    hovercar = 127,
    brass_bike = 128,
    laser_tank = 129,
    steel_crab = 130,
    sawbot = 131,
    tripod = 132,
    robobike = 133,
    giant_steel_crab = 134,
    giant_rocket_fist = 135,
    mega_krampus = 136,
    giant_micro_car = 137,
    snowcycle = 138,
    ice_glider = 139,
    snow_coach = 140,
    piranha = 141,
    helmetcar = 142,
    chinese_dragon = 143,
    dancing_lion = 144,
    cloud = 145,
    emperor_carriage = 146,
    monster_beast = 147,
    sports_car = 80,
    spruce_delivery = 81,
    snowcat = 82,
    kicksled = 83,
    snowman = 84,
    snowballcannon = 85,
    snowballbike = 86,
    kramp = 87,
    santasleigh = 88,
    giftbox = 89,
    fireworktruck = 90,
    firework = 91,
    christmastree = 92,
    snowracer = 93,
    roadsweeper = 94,
    prison_van = 95,
    hovercraft = 96,
    sawbike = 97,
    shopping_cart = 98,
    two_sider = 99,

    rocket_launcher = 60,
    spacebike = 61,
    attackdroneB = 62,
    teapot = 63,
    moon_rover = 64,
    alienspaceship = 65,
    sev = 66,
    spaceinterceptor = 67,
    compensator = 68,
    toxicwastetruck = 69,
    lucky = 70,

    spiky_car = 71,
    pumpkin_carriage = 72,
    ghost_train = 73,
    witch_broom = 74,
    invisiblecar = 75,
    skeleton = 76,
    beast = 77,

    roadster = 78,
    sharkmobile = 79,

    shredder = 55,
    monstercannon = 56,
    gunnerbike = 57,
    armyboat = 58,
    tanker_truck = 59,

    motorcycle = 40,
    snowmobile = 41,
    firetruck = 42,
    police_car = 43,
    horse = 44,
    chariot = 45,
    cherry_picker = 46,
    golf_cart = 47,
    baby_carriage = 48,
    cowcarrier = 49,
    space_shuttle = 50,
    ufo = 51,
    skater_cow = 52,
    humvee = 53,
    armytruck = 54,

    quad_bike = 39,
    bobcat_tractor = 15,
    hip_van = 16,
    concrete_mixer = 17,
    excavator = 18,
    old_formula = 19,
    demolisher = 20,
    hotrod = 21,
    travel_trailer = 22,
    boat = 23,
    beetle = 24,
    bubble = 25,
    landfill_truck = 26,
    limo = 27,
    thatmobile = 28,
    steamroller = 29,
    pickup_truck = 30,
    motorbike = 31,
    car_carrier = 32,
    bumber_car = 33,
    hearse = 34,
    forklift = 35,
    hog = 36,
    ice_cream_van = 37,
    rickshaw = 38,

    dragster = 2,
    ambulance = 3,
    tank = 4,
    micro_car = 5,
    wood_truck = 6,
    tractor = 7,
    trash_truck = 8,
    mini_bus = 9,
    tourist_bus = 10,
    jeep = 11,
    formula = 12,
    banana = 13,
    first_car = 14,
}

/// <summary>
/// Rarity of a content item or a mission. IAP items are only bought; Achievement items are won
/// by an achievement condition.
/// </summary>
public enum Rarity
{
    /// <summary>
    /// None is 0 and therefore the default; Boss is the last member, 6.
    /// </summary>
    None,
    Common,
    Rare,
    Legendary,
    Achievement,
    IAP,
    Boss,
}

/// <summary>
/// Helmet ids as used by mission data; the values are the helmet ids.
/// </summary>
public enum HelmetID : int
{
}

/// <summary>
/// Arena ids as used by mission data; the values are the arena ids.
/// </summary>
public enum LevelID : int
{
}

/// <summary>
/// Ground of an arena, which picks the dust the tyres kick up.
/// </summary>
public enum GroundType
{
    /// <summary>
    /// Sand is 0, so an unset ground falls back to it.
    /// </summary>
    Sand,
    Stone,
    Snow,
}

/// <summary>
/// Where the match camera sits in an arena.
/// </summary>
public enum LevelCameraPosition
{
    Bottom,
    Motordrome,
}
