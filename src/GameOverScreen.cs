using InControl;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Utility.Audio;

public class GameOverScreen : MonoBehaviour
{
    //==========================================================================
    // Unity Methods
    //==========================================================================
    private InControlInputModule inputModule;

    private void Start()
    {
        AudioManager audio_manager = AudioManager.Instance;
        audio_manager.Initialize();
        audio_manager.Play(AudioTrigger.MUSIC_MENU);

        // The eagle sound plays one frame after the menu music starts.
        this.StartCoroutine(this.PlaySound());

        // The module is looked up only once here; if it is absent, no input is handled.
        this.inputModule = EventSystem.current.GetComponent<InControlInputModule>();
    }

    private void Update()
    {
        if (this.inputModule != null)
        {
            // Both actions are checked in the same frame, and the sound plays after Restart or End
            // has been called.
            if (this.inputModule.SubmitAction.WasPressed)
            {
                GameManager.Instance.Restart();
                AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
            }

            if (this.inputModule.CancelAction.WasPressed)
            {
                GameManager.Instance.End();
                AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
            }
        }
    }

    private IEnumerator PlaySound()
    {
        yield return null;
        AudioManager audio_manager = AudioManager.Instance;
        audio_manager.Play(AudioTrigger.MISC_EAGLE);
    }
}
