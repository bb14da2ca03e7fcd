/*
 * Drives the title screen. Start initializes audio and persistence. It then either opens the menu
 * dialog directly in multiplayer, or shows the title with a press-start prompt and schedules an
 * idle trailer. Update waits until the EventSystem's InControlInputModule is found, then turns any
 * key press into either opening the dialog or interrupting the trailer. The trailer coroutines
 * share isPlayingTrailer and the fade image with FadeToColor, and each finished or stopped trailer
 * re-arms the idle timer. Choosing Adventure configures LevelManager and GameManager and hands off
 * to the intro animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using InControl;
using System.Collections;
using Utility.Setting;
using Utility.Audio;
using Utility.Persistence;

[RequireComponent(typeof(AudioSource))]
public class GameMenu : MonoBehaviour 
{
	public Dialog menuDialog;
	public DialogPage multiplayerInitialPage;
	public DialogPage mainMenuPage;
	public DialogPage battleJoinPage;

	public Tileset introTileset;

	public GameObject gameTitle;
	public GameObject pressStart;
	public GameObject gameModes;
	public GameObject joinScreen;
	public GameObject introContainer;
	public GameObject battleSettings;

	private Intro3DAnimation intro;

	[Header("Trailer Settings")]
	public float trailerAutoStartDelay = 15f;
	public RawImage videoContainer;
	public Image fade;

	public Tileset tileset;
	
	bool isPlayingTrailer;
	MovieTexture movieTexture;
    AudioSource movieAudioSource;
	
	InControlInputModule input_module;

	LevelInformation levelInformation;

	#region Callbacks
	// Button OnHover and OnSubmit used as callbacks for the unity buttons, sliders, toggles
	public void OnButtonHover()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
	}

	public void OnButtonSubmit()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
	}

	public void OnButtonMoveSlider()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
	}
	#endregion

	void Awake ()
	{
		// The dialog stays hidden until a key is pressed on the title; the StartGame coroutine
		// reactivates it.
		menuDialog.gameObject.SetActive (false);

        levelInformation = (LevelInformation)GetComponent("LevelInformation");
        // Copies the LevelInformation flag into FileHelper before Start does any loading.
        FileHelper.ItReadsFromResources = levelInformation.loadFromResources;

		if (!InControlSingleton.Instance.IsInitialized)
			Debug.Log ("Initializing InControl");
	}

	void Start () 
	{
		AudioManager.Instance.Initialize();
		PersistenceManager.Initialize();
        
        if (PersistenceManager.Profile == null) 
        {
            PersistenceManager.LoadProfile();
        }

		AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);

		intro = introContainer.GetComponent<Intro3DAnimation> ();

        // With no video container or texture, movieTexture stays null and the single-player branch
        // schedules no trailer.
        if(videoContainer != null && videoContainer.texture != null)
        {
            movieTexture = videoContainer.texture as MovieTexture;

            movieAudioSource = (AudioSource)GetComponent("AudioSource");
            movieAudioSource.clip = movieTexture.audioClip;

            videoContainer.gameObject.SetActive(false);
        }

		gameModes.SetActive (false);
		battleSettings.SetActive (false);
        
		isPlayingTrailer = false;

		// In multiplayer the title and prompt are skipped, and the dialog opens on the multiplayer
		// page with the main menu and battle join pages passed along.
		if(GameManager.Instance.IsMultiplayer)
		{
			gameTitle.SetActive(false);
			pressStart.SetActive(false);

			menuDialog.Enable(multiplayerInitialPage, new DialogPage[] { mainMenuPage, battleJoinPage });
		}
		else
		{
			// Single-player entry resets game state and all player action bindings before showing
			// the title.
			GameManager.Instance.Clear ();
			InControlSingleton.Instance.ClearAllPlayerActions();
			
			gameTitle.SetActive(true);
			pressStart.SetActive(true);

			if(movieTexture != null)
				StartCoroutine(StartTrailerDelayed(trailerAutoStartDelay));
		}

	}

	void Update () 
	{
		// Input is ignored until the InControl input module is found; the lookup repeats every
		// frame until it succeeds.
		if (input_module != null) 
		{
			if(pressStart.activeSelf)
			{
				if(Input.anyKeyDown)
				{
					StartCoroutine(StartGame());
				}
			}
			else if(isPlayingTrailer)
			{
				if(Input.anyKeyDown)
				{
					// Stops the pending idle-trailer timer and the running trailer coroutine
					// before fading back, so they cannot both keep running.
					StopAllCoroutines();

					StartCoroutine(StopTrailer());
				}
			}
		} 
		else if (EventSystem.current != null) 
		{
			input_module = (InControlInputModule)EventSystem.current.GetComponent("InControlInputModule");
		}

		// Holding C and pressing P calls LoadProfile(true), which the log reports as a cleared
		// profile.
		if(Input.GetKey(KeyCode.C) && Input.GetKeyDown(KeyCode.P))
		{
			PersistenceManager.LoadProfile(true);
			Debug.LogWarning("Profile cleared!");
		}
	}

	#region Methods called by GameMenu
	/// <summary>
	/// Does nothing unless the prompt is showing. The dialog is activated one frame after the
	/// prompt hides, and closing it is routed to OnDialogClosed.
	/// </summary>
	public IEnumerator StartGame()
	{
		if (pressStart.activeSelf)
		{
			AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);

			pressStart.SetActive(false);

			yield return null;

			menuDialog.gameObject.SetActive(true);

            menuDialog.OnDialogClosed.AddListener(OnDialogClosed);
		}
	}

	/// <summary>
	/// Parses the name case-insensitively, so "adventure" maps to GameType.Adventure; an unknown
	/// name makes Enum.Parse throw.
	/// </summary>
	public void StartGame(string game_type_name)
	{
		StartGame((GameType)System.Enum.Parse(typeof(GameType), game_type_name, true));
	}

	public void StartGame(GameType game_type)
	{
		// While a trailer plays, a start request only stops the trailer.
		if(!isPlayingTrailer)
		{
            // Detaches the close listener before the dialog is hidden.
            menuDialog.OnDialogClosed.RemoveListener(OnDialogClosed);

            menuDialog.gameObject.SetActive(false);

            LevelManager.Instance.Tileset = tileset;
            SettingManager.Instance.Save();

            // Only Adventure is handled; any other GameType hides the dialog and saves settings
            // but starts nothing.
            switch (game_type)
            {
                case GameType.Adventure:
                    LevelManager.Instance.Initialize (levelInformation.adventureLevelTable);

                    LevelManager.Instance.IntroTileset = introTileset;

                    GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());

                    gameTitle.SetActive (false);

                    StartIntro ();
                    break;
			}
		}
		else
		{
			StopAllCoroutines();
			
			StartCoroutine(StopTrailer());
		}
	}

    /// <summary>
    /// Restores the press-start prompt and selects it. StopAllCoroutines also cancels any pending
    /// trailer timer on this menu.
    /// </summary>
    void OnDialogClosed()
    {
        pressStart.SetActive(true);
        EventSystem.current.SetSelectedGameObject (pressStart);
        StopAllCoroutines();
    }

    IEnumerator StartTrailerDelayed(float delay)
	{
        yield return new WaitForSeconds(delay);

        // Starts only if the title prompt is still up and no trailer is running; otherwise the
        // timer simply expires.
        if(pressStart.activeSelf && !isPlayingTrailer)
            StartCoroutine(StartTrailer());
    }

    IEnumerator StartTrailer()
    {
        isPlayingTrailer = true;

        pressStart.SetActive(false);

        // Fades to black, then clears the fade image to transparent so the video shows through.
        yield return StartCoroutine(FadeToColor(Color.black, 1f));

        fade.color = new Color(0f, 0f, 0f, 0f);

        AudioManager.Instance.Stop(AudioChannelID.Music);

        videoContainer.gameObject.SetActive(true);

        movieTexture.Play();
        movieAudioSource.Play();

        // Waits the clip's full length; an interrupt ends this coroutine via StopAllCoroutines and
        // hands over to StopTrailer.
        yield return new WaitForSeconds(movieTexture.duration);

        movieAudioSource.Stop();
        movieTexture.Stop();

        videoContainer.gameObject.SetActive(false);
        
        AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);

		// Starts from opaque black so the return to the title fades in from the video.
		fade.color = Color.black;

		yield return StartCoroutine(FadeToColor(new Color(0f, 0f, 0f, 0f), 1f));
		
        pressStart.SetActive(true);

        isPlayingTrailer = false;

        // Re-arms the idle timer, so the trailer repeats after every trailerAutoStartDelay seconds
        // of inactivity.
        StartCoroutine(StartTrailerDelayed(trailerAutoStartDelay));
	}

    IEnumerator StopTrailer()
    {
        // A call without a running trailer has no effect.
        if (isPlayingTrailer)
        {
            yield return StartCoroutine(FadeToColor(Color.black, 1f));

            movieAudioSource.Stop();
            movieTexture.Stop();
            
            AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);

            videoContainer.gameObject.SetActive(false);
                
            yield return StartCoroutine(FadeToColor(new Color(0f, 0f, 0f, 0f), 1f));

            pressStart.SetActive(true);

            isPlayingTrailer = false;
            StartCoroutine(StartTrailerDelayed(trailerAutoStartDelay));
        }
    }

	/// <summary>
	/// Blends linearly from the fade image's current colour over duration seconds. For example,
	/// with duration 1 and 0.25 s elapsed, the colour is 25% of the way to the target. The final
	/// assignment lands exactly on the target even if the last frame overshoots.
	/// </summary>
	IEnumerator FadeToColor(Color color, float duration)
	{
		var time = 0f;
		var initial_color = fade.color;

		while (time < duration)
		{
			fade.color = Color.Lerp(initial_color, color, (time / duration));

			yield return null;

			time += Time.deltaTime;
		}

		fade.color = color;
	}

    /// <summary>
    /// Hides every title-screen element before handing control to Intro3DAnimation.
    /// </summary>
    void StartIntro()
    {
        pressStart.SetActive (false);

        gameTitle.SetActive(false);
        gameModes.SetActive(false);
        joinScreen.SetActive(false);

        intro.StartIntro();
    }
	#endregion
}
