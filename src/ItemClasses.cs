/// <summary>
/// Item identifiers and rarities. ItemId and ItemType are both byte-backed and hold the same
/// numbers for values 0–36, so casting between them by value keeps the same entry there. Beyond 36
/// they differ: ItemType goes on with items up to 79 and adds meta and random entries, while ItemId
/// ends with NONE at 255. A cast of ItemId.NONE to ItemType therefore gives ItemType.RANDOM, not
/// ItemType.NONE.
/// </summary>
public enum ItemId : byte
{
    BOMB_UP = 0,
    FLAME_UP = 1,
    HEALTH_UP = 2,
    HEALTH_RESTORE = 3,
    GOLD = 4,
    KEY = 5,
    COLT = 6,
    MOLOTOV = 7,
    NITRO_BOMB = 8,
    CAMOUFLAGE = 9,
    ROLL = 10,
    JUMP = 11,
    BOMB = 12,
    BOMB_AVAILABLE = 13,
    GOLD_COIN = 14,
    GOLD_POUCH = 15,
    GOLD_IGNOT = 16,
    BARREL = 17,
    BARREL_EXPLOSIVE = 18,
    BARREL_EXPLOSIVE_POWER = 19,
    BARREL_EXPLOSIVE_NITRO = 20,
    BARREL_EXPLOSIVE_POWER_NITRO = 21,
    BOMB_NITRO = 22,
    BOMB_POWER = 23,
    BOMB_NITRO_POWER = 24,
    BOMB_NUCLEAR = 25,
    BOMB_SNAKE = 26,
    BOMB_SEEKER = 27,
    BOMB_DETONATOR = 28,
    BOMB_TIMER = 29,
    MOLOTOV_NITRO = 30,
    MOLOTOV_POWER = 31,
    MOLOTOV_POWER_NITRO = 32,
    GOLD_BONUS = 33,
    DETONATOR = 34,
    SHOTGUN = 35,
    TRAP = 36,
    NONE = 255
}

/// <summary>
/// Rarity rises with value, from NONE at 0 to VERY_RARE at 4, so rarities can be compared as
/// numbers.
/// </summary>
public enum ItemRarity
{
    NONE,
    COMMON,
    UNCOMMON,
    RARE,
    VERY_RARE
}

/// <summary>
/// Items fill 0–79 without gaps; meta entries count on implicitly from 200, NONE is set apart at
/// 220, and the random entries sit at 249–255.
/// </summary>
public enum ItemType : byte
{
    BOMB_UP = 0,
    FLAME_UP = 1,
    HEALTH_UP = 2,
    HEALTH_RESTORE = 3,
    GOLD = 4,
    KEY = 5,
    COLT = 6,
    MOLOTOV = 7,
    NITRO_BOMB = 8,
    CAMOUFLAGE = 9,
    ROLL = 10,
    JUMP = 11,
    BOMB = 12,
    BOMB_AVAILABLE = 13,
    GOLD_COIN = 14,
    GOLD_POUCH = 15,
    GOLD_INGOT = 16,
    BARREL = 17,
    BARREL_EXPLOSIVE = 18,
    BARREL_EXPLOSIVE_POWER = 19,
    BARREL_EXPLOSIVE_NITRO = 20,
    BARREL_EXPLOSIVE_POWER_NITRO = 21,
    BOMB_NITRO = 22,
    BOMB_POWER = 23,
    BOMB_NITRO_POWER = 24,
    BOMB_NUCLEAR = 25,
    BOMB_SNAKE = 26,
    BOMB_SEEKER = 27,
    BOMB_DETONATOR = 28,
    BOMB_TIMER = 29,
    MOLOTOV_NITRO = 30,
    MOLOTOV_POWER = 31,
    MOLOTOV_POWER_NITRO = 32,
    GOLD_BONUS = 33,
    DETONATOR = 34,
    SHOTGUN = 35,
    TRAP = 36,
    MAP = 37,
    SHAMAN_CALL = 38,
    MERCHANT_CHARM = 39,
    HEALTH_POTION_SMALL = 40,
    HEALTH_POTION_MEDIUM = 41,
    HEALTH_POTION_LARGE = 42,
    SPEED_POTION_SMALL = 43,
    SPEED_POTION_MEDIUM = 44,
    SPEED_POTION_LARGE = 45,
    MANA = 46,
    MANA_SMALL = 47,
    MANA_MEDIUM = 48,
    MANA_LARGE = 49,
    MANA_BONUS = 50,
    KNIFE = 51,
    SPEED_BOOST_SMALL = 52,
    SPEED_BOOST_MEDIUM = 53,
    SPECIAL_BOMB_NUCLEAR = 54,
    BOMB_DOWN = 55,
    FLAME_DOWN = 56,
    BROOM = 57,
    MEMENTO = 58,
    LOCKET = 59,
    PERFUME = 60,
    DOWSING_ROD = 61,
    SPURS = 62,
    PERFUME_TANK = 63,
    AMMO_POUCH = 64,
    MANA_REFILL = 65,
    INVULNERABILITY = 66,
    BATTLE_RESPAWN_INVULNERABILITY = 67,
    PERFUME_REGEN = 68,
    HEALTH_REFILL = 69,
    SPECIAL_MOLOTOV = 70,
    SPECIAL_SEEKER_BOMB = 71,
    SPECIAL_BOMB_POWERNITRO = 72,
    SPECIAL_MEDKIT = 73,
    SPECIAL_WATERMELON = 74,
    SPECIAL_NITRO_SEEKER_BOMB = 75,
    ARMOR = 76,
    JETPACK = 77,
    SPECIAL_BOMB_REMOTE = 78,
    RISING_BOMB = 79,

    //indexes for GameManger passive item tables and specials
    META_SPECIAL = 200, //200
    META_ABILITY, //201
    META_BOMB, //202, 

    /// <summary>
    /// 220 lies outside both the item run 0–79 and the meta run 200–202, so it collides with no
    /// entry.
    /// </summary>
    NONE = 220,
    /// <summary>
    /// RANDOM_BOMB starts the implicit run 250–255, and RANDOM takes 255, the byte maximum, so a
    /// member added after it would not compile.
    /// </summary>
    RANDOM_BOMB_OR_SPECIAL = 249,
    RANDOM_BOMB = 250,
    RANDOM_ABILITY,
    RANDOM_SPECIAL,
    RANDOM_EQUIPABLE,
    RANDOM_UPGRADE,
    RANDOM
}
