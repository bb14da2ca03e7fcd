using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utility.Persistence;

/// <summary>
/// Settings page for resolution, screen mode, brightness, audio volumes, controls and the profile.
/// OnEnable fills the pagers and sliders from the current screen and stored settings and then hooks
/// their handlers. The handlers apply screen changes at once and write volumes into
/// PersistenceManager.Settings. OnDisable saves the settings and unhooks everything. Clearing the
/// profile goes through a confirmation first.
/// </summary>
public class SettingsPage : DialogPage
{
    public Pager resolution;
    public Pager screenMode;

    public Scrollbar brightness;

    public Scrollbar music;
    public Scrollbar ambience;
    public Scrollbar sfx;

    public Button configureControls;
    public Button clearProfile;
    public Button back;

    public DialogPage configureControlsPage;

    #region Dialog page implementation

    protected override void OnEnable()
    {
        base.OnEnable();

        this.InitializeResolutionPager();

        this.resolution.OnValueChanged.AddListener(this.OnResolutionChanged);

        this.InitializeScreenModePager();

        this.screenMode.OnValueChanged.AddListener(this.OnScreenModeChanged);

        // Brightness is not stored and goes back to the middle each time the page opens.
        this.brightness.value = 0.5f;
        this.brightness.onValueChanged.AddListener(OnBrightnessChanged);

        // Without an initialized audio manager, no volume handlers are hooked, and the music and
        // SFX sliders are locked.
        if (Utility.Audio.AudioManager.Instance.ItIsInitialized)
        {
            // Setting Scrollbar.value raises onValueChanged when it changes, so values are set
            // before the handlers are added. The slider shows Easing.Cubic of the stored volume,
            // and the handlers store CubicInverse of the slider value.
            this.music.value = Easing.Cubic(PersistenceManager.Settings.MusicVolume);
            this.music.onValueChanged.AddListener(OnMusicVolumeChanged);

            this.ambience.value = Easing.Cubic(PersistenceManager.Settings.AmbienceVolume);
            this.ambience.onValueChanged.AddListener(OnAmbienceVolumeChanged);

            this.sfx.value = Easing.Cubic(PersistenceManager.Settings.SfxVolume);
            this.sfx.onValueChanged.AddListener(OnSFXVolumeChanged);
        }
        else
        {
            this.music.interactable = false;
            this.sfx.interactable = false;
        }

        // The controls button is only hooked when its object is active.
        if (this.configureControls.gameObject.activeSelf)
        {
            this.configureControls.onClick.AddListener(this.OnConfigureControls);
        }

        if (this.clearProfile != null)
        {
            this.clearProfile.onClick.AddListener(this.OnClearProfile);
        }

        this.back.onClick.AddListener(this.OnBack);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Saved on every close, so slider changes made while the page was open persist.
        PersistenceManager.SaveSettings();

        if (this.configureControls != null)
        {
            this.configureControls.onClick.RemoveListener(this.OnConfigureControls);
        }

        if (this.clearProfile != null)
        {
            this.clearProfile.onClick.RemoveListener(this.OnClearProfile);
        }

        this.back.onClick.RemoveListener(this.OnBack);
        this.resolution.OnValueChanged.RemoveListener(this.OnResolutionChanged);
        this.screenMode.OnValueChanged.RemoveListener(this.OnScreenModeChanged);
        this.brightness.onValueChanged.RemoveListener(OnBrightnessChanged);
        this.music.onValueChanged.RemoveListener(OnMusicVolumeChanged);
        this.ambience.onValueChanged.RemoveListener(OnAmbienceVolumeChanged);
        this.sfx.onValueChanged.RemoveListener(OnSFXVolumeChanged);
    }
    #endregion

    #region Button callbacks

    void InitializeResolutionPager()
    {
        Resolution[] resolutions = Screen.resolutions;
        string[] resolution_table = new string[resolutions.Length];

        int current_resolution = 0;

        // Labels follow Screen.resolutions order, so a pager index is also an index into that
        // array, which OnResolutionChanged relies on.
        for (int i = 0; i < resolutions.Length; ++i)
        {
            Resolution resolution = resolutions[i];
            // The last entry matching the current width and height is selected; if none match,
            // index 0 is used.
            if (resolution.width == Screen.currentResolution.width)
            {
                if (resolution.height == Screen.currentResolution.height)
                {
                    current_resolution = i;

                    if (resolution.refreshRate != Screen.currentResolution.refreshRate)
                    {
                        Debug.LogWarning("Multiple refresh rates!");
                    }
                }
            }
            // A 1920 by 1080 entry is labelled "1920 X 1080".
            resolution_table[i] = resolution.width.ToString() + " X " + resolution.height.ToString();
        }

        this.resolution.Initialize(resolution_table, current_resolution);
        this.resolution.OnValueChanged.AddListener(this.OnResolutionChanged);
    }

    void InitializeScreenModePager()
    {
        // Index 0 is fullscreen and 1 is windowed, matching OnScreenModeChanged.
        this.screenMode.Initialize(new string[]
        {
            "Fullscreen",
            "windowed"
        }, Screen.fullScreen ? 0 : 1);
        this.screenMode.OnValueChanged.AddListener(this.OnScreenModeChanged);
    }

    void OnResolutionChanged(int index)
    {
        Resolution resolution = Screen.resolutions[index];
        // Keeps the current fullscreen setting and uses the chosen entry's refresh rate.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen, resolution.refreshRate);
    }

    void OnScreenModeChanged(int index)
    {
        Screen.fullScreen = (index == 0);
    }

    private void OnBrightnessChanged(float value)
    {
        Debug.Log(":TODO: Implement");
    }

    private void OnMusicVolumeChanged(float value)
    {
        PersistenceManager.Settings.MusicVolume = Easing.CubicInverse(value);
    }

    private void OnAmbienceVolumeChanged(float value)
    {
        PersistenceManager.Settings.AmbienceVolume = Easing.CubicInverse(value);
    }

    private void OnSFXVolumeChanged(float value)
    {
        PersistenceManager.Settings.SfxVolume = Easing.CubicInverse(value);
        // A sample sound plays so the new effects volume can be heard.
        Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.SETTINGS_SFX);
    }

    private void OnConfigureControls()
    {
        this.NextPage(this.configureControlsPage);
    }

    private void OnBack()
    {
        // A null page is passed as the target.
        this.NextPage(null);
    }

    private void OnClearProfile()
    {
        this.Confirm(this.OnConfirmClearProfile, "Are you sure you want to clear your profile and lose your progress?",
            "CLEAR PROFILE", "CANCEL");
    }

    private void OnConfirmClearProfile()
    {
        PersistenceManager.LoadProfile(true);
        // Written at once, so the cleared progress does not come back at the next start.
        PersistenceManager.SaveProfile();
    }
    #endregion

}
