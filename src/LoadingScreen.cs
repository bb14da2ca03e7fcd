/*
 * Splash sequence: after initializing audio and persistence, it fades an opaque overlay out, holds
 * for three seconds, fades it back in and loads "EarlyAccessUpdatesScreen".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using Utility.Audio;
using Utility.Persistence;

public class LoadingScreen : MonoBehaviour
{

    public float loadingTime;
    public Image fadeObject;

    Color currentColor;
    float fadeSpeed;

    void Awake ()
    {
        currentColor = fadeObject.color;
        currentColor.a = 1f;
        fadeObject.color = currentColor;

        // Alpha moves 0.025 per frame, so each fade takes about 40 frames; its length in seconds
        // depends on frame rate.
        fadeSpeed = 0.025f;

        Cursor.visible = false;
    }

    // Use this for initialization
    void Start ()
    {
        AudioManager.Instance.Initialize();
        PersistenceManager.Initialize();

        AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);
        
        StartCoroutine(ShowLoadingScreen());
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    IEnumerator ShowLoadingScreen()
    {
        yield return new WaitForSeconds(.5f);
        
        // The overlay starts opaque (set in Awake) and stays so for half a second before fading.
        while (fadeObject.color.a > 0)
        {
            currentColor.a -= fadeSpeed;
            fadeObject.color = currentColor;
            yield return 0;
        }

        yield return new WaitForSeconds(3f);

        while (fadeObject.color.a < 1)
        {
            currentColor.a += fadeSpeed;
            fadeObject.color = currentColor;
            yield return 0;
        }

        LaunchGame();
    }

    void LaunchGame ()
    {
        SceneManager.LoadScene("EarlyAccessUpdatesScreen");
    }
}   
