/*
 * Builds the chapter intermission screen from the current LevelManager entry and waits for the
 * player to continue into the Game scene. OnEnable fills in the title, background, thumbnail tints
 * and progress dots, plays a sound and starts ActivateContinue. Start runs after OnEnable: it
 * waits a frame, starts the music and resets the player sprite under its dot. Update does nothing
 * until ActivateContinue fetches the input module half a second later; after that a submit press
 * loads Game.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utility.Audio;

public class IntermissionScreen : MonoBehaviour {
    public GameObject[] levelThumbnails;
    public GameObject playerSprite;
    public GameObject progressionBar;
    public GameObject progressionBarDot;
    public Text chapterTitle;
    public Text chapterNumber;
    public Image chapterBackground;
    public GameObject ContinueText;

    private InControl.InControlInputModule inputModule;
    LevelInfo levelInfo;
    int numberOfLevels;

    void OnEnable() {
        levelInfo = LevelManager.Instance.LevelInfo;
        numberOfLevels = LevelManager.Instance.LevelInfoTable.Length;

        ContinueText.SetActive(false);

        // The title and background keep their scene defaults when the level entry leaves them
        // null.
        if(levelInfo.chapterTitle != null) {
            chapterTitle.text = levelInfo.chapterTitle;
        }

        chapterNumber.text = string.Empty;

        if(levelInfo.levelIntermissionPicture != null) {
            chapterBackground.sprite = levelInfo.levelIntermissionPicture;
        }

        UpdateLevelThumbnails();
        UpdateDotsAndPlayer(levelInfo);

        AudioManager.Instance.Initialize(null);
        AudioManager.Instance.Play(AudioTrigger.MISC_EAGLE);

        StartCoroutine(ActivateContinue());
    }

    IEnumerator Start() {
        yield return null;

        AudioManager.Instance.Play(AudioTrigger.MUSIC_INTERMISSION);

        // UpdateDotsAndPlayer parented the sprite and kept its local values, so they are reset
        // here to sit on the dot at 0.2 scale.
        playerSprite.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        playerSprite.transform.localPosition = Vector3.zero;
    }

    void UpdateDotsAndPlayer(LevelInfo level_info) {
        GameObject progressDot;
        var playerLevel = LevelManager.Instance.PlayerLevel;

        var progressDotList = new System.Collections.Generic.List<GameObject>();

        // Creates one dot per thumbnail, parents it under the bar and scales it by 5.
        for (int i = 0; i < levelThumbnails.Length; i++) {
            progressDot = Instantiate(progressionBarDot, progressionBar.transform.position, Quaternion.identity) as GameObject;
            progressDot.transform.SetParent(progressionBar.transform);
            progressDot.transform.localScale = new Vector3(5, 5, 5);
            progressDotList.Add(progressDot);
        }

        // chapterNumber is 1-based, hence the -1. When playerLevel is above the thumbnail count,
        // the sprite goes to the last dot instead.
        if(playerLevel == 0) {
            playerSprite.transform.SetParent(progressDotList[level_info.chapterNumber - 1].transform, false); 
        } else if (playerLevel <= levelThumbnails.Length) {
            playerSprite.transform.SetParent(progressDotList[level_info.chapterNumber - 1].transform, false);
        } else {
            playerSprite.transform.SetParent(progressDotList[progressDotList.Count - 1].transform, false);
        }
    }

    void UpdateLevelThumbnails() {
        Color c;

        for (int i = 0; i < levelThumbnails.Length; i++) {
            c = levelThumbnails[i].GetComponent<Image>().color;

            // Example with chapterNumber 2 and 10 entries in the table: thumbnails 0 and 1 are
            // opaque, 2 to 4 are at half alpha, and 5 onward become black at 0.25 alpha.
            if(i < levelInfo.chapterNumber) {
                c.a = 1f;
            }
            else if (i >= levelInfo.chapterNumber && i < numberOfLevels / 2) {
                c.a = 0.5f;
            }
            else {
                c = new Color(0f, 0f, 0f, 0.25f);
            }

            levelThumbnails[i].GetComponent<Image>().color = c;
        }
    }

    void Update() {
        // inputModule stays null until ActivateContinue runs, so presses before then are ignored.
        if(inputModule != null) {
            if (inputModule.SubmitAction.WasPressed) {
                AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
                SceneManager.LoadScene("Game");
            }
        }
    }

    IEnumerator ActivateContinue() {
        // Waits half a second before the continue prompt appears and input starts being read.
        yield return new WaitForSeconds(0.5f);

        ContinueText.SetActive(true);
        inputModule = EventSystem.current.GetComponent<InControl.InControlInputModule>();
    }
}
