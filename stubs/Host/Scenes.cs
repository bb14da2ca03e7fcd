// Stands in for the engine's scene files: for each scene name the game loads, the root objects that
// scene holds, with the child objects and inspector fields the game's classes read, pointed at the
// assets under src/Resources. Run as StandIn.SceneBuilder (Awake follows once a scene is built).
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>The scene the engine starts with.</summary>
	public const string First = "LoadingScreen";

	public static void Build(string scene_name)
	{
		switch (scene_name)
		{
			case "LoadingScreen":
				LoadingScreen loading_screen = Add<LoadingScreen>("LoadingScreen", null);
				loading_screen.fadeObject = Add<Image>("Fade", loading_screen.transform);
				break;
			case "EarlyAccessUpdatesScreen":
				EventSystem();
				EarlyAccessUpdateScreen update_screen = Add<EarlyAccessUpdateScreen>("EarlyAccessUpdates", null);
				update_screen.scrollbar = Add<Scrollbar>("Scrollbar", update_screen.transform);
				update_screen.arrowUp = Add<Image>("ArrowUp", update_screen.transform);
				update_screen.arrowDown = Add<Image>("ArrowDown", update_screen.transform);
				break;
			case "MainMenu":
				EventSystem();
				MainMenu();
				break;
			case "Loadout":
				EventSystem();
				Loadout();
				break;
			case "IntermissionScreen":
				EventSystem();
				IntermissionScreen intermission = Add<IntermissionScreen>("IntermissionScreen", null);
				intermission.levelThumbnails = new GameObject[5];
				for (int i = 0; i < intermission.levelThumbnails.Length; i++)
				{
					intermission.levelThumbnails[i] = Add<Image>("Level" + (i + 1), intermission.transform).gameObject;
				}
				intermission.progressionBar = Make("ProgressionBar", intermission.transform);
				intermission.progressionBarDot = Make("Dot", intermission.transform, false);
				intermission.playerSprite = Make("Player", intermission.transform);
				intermission.chapterTitle = Add<Text>("ChapterTitle", intermission.transform);
				intermission.chapterNumber = Add<Text>("ChapterNumber", intermission.transform);
				intermission.chapterBackground = Add<Image>("ChapterBackground", intermission.transform);
				intermission.ContinueText = Make("Continue", intermission.transform);
				break;
			case "GameOverScreen":
				EventSystem();
				Add<GameOverScreen>("GameOverScreen", null);
				break;
			case "DemoEndScreen":
				EventSystem();
				Add<DemoEndScreen>("DemoEndScreen", null);
				break;
			case "UpgradeScreen":
				EventSystem();
				UpgradeScreenManager upgrade_screen = Add<UpgradeScreenManager>("UpgradeScreen", null);
				upgrade_screen.playerGold = Add<Text>("Gold", upgrade_screen.transform);
				upgrade_screen.playerProxyTable = new[] { Make("Player1", upgrade_screen.transform, false), Make("Player2", upgrade_screen.transform, false) };
				Button continue_button = Button("CONTINUE", upgrade_screen.transform);
				continue_button.onClick.AddListener(upgrade_screen.Continue);
				FirstSelected(continue_button);
				break;
			default:
				Debug.LogError("No scene named " + scene_name);
				break;
		}
	}

	private static void MainMenu()
	{
		GameObject root = Make("MainMenu", null, false);
		root.AddComponent<AudioSource>();
		LevelInformation level_information = root.AddComponent<LevelInformation>();
		level_information.loadFromResources = true;
		level_information.adventureLevelTable = new[] { Level(LevelInfo.LevelType.Procedural, "Levels/Ranch", "Ranch", "THE RANCH", 1) };
		level_information.battleLevelTable = new[] { Level(LevelInfo.LevelType.Room, "Levels/Battle/arena", "Ranch", "ARENA", 1) };
		GameMenu game_menu = root.AddComponent<GameMenu>();
		game_menu.tileset = Resources.Load<Tileset>("Tileset/RanchTileset");
		game_menu.introTileset = game_menu.tileset;
		game_menu.gameTitle = Make("GameTitle", root.transform);
		game_menu.pressStart = Add<Text>("PressStart", root.transform).gameObject;
		game_menu.gameModes = Make("GameModes", root.transform);
		game_menu.joinScreen = Make("JoinScreen", root.transform);
		game_menu.battleSettings = Make("BattleSettings", root.transform);
		game_menu.fade = Add<Image>("Fade", root.transform);

		GameObject intro = Make("Intro", root.transform);
		Intro3DAnimation intro_animation = intro.AddComponent<Intro3DAnimation>();
		Animated(intro, "Intro3D_idle", "Intro3D_daynightAnimation");
		intro_animation.uiAnimator = Animated(Make("IntroUI", intro.transform), "Transition");
		intro_animation.skipIntroUI = Make("SkipIntro", intro.transform, false);
		intro_animation.gibsonCharacter = Make("Gibson", intro.transform);
		Animated(intro_animation.gibsonCharacter, "GibsonStanding");
		intro_animation.fullScreenCuts = new GameObject[0];
		intro_animation.cloudColorAnimators = new GameObject[0];
		game_menu.introContainer = intro;

		// The dialog and its pages.
		Dialog dialog = Add<Dialog>("Dialog", root.transform);
		dialog.gameObject.SetActive(false);
		dialog.GetComponent<RectTransform>().sizeDelta = new Vector2(904f, 904f);
		Transform pages = dialog.transform;
		ConfirmDialog confirm_dialog = Add<ConfirmDialog>("ConfirmDialog", root.transform);
		ConfirmPage confirm_page = Page<ConfirmPage>("ConfirmPage", confirm_dialog.transform, null);
		confirm_page.message = Add<Text>("Message", confirm_page.transform);
		confirm_page.btnSubmit = Button("SUBMIT", confirm_page.transform);
		confirm_page.btnCancel = Button("CANCEL", confirm_page.transform);
		confirm_page.firstSelected = confirm_page.btnCancel.gameObject;
		confirm_dialog.initialPage = confirm_page;

		MainMenuPage main_page = Page<MainMenuPage>("MainMenuPage", pages, confirm_dialog);
		main_page.btnAdventure = Button("ADVENTURE", main_page.transform);
		main_page.btnBattle = Button("BATTLE", main_page.transform);
		main_page.btnSettings = Button("SETTINGS", main_page.transform);
		main_page.btnQuit = Button("QUIT", main_page.transform);
		dialog.initialPage = game_menu.mainMenuPage = game_menu.multiplayerInitialPage = main_page;
		main_page.controlsPage = Page<ControlsPage>("ControlsPage", pages, null);

		SettingsPage settings_page = Page<SettingsPage>("SettingsPage", pages, confirm_dialog);
		settings_page.resolution = Pager("RESOLUTION", settings_page.transform);
		settings_page.screenMode = Pager("SCREEN MODE", settings_page.transform);
		settings_page.brightness = Add<Scrollbar>("Brightness", settings_page.transform);
		settings_page.music = Add<Scrollbar>("Music", settings_page.transform);
		settings_page.ambience = Add<Scrollbar>("Ambience", settings_page.transform);
		settings_page.sfx = Add<Scrollbar>("SFX", settings_page.transform);
		settings_page.configureControls = Button("CONFIGURE CONTROLS", settings_page.transform);
		settings_page.clearProfile = Button("CLEAR PROFILE", settings_page.transform);
		settings_page.back = Button("BACK", settings_page.transform);
		settings_page.firstSelected = settings_page.resolution.gameObject;
		main_page.settingsPage = settings_page;

		ConfigureControlsPage controls_page = Page<ConfigureControlsPage>("ConfigureControlsPage", pages, null);
		controls_page.movementField = KeyField("MOVEMENT", controls_page.transform, "UP", "LEFT", "DOWN", "RIGHT");
		controls_page.bombField = KeyField("BOMB", controls_page.transform, "BOMB");
		controls_page.specialField = KeyField("SPECIAL", controls_page.transform, "SPECIAL");
		controls_page.abilityField = KeyField("ABILITY", controls_page.transform, "ABILITY");
		controls_page.timerField = KeyField("TIMER", controls_page.transform, "INCREASE", "DECREASE");
		controls_page.backButton = Button("BACK", controls_page.transform);
		controls_page.firstSelected = controls_page.movementField.gameObject;
		settings_page.configureControlsPage = controls_page;

		BattleSettingsPage battle_settings_page = Page<BattleSettingsPage>("BattleSettingsPage", pages, null);
		battle_settings_page.gameModePager = Pager("MODE", battle_settings_page.transform);
		battle_settings_page.countPager = Pager("FRAGS", battle_settings_page.transform);
		battle_settings_page.roomPager = Pager("ARENA", battle_settings_page.transform);
		battle_settings_page.healthPager = Pager("HEALTH", battle_settings_page.transform);
		battle_settings_page.btnContinue = Button("CONTINUE", battle_settings_page.transform);
		battle_settings_page.levelInfoTable = level_information.battleLevelTable;
		battle_settings_page.firstSelected = battle_settings_page.gameModePager.gameObject;

		BattleJoinPage join_page = Page<BattleJoinPage>("BattleJoinPage", pages, null);
		join_page.btnContinue = Make("Continue", join_page.transform);
		join_page.btnBack = Make("Back", join_page.transform);
		join_page.playerTable = new BattleJoinPlayer[4];
		for (int i = 0; i < join_page.playerTable.Length; i++)
		{
			BattleJoinPlayer player = Add<BattleJoinPlayer>("Player" + (i + 1), join_page.transform);
			player.gameObject.AddComponent<Image>();
			player.id = (Player.ID)i;
			player.playerColor = Color.white;
			player.portrait = Add<Image>("Portrait", player.transform);
			player.joinButton = Add<Image>("JoinButton", player.transform);
			player.joinText = Add<Text>("JoinText", player.transform);
			join_page.playerTable[i] = player;
		}
		join_page.battleSettingsPage = battle_settings_page;
		game_menu.battleJoinPage = main_page.battleSettingsPage = join_page;

		game_menu.menuDialog = dialog;
		root.SetActive(true);
	}

	private static void Loadout()
	{
		UILoadout loadout = Add<UILoadout>("Loadout", null);
		loadout.gameObject.SetActive(false);
		loadout.loadoutSlotTable = new UILoadoutSlot[3];
		for (int i = 0; i < loadout.loadoutSlotTable.Length; i++)
		{
			UILoadoutSlot slot = Add<UILoadoutSlot>("Slot" + (i + 1), loadout.transform);
			slot.gameObject.AddComponent<Image>();
			slot.icon = Add<Image>("Icon", slot.transform);
			slot.disabledColor = Color.gray;
			loadout.loadoutSlotTable[i] = slot;
		}
		UILoadoutInventorySlot inventory_slot = Add<UILoadoutInventorySlot>("InventorySlot", loadout.transform);
		inventory_slot.gameObject.SetActive(false);
		inventory_slot.slot = Add<Image>("Slot", inventory_slot.transform);
		inventory_slot.icon = Add<Image>("Icon", inventory_slot.transform);
		loadout.inventorySlotPrefab = inventory_slot;
		loadout.inventoryContainer = Make("Inventory", loadout.transform).transform;
		loadout.title = Add<Text>("Title", loadout.transform);
		loadout.description = Add<Text>("Description", loadout.transform);
		loadout.okText = Add<Text>("Ok", loadout.transform);
		loadout.cancelText = Add<Text>("Cancel", loadout.transform);
		loadout.btnContinue = Button("CONTINUE", loadout.transform);
		loadout.gameObject.SetActive(true);
	}

	// ---- helpers: a UI object, a button with text, a pager, a page, the event system

	private static GameObject Make(string name, Transform parent, bool active = true)
	{
		GameObject game_object = new GameObject(name);
		game_object.AddComponent<RectTransform>();
		game_object.transform.SetParent(parent, false);
		game_object.SetActive(active);
		return game_object;
	}

	private static T Add<T>(string name, Transform parent) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	private static Button Button(string text, Transform parent)
	{
		Button button = Add<Button>(text, parent);
		button.gameObject.AddComponent<Image>();
		Add<Text>("Text", button.transform).text = text;
		return button;
	}

	private static Pager Pager(string label, Transform parent)
	{
		Pager pager = Add<Pager>(label, parent);
		pager.buttonLeft = Add<PagerButton>("Left", pager.transform);
		pager.buttonRight = Add<PagerButton>("Right", pager.transform);
		pager.value = Add<Text>("Value", pager.transform);
		pager.label = Add<Text>("Label", pager.transform);
		pager.label.text = label;
		return pager;
	}

	private static InputHandler KeyField(string name, Transform parent, params string[] label_table)
	{
		InputHandler field = Add<InputHandler>(name, parent);
		field.inputLabels = label_table;
		field.inputField = Add<Text>("Keys", field.transform);
		return field;
	}

	/// <summary>An inactive page; its first button is selected when it shows.</summary>
	private static T Page<T>(string name, Transform dialog, ConfirmDialog confirm_dialog) where T : DialogPage
	{
		T page = Make(name, dialog, false).AddComponent<T>();
		page.confirmDialog = confirm_dialog;
		return page;
	}

	private static LevelInfo Level(LevelInfo.LevelType type, string path, string tileset, string title, int chapter)
	{
		return new LevelInfo
		{
			type = type,
			path = path,
			tileset = Resources.Load<Tileset>("Tileset/" + tileset + "Tileset"),
			chapterTitle = title,
			chapterNumber = chapter
		};
	}

	/// <summary>An Animator whose controller holds clips of these names, driven by a SimpleAnimatorController.</summary>
	private static SimpleAnimatorController Animated(GameObject game_object, params string[] clip_names)
	{
		AnimationClip[] clip_table = new AnimationClip[clip_names.Length];
		for (int i = 0; i < clip_names.Length; i++)
		{
			clip_table[i] = new AnimationClip { name = clip_names[i] };
		}
		game_object.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clip_table };
		return game_object.AddComponent<SimpleAnimatorController>();
	}

	private static void FirstSelected(Selectable selectable)
	{
		selectable.gameObject.AddComponent<Menu>().firstSelected = selectable;
	}

	/// <summary>The scene's EventSystem; InControlSingleton puts its own UI module on it.</summary>
	private static void EventSystem()
	{
		GameObject event_system = new GameObject("EventSystem");
		event_system.AddComponent<EventSystem>();
		event_system.AddComponent<InControlInputModule>();
	}
}
