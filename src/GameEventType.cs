/// <summary>
/// Event kinds passed to IGameManager.HandleGameEvent, counted from 0 with GAME_START first, which
/// blank lines split into game, level, room and later groups.
/// </summary>
public enum GameEventType
{
    GAME_START,
    GAME_RESTART,
    GAME_FINISHED,
    GAME_OVER,
    GAME_END,

    LEVEL_INITIALIZED,

    ROOM_LOADED,
    ROOM_START,
    ROOM_CLEARED,
    ROOM_DESTRUCTIBLES_CLEARED,
    ROOM_EXIT,
    //for passive item effects related to bronze/gold color changes
    ITEM_UPDATE_RARITY,

    PLAYER_SPAWN,
    PLAYER_RESPAWN,
    PLAYER_KILLED,
    PLAYER_DEATH,
    PLAYER_EXIT,
    BOSS_DEFEATED,
    BATTLE_ROUND_END,
    BATTLE_WON,
    BATTLE_REGISTER_SPAWNER,
    UPDATE_SHADOW_COLOR,
    PLAYER_HIT
}
