using InControl;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utility.Audio;
using Utility.Persistence;

public class EarlyAccessUpdateScreen : MonoBehaviour
{
    public Scrollbar scrollbar;
    public Image arrowUp;
    public Image arrowDown;

    private bool gameIsLaunching;
    private bool canBeSkipped;
    private InControlInputModule inputModule;
    
    private void Awake()
    {
        this.gameIsLaunching = false;
        this.canBeSkipped = false;
    }

    private void Start()
    {
        AudioManager.Instance.Initialize();
        PersistenceManager.Initialize();
        AudioManager audioManager = AudioManager.Instance;
        audioManager.Play(AudioTrigger.MUSIC_MENU);

        if (!InControlSingleton.Instance.IsInitialized)
        {
            Debug.Log("Initializing InControl");
        }

        this.StartCoroutine(this.FadeIn());

        this.arrowUp.enabled = false;
        // The down arrow starts visible only when the content overflows (the handle is smaller
        // than the track).
        this.arrowDown.enabled = (this.scrollbar.size < 1);
    }
    
    private void Update()
    {
        // The input module is looked up each frame until one is found on the current EventSystem.
        if (this.inputModule == null)
        {
            this.inputModule = EventSystem.current.GetComponent<InControlInputModule>();
        }

        // Submit is ignored for the first 0.5 s (see FadeIn) and after launching has begun, so a
        // single press loads the menu only once.
        if (!this.gameIsLaunching && this.canBeSkipped && this.inputModule != null)
        {
            if (this.inputModule.SubmitAction.WasPressed)
            {
                Utility.Audio.AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
                LaunchGame();
            }
        }

        // Arrows are updated only while at least one is showing. If the content fit at start, both
        // stay hidden. The up arrow hides at value 1 and the down arrow at value 0.
        if (this.arrowDown.enabled || this.arrowUp.enabled)
        {
            this.arrowUp.enabled = this.scrollbar.value < 1;
            this.arrowDown.enabled = this.scrollbar.value > 0;
        }
    }

    private IEnumerator FadeIn()
    {
        yield return new WaitForSeconds(0.5F);
        this.canBeSkipped = true;
    }

    private void LaunchGame()
    {
        this.gameIsLaunching = true;
        PersistentUI.Instance.LoadMenuScene("MainMenu");
    }
}
