/*
 * Keeps one overlay alive across scene loads and uses it to fade the screen to a color, switch
 * scenes behind it and fade back. On game over it opens the resurrection screen instead of
 * loading, when that screen has items to offer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PersistentUI : MonoBehaviour
{
    public Image overlay;
    public ResurrectionUI resurrectionUI;
    static private PersistentUI instance;
    static public PersistentUI Instance
    {
        get
        {
            // Lazily creates the object from the "UI/Persistent" resource; its Awake registers it
            // as the instance.
            if(instance == null)
            {
                instance = Instantiate(Resources.Load<PersistentUI>("UI/Persistent"));
            }
            return instance;
        }
    }

    private void Awake()
    {
        // A later copy, such as one placed in another scene, destroys itself so the first keeps
        // its references.
        if (instance != null)
        {
            Debug.LogWarning("Duplicate PersistentUI in scene! removing latest.");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);
    }

    public void LoadMenuScene(string scene_to_load)
    {
        LoadScene(scene_to_load, Color.black, 0.5f);
    }

    public void LoadGameScene(string scene_to_load, bool game_over)
    {
        if (game_over && resurrectionUI.ItShouldTrigger)
        {
            StartCoroutine(ResurrectRoutine());
        }
        else
        {
            StartCoroutine(LoadSceneRoutine(scene_to_load, new Color(0.581f, 0, 0), 1f));
        }
    }

    private void LoadScene(string scene_to_load, Color fade_color, float fade_duration)
    {
        StartCoroutine(LoadSceneRoutine(scene_to_load, fade_color, fade_duration));
    }

    public void DisableOverlay()
    {
        overlay.gameObject.SetActive(false);
    }

    /// <summary>
    /// The routine keeps running through the load because Awake marked this object
    /// DontDestroyOnLoad.
    /// </summary>
    private IEnumerator LoadSceneRoutine(string scene_to_load, Color fade_color, float fade_duration)
    {
        yield return Fade(fade_color, 0, 1, fade_duration);
        SceneManager.LoadScene(scene_to_load);
        yield return Fade(fade_color, 1, 0, fade_duration);
        overlay.gameObject.SetActive(false);
    }

    private IEnumerator ResurrectRoutine()
    {
        yield return Fade(new Color(0.581f, 0, 0), 0, 1, 1f);
        resurrectionUI.Activate();
    }

    private IEnumerator Fade(Color color, float alpha_from, float alpha_to, float duration = 1)
    {
        float time = 0;
        color.a = alpha_from;
        overlay.color = color;
        overlay.gameObject.SetActive(true);
        // Alpha advances by elapsed frame time after each yielded frame, e.g. a 0.5 second fade
        // from 0 to 1 reaches alpha 0.4 at 0.2 seconds. The final assignment pins it to alpha_to,
        // since time usually overshoots the duration.
        while(time < duration)
        {
            yield return null;
            time += Time.deltaTime;

            color.a = Mathf.Lerp(alpha_from, alpha_to, time / duration);
            overlay.color = color;
        }

        color.a = alpha_to;
        overlay.color = color;
        yield return null;
    }
}
