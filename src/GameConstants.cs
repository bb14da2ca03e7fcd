/*
 * Shared game constants: a serializable color paired with a chance, and enums for game types,
 * rooms, explosives, editor tiles, spawnables, walls, levels and events. Most enums count
 * implicitly from 0, while ExplosiveType and SpawnableType are byte-backed and set some values
 * explicitly.
 */
using System;

/// <summary>
/// Serializable lets serializers that honor the attribute, Unity's among them, store this struct's
/// two fields.
/// </summary>
[Serializable]
public struct TextureGeneratorColor
{
    public UnityEngine.Color color;
    /// <summary>
    /// No range is enforced on chance here.
    /// </summary>
    public float chance;
}

public enum GameType
{
    Adventure,
    Battle,
    QuickBattle,
    ClassicBattle
}

public enum RoomDifficulty
{
    None,
    Easy,
    Medium,
    Hard
}

public enum RoomType
{
    Building,
    Boss,
    Item,
    Standard,
    Start
}

/// <summary>
/// Nothing is 1 rather than 0, so it is a bit of its own: Nothing|POWER is 3, and the value 0
/// matches no named member.
/// </summary>
[Flags]
public enum ExplosiveType : byte
{
    Nothing = 1,
    POWER = 2,
    NITRO = 4,
    EXPLOSIVE = 8,
    MOLOTOV = 16
}

public enum EditorTileType
{
    NONE,
    FLOOR,
    WALL,
    WALL_SECRET,
    DESTRUCTIBLE,
    INDESTRUCTIBLE,
    CHEST_SPECIAL,
    BRIDGE,
    PLAYER_SPAWN,
    PICKUP_SPAWN
}
/// <summary>
/// BANDIT to BOSS_SHAMAN count implicitly from 0 to 30, so inserting a member among them shifts
/// every later value.
/// </summary>
public enum SpawnableType : byte
{
    BANDIT,
    COYOTE,
    GATLINGGUN,
    BOMB_UP,
    FLAME_UP,
    KEY,
    TURRET_BIG_GUN,
    GOLD_DIGGER,
    REDNECK,
    BOSS2,
    NITROBARREL,
    BOMB,
    WOLF,
    TRAPPER,
    TRAP,
    BOAR,
    FARMER,
    GOAT,
    FIREPATCH,
    TORCHTHROWER,
    PYJAMAFARMER,
    EVILGOAT,
    BOSSRANCH,
    GATLINGBIGGUY,
    BOSS_EVILGOAT,
    BOSS_GOLDDIGGER,
    BOSS_BIGBERTHA,
    SHAMANTHUNDER,
    TOMAHAWKNATIVE,
    ITEM_SPAWNER,
    BOSS_SHAMAN,
    //the numbers below are for serialization so we distinguish enemies from object
    //and also for deserialization so that we don't break backwards compatilbility
    DESTRUCTIBLE = 200,
    /// <summary>
    /// Counts on from 200: DETAIL is 201, up to LEVEL_EXIT at 207, and byte caps
    /// the range at 255.
    /// </summary>
    DETAIL,
    BARREL,
    BARREL_EXPLOSIVE,
    BARREL_EXPLOSIVE_POWER,
    BARREL_EXPLOSIVE_NITRO,
    BARREL_EXPLOSIVE_POWER_NITRO,
    LEVEL_EXIT
}

/// <summary>
/// Clockwise from TOP, each side is followed by the next corner's inner and outer kinds, so TOP,
/// RIGHT, BOTTOM and LEFT are 1, 4, 7 and 10.
/// </summary>
public enum WallType
{
    NONE,
    TOP,

    TOP_RIGHT_INNER,
    TOP_RIGHT_OUTER,
    RIGHT,

    BOTTOM_RIGHT_INNER,
    BOTTOM_RIGHT_OUTER,
    BOTTOM,

    BOTTOM_LEFT_INNER,
    BOTTOM_LEFT_OUTER,
    LEFT,

    TOP_LEFT_INNER,
    TOP_LEFT_OUTER
}

public enum PropertyModifierEventType
{
    INVULNERABILITY_START,
    INVULNERABILITY_END
}

public enum RoomState
{
    Undiscovered,
    Discovered,
    Explored
}

/// <summary>
/// With none at 0, each level's value equals its number: (int)LevelEnum.level3 is 3.
/// </summary>
public enum LevelEnum
{
    none, level1, level2, level3, level4, level5, level6, level7, level8
}

public enum TileEventType
{
    BOSS_MOVE_TILE,
    BOMB_DETONATION,
    TILE_UNLOADED
}

public enum PlayerEventType
{
    MOVE,
    DEATH,
    DETONATE,
    DROPPED_BOMB
}
