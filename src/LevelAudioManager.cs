/*
 * Plays music and ambience chosen by the name of the current LevelManager tileset, and plays a
 * random ambience sound after a delay drawn from the inspector range, drawing a new delay after
 * each one. Tileset names without a case play nothing.
 */
using UnityEngine;
using Utility.Audio;

public class LevelAudioManager : MonoBehaviour
{
    public float minRandomSoundsTime;
    public float maxRandomSoundsTime;

    /// <summary>
    /// Current delay in seconds, drawn from minRandomSoundsTime to maxRandomSoundsTime inclusive.
    /// </summary>
    private float randomSoundsTime;
    private float currentTimeToRandomSound = 0.0f;


    /// <summary>
    /// Ambience starts here; level music plays only when PlayLevelMusic is called.
    /// </summary>
    void Start()
    {
        PlayAmbienceSound();
        randomSoundsTime = Random.Range(minRandomSoundsTime, maxRandomSoundsTime);
    }


    /// <summary>
    /// Adds frame time and, once it reaches the delay, plays a sound, resets to zero and draws a
    /// new delay. With range 5 to 10 and a draw of 7, the sound plays on the first frame at or past
    /// 7 seconds; any time past the delay is discarded.
    /// </summary>
    void Update()
    {
        currentTimeToRandomSound += Time.deltaTime;
        if (currentTimeToRandomSound >= randomSoundsTime)
        {
            PlayAmbienceRandomSound();
            currentTimeToRandomSound = 0.0f;
            randomSoundsTime = Random.Range(minRandomSoundsTime, maxRandomSoundsTime);
        }
    }


    /// <summary>
    /// All three play methods share the same tileset-name mapping, so a new tileset needs a case in
    /// each of them.
    /// </summary>
    public void PlayLevelMusic()
    {
        switch (LevelManager.Instance.Tileset.name)
        {
            case "RanchTileset":
                AudioManager.Instance.Play(AudioTrigger.MUSIC_RANCH);
                break;

            case "DesertTileset":
                AudioManager.Instance.Play(AudioTrigger.MUSIC_DESERT);
                break;

            case "ForestTileset":
                AudioManager.Instance.Play(AudioTrigger.MUSIC_FOREST);
                break;

            case "SnowTileset":
                AudioManager.Instance.Play(AudioTrigger.MUSIC_MOUNTAIN);
                break;
                    
            case "FinalBossTileset":
                AudioManager.Instance.Play(AudioTrigger.MUSIC_FINAL_BOSS);
                break;
        }
    }


    public void PlayAmbienceSound()
    {
        switch (LevelManager.Instance.Tileset.name)
        {
            case "RanchTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_RANCH);
                break;

            case "DesertTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_DESERT);
                break;

            case "ForestTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_FOREST);
                break;

            case "SnowTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_MOUNTAIN);
                break;

            case "FinalBossTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_FINAL_BOSS);
                break;
        }
    }


    void PlayAmbienceRandomSound()
    {
        switch (LevelManager.Instance.Tileset.name)
        {
            case "RanchTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_RANCH_RANDOM);
                break;

            case "DesertTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_DESERT_RANDOM);
                break;

            case "ForestTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_FOREST_RANDOM);
                break;

            case "SnowTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_MOUNTAIN_RANDOM);
                break;

            case "FinalBossTileset":
                AudioManager.Instance.Play(AudioTrigger.AMBIENCE_FINAL_BOSS_RANDOM);
                break;
        }
    }
}
