/*
 * Chooses the boss portrait for a room and plays the duel sound. SetPortrait scans the room's
 * enemy spawners and shows the first configured portrait whose bossType one of those spawners
 * produces.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;
using UnityEngine.UI;

public class BossIntro: MonoBehaviour
{
    public Image bossPortrait;
    
    [SerializeField]private BossPortrait[] bossPortraitsSprites;
    [System.Serializable]
    private struct BossPortrait
    {
        public SpawnableType bossType;
        public Sprite sprite;
    }
    
    public void SetPortrait(Room room)
    {
        bossPortrait.sprite = FindBossSprite(room);
    }

    public void PlayDuelSFX()
    {
        AudioManager.Instance.Play(AudioTrigger.BOSS_INTRO_DUEL);
    }

    private Sprite FindBossSprite(Room room)
    {
        HashSet<SpawnableType> spawnedTypes = new HashSet<SpawnableType>();

        foreach (ISpawner spawner in room.SpawnerTable)
        {
            if (spawner.ItIsEnemySpawner)
            {
                // Only SpawnSingle spawners have their type collected, and the set drops repeats.
                if (spawner is SpawnSingle spawnSingleTypeChecker)
                {
                    spawnedTypes.Add(spawnSingleTypeChecker.Type);
                }
            }
        }

        // HashSet order is not defined, so when several types match, which portrait is chosen is
        // not fixed.
        foreach (SpawnableType type in spawnedTypes)
        {
            foreach(BossPortrait bossPortrait in bossPortraitsSprites)
            {
                if (bossPortrait.bossType == type)
                {
                    return bossPortrait.sprite;
                }
            }
        }
        
        Debug.LogWarning("No boss portrait found for enemies in boss room!");
        // The fallback uses the player's level as an index. For example, with five portraits,
        // level 2 picks entry 2, while level 7 falls back to entry 0.
        if (LevelManager.Instance.PlayerLevel < bossPortraitsSprites.Length) { return bossPortraitsSprites[LevelManager.Instance.PlayerLevel].sprite; }
        return bossPortraitsSprites[0].sprite;
    }
}
