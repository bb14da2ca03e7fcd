using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for the in-game HUD and a single global instance. OnEnable sets Instance and destroys a
/// second one; Awake registers with PauseManager and OnDestroy unregisters. Pausing hides the
/// player UI and shows the pause dialog, and closing that dialog unpauses the game.
/// </summary>
public abstract class IngameUI : MonoBehaviour, IPausable
{
    public GameObject playerUIContainer;
    public Dialog pauseDialog;

    public Image overlay;

    public Countdown countdown;

    public UIContinue pressToContinue;

    public static IngameUI Instance { get; private set; }

    private void OnEnable()
    {
        if(IngameUI.Instance != null && IngameUI.Instance != this)
        {
            Debug.LogError("Mutiple IngameUI's found in scene!");
            // A duplicate is destroyed; its OnDestroy still unregisters it from PauseManager.
            Destroy(this.gameObject);
            return;
        }

        IngameUI.Instance = this;
    }

    void Awake ()
    {
        this.pauseDialog.gameObject.SetActive(false);

        PauseManager.RegisterPausable(this);
    }

    void OnDisable()
    {
        // Another object's instance is left untouched.
        if(IngameUI.Instance == this)
            IngameUI.Instance = null;
    }

    void OnDestroy()
    {
        PauseManager.UnregisterPausable(this);
    }

    public abstract void InitializePlayer(Player player);

    /// <summary>
    /// Raises the overlay's alpha from its running time: a 2-second fade with 0.5-second frames
    /// gives 0.25, 0.5, 0.75 and 1. A duration of 0 changes nothing.
    /// </summary>
    public IEnumerator Fade(float fade_duration)
    {
        float time = 0.0f;
        Color color = overlay.color;
        while(time < fade_duration)
        {
            time += Time.deltaTime;
            color.a = (time / fade_duration);
            overlay.color = color;
            yield return null;
        }
    }

    public virtual void OnPause()
    {
        this.playerUIContainer.SetActive(false);
        this.pauseDialog.gameObject.SetActive(true);
        // Removing first keeps exactly one listener across repeated pauses.
        this.pauseDialog.OnDialogClosed.RemoveListener(OnPauseDialogClosed);
        this.pauseDialog.OnDialogClosed.AddListener(OnPauseDialogClosed);
    }

    public virtual void OnUnpause()
    {
        this.pauseDialog.gameObject.SetActive(false);
        this.playerUIContainer.SetActive(true);
    }

    #region Event listeners
    void OnPauseDialogClosed()
    {
        PauseManager.Unpause();
    }
    #endregion
}
