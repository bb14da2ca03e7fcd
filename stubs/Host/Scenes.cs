// Stands in for the engine's scene files: for each scene name the game loads, the root objects that
// scene holds, with the child objects and inspector fields the game's classes read, pointed at the
// assets under src/Resources. Run as StandIn.SceneBuilder (Awake follows once a scene is built).
using InControl;
using UI.Dialog;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each named scene in code: Build switches on the scene name, creates the scene's root
/// objects, adds their components and fills their fields with child objects and with assets loaded
/// through Resources, and logs an error for an unknown name. Small helpers compose every child, and
/// Make gives each one a RectTransform and parents it with its local placement kept. The main menu,
/// the HUDs and the scene managers are created inactive and are activated only after all their
/// fields are set, while pages stay inactive. AdventureLevels and BattleLevels return new LevelInfo
/// arrays on every call.
/// </summary>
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
			case "Game":
				EventSystem();
				Object.Instantiate(Resources.Load<GameObject>("Prefab/FeedbackManager"));
				Game();
				break;
			case "Battle":
				EventSystem();
				Object.Instantiate(Resources.Load<GameObject>("Prefab/FeedbackManager"));
				Battle();
				break;
			case "RuntimeEditor":
				RuntimeEditor();
				break;
			case "Editor":
				// The editor's canvas (RuntimeEditor) is kept from the scene that opened the editor.
				Add<Grid>("Grid", null);
				GameObject editor_camera = Make("EditorCamera", null, false);
				editor_camera.tag = "MainCamera";
				editor_camera.transform.rotation = Quaternion.Euler(90, 0, 0);
				editor_camera.AddComponent<Camera>();
				editor_camera.AddComponent<EditorCamera>();
				editor_camera.SetActive(true);
				break;
			case "UpgradeScreen":
				EventSystem();
				// Nothing in the game leads here, so the input manager starts with this scene.
				Add<InControlStarter>("InControlStarter", null);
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
		level_information.adventureLevelTable = AdventureLevels();
		level_information.battleLevelTable = BattleLevels();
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
		ConfirmDialog confirm_dialog = Confirm(root.transform);

		MainMenuPage main_page = Page<MainMenuPage>("MainMenuPage", pages, confirm_dialog);
		main_page.btnAdventure = Button("ADVENTURE", main_page.transform);
		main_page.btnBattle = Button("BATTLE", main_page.transform);
		main_page.btnSettings = Button("SETTINGS", main_page.transform);
		main_page.btnQuit = Button("QUIT", main_page.transform);
		dialog.initialPage = game_menu.mainMenuPage = game_menu.multiplayerInitialPage = main_page;
		main_page.controlsPage = Page<ControlsPage>("ControlsPage", pages, null);

		main_page.settingsPage = Settings(pages, confirm_dialog);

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
			player.id = (Player.ID)(i + 1);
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

	private static ConfirmDialog Confirm(Transform parent)
	{
		ConfirmDialog confirm_dialog = Add<ConfirmDialog>("ConfirmDialog", parent);
		ConfirmPage confirm_page = Page<ConfirmPage>("ConfirmPage", confirm_dialog.transform, null);
		confirm_page.message = Add<Text>("Message", confirm_page.transform);
		confirm_page.btnSubmit = Button("SUBMIT", confirm_page.transform);
		confirm_page.btnCancel = Button("CANCEL", confirm_page.transform);
		confirm_page.firstSelected = confirm_page.btnCancel.gameObject;
		confirm_dialog.initialPage = confirm_page;
		return confirm_dialog;
	}

	/// <summary>The settings page and the controls page it opens.</summary>
	private static SettingsPage Settings(Transform pages, ConfirmDialog confirm_dialog)
	{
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

		ConfigureControlsPage controls_page = Page<ConfigureControlsPage>("ConfigureControlsPage", pages, null);
		controls_page.movementField = KeyField("MOVEMENT", controls_page.transform, "UP", "LEFT", "DOWN", "RIGHT");
		controls_page.bombField = KeyField("BOMB", controls_page.transform, "BOMB");
		controls_page.specialField = KeyField("SPECIAL", controls_page.transform, "SPECIAL");
		controls_page.abilityField = KeyField("ABILITY", controls_page.transform, "ABILITY");
		controls_page.timerField = KeyField("TIMER", controls_page.transform, "INCREASE", "DECREASE");
		controls_page.backButton = Button("BACK", controls_page.transform);
		controls_page.firstSelected = controls_page.movementField.gameObject;
		settings_page.configureControlsPage = controls_page;

		return settings_page;
	}

	private static void Game()
	{
		CameraRig();
		new GameObject("WorldLight").AddComponent<Light>();
		AdventureUI ui = Hud<AdventureUI>("AdventureUI");
		PlayerDataUI player_ui = Add<PlayerDataUI>("PlayerData", ui.playerUIContainer.transform);
		player_ui.healthBar = Bar("Health", player_ui.transform);
		player_ui.bombBar = Bar("Bombs", player_ui.transform);
		player_ui.bombSlot = Field("Bomb", player_ui.transform);
		player_ui.specialSlot = Field("Special", player_ui.transform);
		player_ui.goldField = Field("Gold", player_ui.transform);
		player_ui.keyField = Field("Keys", player_ui.transform);
		FuseField fuse = Add<FuseField>("Fuse", player_ui.transform);
		fuse.gameObject.AddComponent<Image>();
		fuse.timerDialMinute = Add<Image>("Minute", fuse.transform);
		fuse.timerDialHour = Add<Image>("Hour", fuse.transform);
		fuse.timerDialTable = new Sprite[8];
		for (int i = 0; i < fuse.timerDialTable.Length; i++)
		{
			fuse.timerDialTable[i] = Resources.Load<Sprite>("UI/Ingame/timer_dial_" + i);
		}
		player_ui.fuseSlot = fuse;
		player_ui.abilityStack = Add<HorizontalLayoutGroup>("Abilities", player_ui.transform).GetComponent<RectTransform>();
		player_ui.passiveStack = Add<HorizontalLayoutGroup>("Passives", player_ui.transform).GetComponent<RectTransform>();
		player_ui.abilityButton = Make("AbilityButton", player_ui.transform);
		player_ui.specialManaBar = Add<ProgressBar>("Mana", player_ui.transform);
		player_ui.specialManaBar.fill = Make("Fill", player_ui.specialManaBar.transform).GetComponent<RectTransform>();
		ui.playerDataUI = player_ui;
		Minimap minimap = Add<Minimap>("Minimap", Make("MinimapContainer", ui.transform).transform);
		minimap.roomMap = Add<Image>("RoomMap", minimap.transform);
		minimap.levelMap = Add<Image>("LevelMap", minimap.transform);
		minimap.roomContainer = Make("Rooms", minimap.levelMap.transform).transform;
		minimap.connectionContainer = Make("Connections", minimap.levelMap.transform).transform;
		minimap.iconContainer = Make("Icons", minimap.levelMap.transform).transform;
		minimap.roomSprites = new[] { Resources.Load<Sprite>("UI/Minimap/room") };
		minimap.connectionHorizontalSprites = new[] { Resources.Load<Sprite>("UI/Minimap/connection_horizontal") };
		minimap.connectionVerticalSprites = new[] { Resources.Load<Sprite>("UI/Minimap/connection_vertical") };
		ui.minimap = minimap;
		LockedDoor locked_door = Add<LockedDoor>("LockedDoor", ui.transform);
		locked_door.hasKey = Make("HasKey", locked_door.transform);
		locked_door.hasNoKey = Make("HasNoKey", locked_door.transform);
		locked_door.bossDoor = Make("BossDoor", locked_door.transform);
		locked_door.button = Add<UIButton>("Button", locked_door.hasKey.transform);
		locked_door.buttonBos = Add<UIButton>("Button", locked_door.bossDoor.transform);
		ui.lockedDoor = locked_door;
		BuyItem buy_item = Add<BuyItem>("BuyItem", ui.transform);
		buy_item.gameObject.SetActive(false);
		buy_item.itemName = Add<Text>("Name", buy_item.transform);
		buy_item.itemDescription = Add<Text>("Description", buy_item.transform);
		buy_item.itemPrice = Add<Text>("Price", buy_item.transform);
		buy_item.buyText = Add<Text>("Buy", buy_item.transform);
		buy_item.button = Add<UIButton>("Button", buy_item.transform);
		ui.shopUI = buy_item;
		SimpleAnimatorController boss_intro = Part<SimpleAnimatorController>("Prefab/BossIntro", ui.transform);
		Object.Instantiate(Resources.Load<GameObject>("Prefab/Cheats"));

		AdventureSceneManager manager = Make("SceneManager", null, false).AddComponent<AdventureSceneManager>();
		manager.defaultLevelInfo = AdventureLevels()[0];
		manager.introTileset = manager.defaultLevelInfo.tileset;
		manager.loadFromResources = true;
		manager.playerPrefab = Resources.Load<GameObject>("Prefab/Player");
		manager.introPrefab = Resources.Load<GameObject>("Prefab/Intro");
		manager.introAnimationController = boss_intro;
		manager.bossDialogue = Resources.Load<GameObject>("Prefab/BossDialogue").GetComponent<BossDialogue>();
		manager.bossDialogueTable = new[] { Resources.Load<TextAsset>("Dialogue/EVILGOAT"), Resources.Load<TextAsset>("Dialogue/RANCHER"), Resources.Load<TextAsset>("Dialogue/GOLDDIGGER") };
		LevelAudioManager level_audio = manager.GetComponent<LevelAudioManager>();
		level_audio.minRandomSoundsTime = 5f;
		level_audio.maxRandomSoundsTime = 15f;
		manager.gameObject.SetActive(true);
	}

	private static void Battle()
	{
		CameraRig();
		UIBattle ui = Hud<UIBattle>("BattleUI");
		ui.gameObject.AddComponent<DeathMatchUIManager>().overlay = ui.overlay;
		UIBattlePlayerData player_ui = Add<UIBattlePlayerData>("PlayerData", ui.transform);
		player_ui.gameObject.SetActive(false);
		player_ui.idText = Add<Text>("Id", player_ui.transform);
		player_ui.detail = Add<Image>("Detail", player_ui.transform);
		player_ui.specialField = Field("Special", player_ui.transform);
		player_ui.healthBar = Bar("Health", player_ui.transform);
		player_ui.playerScore = Part<UIBattleHUDPlayerScore>("Battle/HUDScore", player_ui.transform);
		ui.playerUIPrefab = player_ui;
		UIBattleLastManStanding last_man_standing = Add<UIBattleLastManStanding>("LastManStanding", ui.transform);
		last_man_standing.background = Add<Image>("Background", last_man_standing.transform);
		last_man_standing.lineText = Add<Text>("Line", last_man_standing.transform);
		last_man_standing.punksText = Add<Text>("Punks", last_man_standing.transform);
		last_man_standing.winnerText = Add<Text>("Winner", last_man_standing.transform);
		last_man_standing.starLeft = Part<UIBattleStar>("Battle/Star", last_man_standing.transform);
		last_man_standing.starRight = Part<UIBattleStar>("Battle/Star", last_man_standing.transform);
		last_man_standing.btnContinue = Button("CONTINUE", last_man_standing.transform);
		last_man_standing.btnContinue.gameObject.SetActive(false);
		ui.lastManStanding = last_man_standing;
		ui.battleDialog = Add<Dialog>("BattleDialog", ui.transform);
		ui.battleDialog.gameObject.SetActive(false);
		ui.battleDialog.setInitialPage = false;
		UIBattleScore score = Page<UIBattleScore>("Score", ui.battleDialog.transform, null);
		UIBattlePlayerScore player_score = Add<UIBattlePlayerScore>("PlayerScore", score.transform);
		player_score.gameObject.SetActive(false);
		player_score.playerText = Add<Text>("Player", player_score.transform);
		player_score.starPrefab = Part<UIBattleStar>("Battle/Star", player_score.transform);
		player_score.starContainerPrefab = Add<HorizontalLayoutGroup>("Stars", player_score.transform).transform;
		score.playerScorePrefab = player_score;
		score.playerScoreContainer = Make("Players", score.transform).transform;
		score.buttonContinue = Button("CONTINUE", score.transform);
		score.buttonContinue.gameObject.SetActive(false);
		ui.battleScore = score;
		UIBattleWinner winner = Add<UIBattleWinner>("Winner", ui.transform);
		winner.playerText = Add<Text>("Player", winner.transform);
		winner.playerImage = Add<Image>("Image", winner.transform);
		ui.battleWinner = winner;

		BattleSceneManager manager = Make("SceneManager", null, false).AddComponent<BattleSceneManager>();
		manager.defaultBattleSettings = new BattleSettings { gameType = BattleMode.MostWanted, levelInfo = BattleLevels()[0], count = 3, health = 1 };
		manager.defaultLevelInfo = manager.defaultBattleSettings.levelInfo;
		manager.loadFromResources = true;
		manager.playerPrefab = Resources.Load<GameObject>("Prefab/Player");
		manager.gameObject.SetActive(true);
	}

	/// <summary>
	/// The editor build's first scene: the canvas with the world selector, the set piece view, the file
	/// dialog RuntimeEditor copies and RuntimeEditor with its menu bar, and the event system. RuntimeEditor
	/// keeps the canvas and the event system and loads "Editor".
	/// </summary>
	private static void RuntimeEditor()
	{
		UIComponentFactory factory = UIComponentFactory.Instance;
		Transform canvas = Add<Canvas>("Canvas", null).transform;
		new GameObject("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<StandaloneInputModule>();
		WorldSelector selector = Add<WorldSelector>("Selector", canvas);
		selector.bottomLeftCoordinate = factory.InstantiateText("", canvas);
		selector.topRightCoordinate = factory.InstantiateText("", canvas);

		SetPieceEditor view = Make("SetPieceEditor", canvas, false).AddComponent<SetPieceEditor>();
		System.Func<InputField> input = () => Built<InputField>(UIComponentType.BuiltinInputField, canvas);
		System.Func<Toggle> toggle = () => Built<Toggle>(UIComponentType.BuiltinToggle, canvas);
		System.Func<string, Button> button = text => factory.InstantiateButton(text, canvas);
		System.Func<GameObject> panel = () => factory.InstantiatePanel(canvas).gameObject;
		view.inputWidth = input(); view.inputHeight = input(); view.inputPadding = input();
		view.panelTile1 = panel(); view.panelTile2 = panel(); view.panelTile3 = panel(); view.panelTile4 = panel(); view.floorPanel = panel();
		view.preGenerateIndestructibles = toggle(); view.preGenerateDestructibles = toggle(); view.itLocks = toggle(); view.itIsBossRoom = toggle();
		view.generateDestructibles = toggle(); view.itIsSecret = toggle(); view.itIsIntro = toggle();
		view.buttonGenerate = button("Generate"); view.buttonRemoveSpawnable = button("Remove"); view.buttonAddBuilding = button("Add Building");
		view.buttonClearDetail = button("Clear Detail"); view.buttonFloorPanel = button("Edit Floor"); view.buttonSearch = button("Search"); view.buttonReset = button("Reset");
		view.buttonFill1 = button("Fill 1"); view.buttonFill2 = button("Fill 2"); view.buttonFill3 = button("Fill 3"); view.buttonFill4 = button("Fill 4");
		view.buttonTile1 = button("Tile 1"); view.buttonTile2 = button("Tile 2"); view.buttonTile3 = button("Tile 3"); view.buttonTile4 = button("Tile 4");
		view.comboBoxTileType = factory.InstantiateComboBox(canvas); view.comboBoxSpawnableType = factory.InstantiateComboBox(canvas);
		view.destructibleSpawnChanceRange = Built<UIRange>(UIComponentType.Range, canvas);

		FileDialog dialog = factory.InstantiatePanel(canvas).gameObject.AddComponent<FileDialog>();
		dialog.title = factory.InstantiateText("", dialog.transform);
		dialog.btnDirectoryUp = factory.InstantiateButton("Up", dialog.transform);
		dialog.btnDirectoryNew = factory.InstantiateButton("New", dialog.transform);
		dialog.btnOk = factory.InstantiateButton("Ok", dialog.transform);
		dialog.btnCancel = factory.InstantiateButton("Cancel", dialog.transform);
		dialog.fieldCurrentDirectory = Built<InputField>(UIComponentType.BuiltinInputField, dialog.transform);
		dialog.fieldFileName = Built<InputField>(UIComponentType.BuiltinInputField, dialog.transform);
		dialog.fieldFileName.name = "FileName";
		dialog.directoryView = factory.InstantiatePanel(dialog.transform).gameObject.AddComponent<GridLayoutGroup>();

		RuntimeEditor editor = factory.InstantiatePanel(canvas).gameObject.AddComponent<RuntimeEditor>();
		editor.viewPort = factory.InstantiatePanel(canvas);
		// The scene view covers the screen: the editor camera renders into it.
		editor.SceneView = factory.InstantiatePanel(canvas);
		editor.SceneView.anchorMax = editor.SceneView.pivot = Vector2.zero;
		editor.SceneView.sizeDelta = new Vector2(Screen.width, Screen.height);
		editor.viewTable = new EditorView[] { view };
		editor.tilesetTable = new[] { RuntimeEditorManager.Instance.Tileset };
		editor.fileDialog = dialog;
	}

	/// <summary>A control of the editor's UI factory under a parent.</summary>
	private static T Built<T>(UIComponentType type, Transform parent) where T : Component
	{
		GameObject control = UIComponentFactory.Instance.Instantiate(type);
		control.transform.SetParent(parent, false);
		return control.GetComponent<T>();
	}

	/// <summary>A part instantiated from its prefab under a parent.</summary>
	private static T Part<T>(string prefab, Transform parent) where T : Component
	{
		GameObject part = Object.Instantiate(Resources.Load<GameObject>(prefab));
		part.transform.SetParent(parent, false);
		return part.GetComponent<T>();
	}

	/// <summary>The gameplay camera rig: tracking on the root, the camera and its shake below.</summary>
	private static void CameraRig()
	{
		GameObject rig = new GameObject("CameraRig");
		rig.AddComponent<CameraTracking>();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.SetParent(rig.transform, false);
		camera.AddComponent<Camera>().fieldOfView = 30f;
		CameraShake shake = camera.AddComponent<CameraShake>();
		shake.shakeClamp = 0.5f;
		shake.defaultIntensity = 0.3f;
		shake.defaultDissipationTime = 0.5f;
	}

	/// <summary>The in-game HUD root with the parts every IngameUI reads: player panel, pause dialog, overlay, countdown, continue prompt.</summary>
	private static T Hud<T>(string name) where T : IngameUI
	{
		GameObject root = Make(name, null, false);
		T ui = root.AddComponent<T>();
		ui.playerUIContainer = Make("Players", root.transform);
		ui.pauseDialog = Add<Dialog>("PauseDialog", root.transform);
		PausePage pause_page = Page<PausePage>("PausePage", ui.pauseDialog.transform, Confirm(root.transform));
		pause_page.btnResume = Button("RESUME", pause_page.transform);
		pause_page.btnRestart = Button("RESTART", pause_page.transform);
		pause_page.btnSettings = Button("SETTINGS", pause_page.transform);
		pause_page.btnMainMenu = Button("MAIN MENU", pause_page.transform);
		pause_page.btnQuit = Button("QUIT", pause_page.transform);
		SettingsPage settings_page = Settings(ui.pauseDialog.transform, pause_page.confirmDialog);
		// Keys are rebound from the main menu only: P1's actions in play were built with the old ones.
		settings_page.configureControls.gameObject.SetActive(false);
		pause_page.settingsPage = settings_page;
		ui.pauseDialog.initialPage = pause_page;
		ui.overlay = Add<Image>("Overlay", root.transform);
		ui.countdown = Add<Text>("Countdown", root.transform).gameObject.AddComponent<Countdown>();
		ui.pressToContinue = Add<UIContinue>("PressToContinue", root.transform);
		root.SetActive(true);
		return ui;
	}

	private static Field Field(string name, Transform parent)
	{
		Field field = Add<Field>(name, parent);
		field.iconContainer = Add<Image>("Icon", field.transform);
		field.textField = Add<Text>("Text", field.transform);
		return field;
	}

	private static HealthBar Bar(string name, Transform parent)
	{
		HealthBar bar = Add<HorizontalLayoutGroup>(name, parent).gameObject.AddComponent<HealthBar>();
		HealthBarSlot slot = Add<HealthBarSlot>("Slot", bar.transform);
		slot.gameObject.SetActive(false);
		slot.filled_icon = Add<Image>("Filled", slot.transform).gameObject;
		bar.slotPrefab = slot;
		return bar;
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

	/// <summary>The adventure's chapters.</summary>
	public static LevelInfo[] AdventureLevels()
	{
		return new[] { Level(LevelInfo.LevelType.Procedural, "Levels/Ranch", "Tileset/RanchTileset", "THE RANCH", 1), Level(LevelInfo.LevelType.HandMade, "Levels/Outpost.json", "Tileset/RanchTileset", "THE OUTPOST", 2) };
	}

	/// <summary>The battle arenas.</summary>
	public static LevelInfo[] BattleLevels()
	{
		return new[] { Level(LevelInfo.LevelType.Room, "Levels/Battle/arena.json", "Battle/BattleTileset", "ARENA", 1) };
	}

	private static LevelInfo Level(LevelInfo.LevelType type, string path, string tileset, string title, int chapter)
	{
		return new LevelInfo
		{
			type = type,
			path = path,
			tileset = Resources.Load<Tileset>(tileset),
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
