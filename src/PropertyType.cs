/// <summary>
/// Property keys used by IProperty and the passive modifiers: NONE is 0, then BOMB_MAXIMUM 1 up to
/// SCORE 18.
/// </summary>
public enum PropertyType
{
    NONE,
    BOMB_MAXIMUM,
    BOMB_AVAILABLE,
    BOMB_FLAME_COUNT,
    BOMB_TIMER,
    SPECIAL_COUNT,
    SPECIAL_COOLDOWN,
    SPECIAL_MANA_MAXIMUM,
    SPECIAL_MANA,
    GOLD,
    GOLD_BONUS,
    KEYS,
    HEALTH_MAXIMUM,
    HEALTH,
    SPEED,
    DAMAGE,
    SPECIAL_MANA_BONUS,
    GOLD_OFFSET,
    SCORE
}
