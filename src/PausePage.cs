/*
 * Pause menu page that wires its buttons while enabled and unwires them when disabled. Resume
 * unpauses. Restart, main menu and quit first ask for confirmation, and the confirmed handlers act
 * on GameManager or the application. Settings moves on to another page.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PausePage : DialogPage
{
    public Button btnResume;
    public Button btnRestart;
    public Button btnSettings;
    public Button btnMainMenu;
    public Button btnQuit;

    public DialogPage settingsPage;

    #region DialogPage implementation

    protected override void OnEnable()
    {
        // Resume gets focus by default when no first selection is set; this is set before
        // base.OnEnable runs.
        if (this.firstSelected == null)
        {
            this.firstSelected = btnResume.gameObject;
        }

        base.OnEnable();
        // The player's pause button closes this page; on the keyboard it is also the cancel key,
        // whose close would let the same press pause again.
        this.IgnoreCancelAction = true;

        this.AddButtonOnClick(btnResume, OnResume);
        this.AddButtonOnClick(btnRestart, OnRestart);
        this.AddButtonOnClick(btnSettings, OnSettings);
        this.AddButtonOnClick(btnMainMenu, OnMainMenu);
        this.AddButtonOnClick(btnQuit, OnQuit);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        this.RemoveButtonOnClick(btnResume, OnResume);
        this.RemoveButtonOnClick(btnRestart, OnRestart);
        this.RemoveButtonOnClick(btnSettings, OnSettings);
        this.RemoveButtonOnClick(btnMainMenu, OnMainMenu);
        this.RemoveButtonOnClick(btnQuit, OnQuit);
    }
    #endregion

    #region General button handling methods

    /// <summary>
    /// Null buttons are skipped, so any of the five can be left unassigned.
    /// </summary>
    void AddButtonOnClick(Button button, UnityAction listener)
    {
        if (button == null)
        {
            return;
        }

        button.onClick.AddListener(listener);
    }

    void RemoveButtonOnClick(Button button, UnityAction listener)
    {
        if (button == null)
        {
            return;
        }

        button.onClick.RemoveListener(listener);
    }
    #endregion

    #region Button callbacks

    void OnResume()
    {
        PauseManager.Unpause();
    }

    void OnRestart()
    {
        // Confirm takes the action to run on acceptance, the question, and the accept and cancel
        // labels.
        this.Confirm(OnRestartConfirmed, "Restart and lose all your progress?",
            "RESTART", "CANCEL");
    }

    void OnRestartConfirmed()
    {
        // The game is restarted before unpausing, as with End in OnMainMenuConfirmed.
        GameManager.Instance.Restart();
        PauseManager.Unpause();
    }

    void OnSettings()
    {
        this.NextPage(settingsPage);
    }

    void OnMainMenu()
    {
        this.Confirm(OnMainMenuConfirmed, "Return to the main menu and lose all your progress?",
            "MAIN MENU", "CANCEL");
    }

    void OnMainMenuConfirmed()
    {
        GameManager.Instance.End();
        PauseManager.Unpause();
    }

    void OnQuit()
    {
        this.Confirm(OnQuitConfirmed, "Quit the game and lose all your progress?",
            "QUIT", "CANCEL");
    }

    void OnQuitConfirmed()
    {
        // Application.Quit does nothing in the editor.
        Application.Quit();
    }
    #endregion
}
