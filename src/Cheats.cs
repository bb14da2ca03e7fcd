/*
 * Provides an in-game debug panel driven by typed cheat codes, numbered shortcut keys and
 * on-screen buttons. Start builds three tables: a dictionary from typed strings to actions, an
 * 8-by-10 grid of shortcuts whose row is a page and whose column is a digit key, and a list of
 * generated buttons. Update reads shortcut and F12 keys only while the panel is unlocked, which is
 * the default in the editor. It still feeds typed text to the cheat-code matcher so a code can
 * unlock the panel in a build, unless a coordinate field has focus. Static fields keep the panel's
 * visibility and page across scene reloads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using InControl;

public class Cheats : MonoBehaviour 
{
	// Paths
	private const string ACTIVE_BOMB_PATH = "Items/Active/Bomb/";
	private const string ACTIVE_SPECIAL_PATH = "Items/Active/Special/";
	private const string ACTIVE_ABILITY_PATH = "Items/Active/Ability/";
	private const string PASSIVE_PATH = "Items/Passive/";

	// Public stuff for testing in scene
	public Text cheatSheet;
	public Text tileTypeField;
	public Text levelField;
	public Text seedField;
	public Text roomField;
	public Transform buttonContainer;

	public Button btnGetTileType;
	public Button btnPlayerTileType;

	public InputField xField;
	public InputField yField;

	public bool showUI;

	// Cheats stuff
	private StringBuilder cheatCode;
	/// <summary>
	/// Gates the shortcut keys, F12 and Show; it starts true only in the editor and is flipped by
	/// the toggle cheat code.
	/// </summary>
	private bool isUnlocked;
	private PlayerData playerData;
	private Dictionary<string, UnityAction> cheatTable;
	/// <summary>
	/// Counts how many times the bomb clicker code was entered; the running routine also uses it as
	/// the gold paid per bomb press.
	/// </summary>
	private int bombClickerCount;

	// Shortcut stuff
	private class Shortcut
	{
		public string description;
		public UnityAction action;

		public Shortcut(string description, UnityAction action)
		{
			this.description = description;
			this.action = action;
		}
	}	

	/// <summary>
	/// Static so the selected shortcut page survives scene reloads; IncrementShortcutIndex keeps it
	/// between 0 and the row count minus one.
	/// </summary>
	private static int shortcutIndex;
	private Shortcut[,] shortcutTable;
	private List<Button> buttonTable;

	// CheatSheet (Command center) stuff
	private Canvas canvas;
	/// <summary>
	/// Static so a panel shown before a scene reload reappears when this component starts again.
	/// </summary>
	private static bool internalShowUI = false;
	private InControlInputModule inControlInputModule;

	// Initialization
	private static bool firstStart = true;
	void Start() 
	{
		this.canvas = this.GetComponent<Canvas>();
		this.cheatCode = new StringBuilder(25);
		// Outside the editor the panel stays locked until the toggle cheat code is typed.
		this.isUnlocked = Application.isEditor;

		// Just for testing
		if (LevelManager.Instance.CurrentLevel != null)
		{
			this.levelField.text = LevelManager.Instance.PlayerLevel.ToString();
			this.seedField.text = LevelManager.Instance.CurrentLevel.Seed.ToString();
		}
		if (LevelManager.Instance.CurrentRoom != null)
		{
			this.roomField.text = LevelManager.Instance.CurrentRoom.Path;
		}

		this.InitializeCheatCodes();
		this.InitializeShortcuts();
		this.InitializeButtons();
		this.btnGetTileType.onClick.AddListener(this.OnGetTileType);
		this.btnPlayerTileType.onClick.AddListener(this.OnGetPlayerTileType);

		// Only the first Start in the process copies the inspector flag and resets the page; later
		// starts, such as after a scene reload, keep the static values.
		if (firstStart)
		{
			firstStart = false;
			internalShowUI = this.showUI;
			shortcutIndex = 0;
		}

		// Show runs as a coroutine because it may need to wait several frames for the event
		// system's input module.
		if (this.isUnlocked && internalShowUI)
			StartCoroutine(this.Show());
		else
			this.Hide();
	}

	void Update() 
	{
		// The player's data is fetched on the first Update rather than in Start; the stat and
		// equipment shortcuts depend on it.
		if (this.playerData == null)
		{
			this.playerData = LevelManager.Instance.Player.Data;
		}

		// While a coordinate field has focus, digits or minus typed there must not fire shortcuts,
		// change pages or build cheat codes, so the whole frame is skipped.
		if (this.xField.isFocused || this.yField.isFocused)
		{
			return;
		}

		if (this.isUnlocked)
		{
			// The plus and minus keys step the shortcut page by one, wrapping at both ends.
			if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Plus))
				this.IncrementShortcutIndex(-1);
			else if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Minus))
				this.IncrementShortcutIndex(1);

			// Digit keys pick a column of the current page; the else-if chain fires at most one
			// shortcut per frame, and empty cells do nothing.
			if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
				this.ActivateShortcut(Cheats.shortcutIndex, 1);
			else if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
				this.ActivateShortcut(Cheats.shortcutIndex, 2);
			else if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
				this.ActivateShortcut(Cheats.shortcutIndex, 3);
			else if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
				this.ActivateShortcut(Cheats.shortcutIndex, 4);
			else if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
				this.ActivateShortcut(Cheats.shortcutIndex, 5);
			else if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
				this.ActivateShortcut(Cheats.shortcutIndex, 6);
			else if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
				this.ActivateShortcut(Cheats.shortcutIndex, 7);
			else if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Alpha8))
				this.ActivateShortcut(Cheats.shortcutIndex, 8);
			else if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
				this.ActivateShortcut(Cheats.shortcutIndex, 9);
			else if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0))
				this.ActivateShortcut(Cheats.shortcutIndex, 0);

			// SkipToEnd
			if (Input.GetKeyDown(KeyCode.F12))
			{
				// Takes the same path as the Next Level button: it moves on if there is another
				// level, otherwise it shows the demo end screen.
				if (LevelManager.Instance.NextLevel())
					SceneManager.LoadScene("IntermissionScreen");
				else
					Instantiate(Resources.Load<DemoEndScreen>("UI/Ingame/DemoEndScreen"), Vector3.zero, Quaternion.identity);
			}
		}
			
		// Runs even while locked, so the unlock code can be typed in a build.
		this.UpdateCheatCode();
	}

	void OnDestroy()
	{
		// Guarded because the list only exists once Start has built the buttons.
		if (this.buttonTable != null)
		{
			foreach (var button in this.buttonTable)
			{
				button.onClick.RemoveAllListeners();
			}
		}

		this.btnGetTileType.onClick.RemoveAllListeners();
	}

	private void InitializeCheatCodes()
	{
		// Add throws on a duplicate key, so each code must be unique; UpdateCheatCode matches
		// typed text against these keys exactly, case included.
		this.cheatTable = new Dictionary<string, UnityAction>();

		// Toggle Cheats
		this.cheatTable.Add("iddqd", this.ToggleCheats);

		// Toggle CheatsUI
		this.cheatTable.Add("onscreen", this.ToggleCheatsUI);

		// Unlock Room
		this.cheatTable.Add("opensesame", this.UnlockRoom);

		this.cheatTable.Add("imtooldforthisshit", this.KillAllEnemies);

		// Add gold
		this.cheatTable.Add("showmethemoney", () => { StartCoroutine(this.ShowMeTheMoney(1000)); });

		// Entering this code again raises the gold paid for each bomb press.
		this.cheatTable.Add("bombclicker", this.IncrementBombClicker);
	}

	private void InitializeShortcuts()
	{
		// Rows are pages chosen with plus and minus, and columns match the digit keys 0 to 9;
		// unset cells stay null and are skipped when drawn or activated.
		this.shortcutTable = new Shortcut[8, 10];

		// Stats
		this.shortcutTable[0, 1] = new Shortcut("Add Gold", () => { AdventureData.Instance.IncreaseValue(PropertyType.GOLD, 100); });
		this.shortcutTable[0, 2] = new Shortcut("Add Key", () => { AdventureData.Instance.IncreaseValue(PropertyType.KEYS, 1); });
		this.shortcutTable[0, 3] = new Shortcut("Bomb Up", () => { this.playerData.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1); });
		this.shortcutTable[0, 4] = new Shortcut("Flame Up", () => { this.playerData.IncreaseValue(PropertyType.BOMB_FLAME_COUNT, 1); });
		this.shortcutTable[0, 5] = new Shortcut("Health Up", () => { this.playerData.IncreaseValue(PropertyType.HEALTH_MAXIMUM, 1); });
		this.shortcutTable[0, 6] = new Shortcut("Health Restore", () => { this.playerData.IncreaseValue(PropertyType.HEALTH, 1); });
		this.shortcutTable[0, 7] = new Shortcut("Health Refill", () => { this.playerData.IncreaseValue(PropertyType.HEALTH, 999); });
		this.shortcutTable[0, 8] = new Shortcut("Mana Restore", () => { this.playerData.IncreaseValue(PropertyType.SPECIAL_MANA, 999); });

		// Bombs
		this.shortcutTable[1, 1] = new Shortcut("Bomb", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "Bombs", 0); });
		this.shortcutTable[1, 2] = new Shortcut("Nitro Bomb", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "BombNitro", 0); });
		this.shortcutTable[1, 3] = new Shortcut("Timer Bomb", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "BombTimer", 0); });
		this.shortcutTable[1, 4] = new Shortcut("Detonator Bomb", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "BombDetonator", 0); });

		// More Bombs
		this.shortcutTable[2, 1] = new Shortcut("Molotov", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "Molotov", 0); });
		this.shortcutTable[2, 2] = new Shortcut("Power Molotov", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "MolotovPower", 0); });
		this.shortcutTable[2, 3] = new Shortcut("Nitro Molotov", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "MolotovNitro", 0); });
		this.shortcutTable[2, 4] = new Shortcut("Power Nitro Molotov", () => { this.AddEquipment(Cheats.ACTIVE_BOMB_PATH, "MolotovPowerNitro", 0); });

		// Special
		this.shortcutTable[3, 1] = new Shortcut("Colt", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Colt", 6); });
		// The last argument goes to EquipItem as an amount: 6 on this page and the barrels page, 1
		// for potions and 0 elsewhere.
		this.shortcutTable[3, 2] = new Shortcut("Camouflage", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Camouflage", 6); });
		this.shortcutTable[3, 3] = new Shortcut("Shotgun", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Shotgun", 6); });
		this.shortcutTable[3, 4] = new Shortcut("Trap", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Traps", 6); });
		this.shortcutTable[3, 5] = new Shortcut("Nuclear Bomb", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "NuclearBomb", 6); });
		this.shortcutTable[3, 6] = new Shortcut("Molotov", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "SpecialMolotov", 6); });
		this.shortcutTable[3, 7] = new Shortcut("Seeker Bomb", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "SpecialSeekerBomb", 6); });
		this.shortcutTable[3, 8] = new Shortcut("Nitro Seeker Bomb", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "SpecialNitroSeekerBomb", 6); });
		this.shortcutTable[3, 9] = new Shortcut("Power Nitro Bomb", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "PowerNitroBomb", 6); });

		// Barrels
		this.shortcutTable[4, 1] = new Shortcut("Explosive Barrel", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "BarrelExplosive", 6); });
		this.shortcutTable[4, 2] = new Shortcut("Power Barrel", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "BarrelPower", 6); });
		this.shortcutTable[4, 3] = new Shortcut("Nitro Barrel", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "BarrelNitro", 6); });
		this.shortcutTable[4, 4] = new Shortcut("Power Nitro Barrel", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "BarrelPowerNitro", 6); });
		// Column 0 is used only on this page and is reached with the 0 key.
		this.shortcutTable[4, 0] = new Shortcut("Non Explosive Barrel", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Barrel", 6); });

		// Ability
		this.shortcutTable[5, 1] = new Shortcut("Jump", () => { this.AddEquipment(Cheats.ACTIVE_ABILITY_PATH, "Jump", 0); });
		this.shortcutTable[5, 2] = new Shortcut("Roll", () => { this.AddEquipment(Cheats.ACTIVE_ABILITY_PATH, "Roll", 0); });

		// Passive
		this.shortcutTable[6, 1] = new Shortcut("Map", () => { this.AddEquipment(Cheats.PASSIVE_PATH, "Map", 0); });
		this.shortcutTable[6, 2] = new Shortcut("Shaman's Call", () => { this.AddEquipment(Cheats.PASSIVE_PATH, "ShamanCall", 0); });
		this.shortcutTable[6, 3] = new Shortcut("Knife", () => { this.AddEquipment(Cheats.PASSIVE_PATH, "Knife", 0); });
		this.shortcutTable[6, 4] = new Shortcut("Medium speed boost", () => { this.AddEquipment(Cheats.PASSIVE_PATH, "SpeedBoost", 0); });
		this.shortcutTable[6, 5] = new Shortcut("Spirit Regen", () => { this.AddEquipment(Cheats.PASSIVE_PATH, "PerfumeRegen", 0); });

		// Potions
		this.shortcutTable[7, 1] = new Shortcut("Medkit", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Medkit", 1); });
		this.shortcutTable[7, 2] = new Shortcut("Watermelon", () => { this.AddEquipment(Cheats.ACTIVE_SPECIAL_PATH, "Watermelon", 1); });

		// Update CheatSheet
		this.IncrementShortcutIndex(0);
	}

	private void InitializeButtons()
	{
		// Buttons appear in the container in the order they are added here.
		this.buttonTable = new List<Button>();
		buttonTable.Add(this.InitializeButton("Hide", this.Hide));
		buttonTable.Add(this.InitializeButton("Jump to Boss", this.OnJumpToBoss));
		buttonTable.Add(this.InitializeButton("Next Level", this.OnNextLevel));
		buttonTable.Add(this.InitializeButton("Clear Room", this.OnClearRoom));
		buttonTable.Add(this.InitializeButton("Clear Distructibles", this.OnClearDestructibles));
		buttonTable.Add(this.InitializeButton("Clear Enemies", this.KillAllEnemies));
		buttonTable.Add(this.InitializeButton("Open Room", this.UnlockRoom));
		buttonTable.Add(this.InitializeButton("Finish Game", this.FinishGame));
	}

	private Button InitializeButton(string txt, UnityAction on_click_listener)
	{
		Button button = UIComponentFactory.Instance.InstantiateButton(txt, null);
		button.onClick.AddListener(on_click_listener);

		// Navigation is a struct, so it is copied, edited and assigned back; with mode None,
		// controller navigation never moves focus onto these buttons.
		Navigation nav = button.navigation;
		nav.mode = Navigation.Mode.None;
		button.navigation = nav;
		LayoutElement element = button.gameObject.AddComponent<LayoutElement>();
		// Gives any layout group on the container the button's created width as its preferred
		// width.
		element.preferredWidth = (button.transform as RectTransform).sizeDelta.x;

		// Passing false keeps the button's local position, rotation and scale instead of
		// preserving its world placement.
		button.transform.SetParent(this.buttonContainer, false);
		return button;
	}

	private IEnumerator Show()
	{
		if (this.isUnlocked)
		{
			// Counts the frames spent waiting; the wait gives up after 60.
			int frames = 0;
			// The flag and canvas are set before the wait, so the panel counts as shown even while
			// the module is still being looked for.
			internalShowUI = true;
			this.canvas.enabled = true;
			Cursor.visible = true;

			// Need to wait a while for EventSystem.current to be instantiated
			while (this.inControlInputModule == null && frames < 60)
			{
				this.inControlInputModule = EventSystem.current.GetComponent<InControlInputModule>();
				if (this.inControlInputModule == null)
				{
					frames++;
					yield return null;
				}
			}

			// Really long, this is an edge case!
			if (this.inControlInputModule == null)
			{
				// If no input module appears within 60 frames the coroutine throws, which leaves
				// the canvas shown but mouse input not enabled.
				throw new System.NotSupportedException();
			}

			// Mouse input in the module stays on while the panel is open, and Hide turns it off.
			this.inControlInputModule.allowMouseInput = true;
		}
	}

	private void Hide()
	{
		internalShowUI = false;
		this.canvas.enabled = false;
		// The cursor is left visible in the editor.
		if (!Application.isEditor)
		{
			Cursor.visible = false;
		}

		// The module is null here if Show never found it.
		if (this.inControlInputModule != null)
		{
			this.inControlInputModule.allowMouseInput = false;
		}
	}

	private void OnJumpToBoss()
	{
		// Uses the first boss room in the table, exits into it and reloads the Game scene; if
		// there is no boss room, nothing happens.
		foreach (Room r in LevelManager.Instance.CurrentLevel.RoomTable)
		{
			if (r.ItIsBossRoom)
			{
				LevelManager.Instance.CurrentRoom.ExitRoom(r);
				SceneManager.LoadScene("Game");
				break;
			}
		}
	}

	private void OnNextLevel()
	{
		if (LevelManager.Instance.NextLevel())
			SceneManager.LoadScene("IntermissionScreen");
		else
			Instantiate(Resources.Load<DemoEndScreen>("UI/Ingame/DemoEndScreen"), Vector3.zero, Quaternion.identity);
	}

	private void OnClearRoom()
	{
		this.OnClearDestructibles();
		this.KillAllEnemies();
	}

	private void OnClearDestructibles()
	{
		TileGrid grid = LevelManager.Instance.CurrentRoom.MainGrid;
		foreach (TileSpawner t in grid.TileSpawnerTable)
		{
			// Spawners can be empty or can lack a spawned object; both cases are skipped.
			if (t == null || t.Instance == null)
				continue;
			
			if (t.TileType == TileType.DESTRUCTIBLE)
				t.Instance.GetComponent<TileGridBehaviour>().Dispose();
		}
	}

	private void IncrementShortcutIndex(int increment)
	{
		// Example with 8 pages: from 0 a step of -1 gives -1 and wraps to 7, and from 7 a step of
		// +1 gives 8 and wraps to 0. A step of 0 only redraws the sheet.
		Cheats.shortcutIndex += increment;
		if (Cheats.shortcutIndex < 0)
		{
			Cheats.shortcutIndex = this.shortcutTable.GetLength(0) - 1;
		}
		else if (Cheats.shortcutIndex == this.shortcutTable.GetLength(0))
		{
			Cheats.shortcutIndex = 0;
		}

		string txt = "CHEATS:\n";
		for (int j = 0; j < 10; j++)
		{
			Shortcut s = this.shortcutTable[Cheats.shortcutIndex, j];
			if (s != null)
			{
				txt += s.description + " (NUMPAD_" + j + ")\n";
			}
		}
		// Drops the newline after the last line; a page with no entries still shows just the
		// heading.
		cheatSheet.text = txt.Substring(0, txt.Length - 1);
	}

	private void ActivateShortcut(int i, int j)
	{
		// i is the current page and j is the digit pressed.
		Shortcut shortcut = this.shortcutTable[i, j];
		if (shortcut != null)
			shortcut.action();
	}

	private void LoadUpgradesScreen()
	{
		// Child objects are destroyed before the upgrade screen scene is loaded.
		foreach (Transform t in transform)
		{
			Destroy(t.gameObject);
		}
		SceneManager.LoadScene("UpgradeScreen");
	}

	private void UpdateCheatCode()
	{
		bool abort = true;

		// Each typed character is added to a buffer that is compared with every code. An exact
		// match runs that code and clears the buffer, and a buffer that still begins some code is
		// kept. When characters arrive one per frame, any other buffer is cleared along with the
		// new character. Example: typing iddqd grows the buffer until it matches, while a second i
		// after the first empties it, so the code must be typed again from its first letter.
		foreach (char c in Input.inputString)
		{
			this.cheatCode.Append(c);
			string s = this.cheatCode.ToString();

			Dictionary<string, UnityAction>.Enumerator itr = this.cheatTable.GetEnumerator();
			while (itr.MoveNext())
			{
				if (itr.Current.Key.Equals(s))
				{
					Debug.Log("Cheat code match: " + s);
					abort = true;
					itr.Current.Value();
					break;
				}
				if (itr.Current.Key.StartsWith(s))
				{
					abort = false;
				}
			}

			if (abort)
			{
				this.cheatCode.Remove(0, this.cheatCode.Length);
			}
		}
	}
	// Cheats
	private void ToggleCheats()
	{
		// Flips the unlock state and shows the cursor in both directions.
		this.isUnlocked = !this.isUnlocked;
		Cursor.visible = true;
	}

	private void ToggleCheatsUI()
	{
		// Show does nothing while locked, so this can only open the panel once cheats are
		// unlocked.
		if (Cheats.internalShowUI)
			this.Hide();
		else
			StartCoroutine(this.Show());
	}

	private void UnlockRoom()
	{
		LevelManager.Instance.CurrentRoom.Unlock();
	}

	private void KillAllEnemies()
	{
		// Only active Enemy objects are found, and Die is called on each one.
		Enemy[] enemyArr = FindObjectsOfType<Enemy>();
		foreach (Enemy e in enemyArr)
		{
			e.Die();
		}
	}

	private IEnumerator ShowMeTheMoney(int cap)
	{
		// Adds one gold every quarter second until the cap is reached; from 990 gold, reaching
		// 1000 takes 10 steps, or 2.5 seconds. Gold already at or above the cap gets nothing.
		while ((int)AdventureData.Instance.Gold < cap)
		{
			AdventureData.Instance.IncreaseValue(PropertyType.GOLD, 1);
			yield return new WaitForSeconds(0.25f);
		}
	}

	private void IncrementBombClicker()
	{
		// The routine starts only on the first entry; later entries raise the payout that it reads
		// on each press.
		if (this.bombClickerCount == 0)
		{
			StartCoroutine(this.BombClickerRoutine());
		}
		this.bombClickerCount++;
		Debug.Log("Current BombClicker count: " + this.bombClickerCount);
	}

	private IEnumerator BombClickerRoutine()
	{
		// The player is read once, and the loop keeps checking every frame until the component's
		// coroutines stop.
		Player p = LevelManager.Instance.Player;
		while (true)
		{
			if (p.PlayerActions.UseBomb.WasPressed)
			{
				AdventureData.Instance.IncreaseValue(PropertyType.GOLD, this.bombClickerCount);
			}
			yield return null;
		}
	}

	// Shortcuts
	private void AddEquipment(string path, string name, int amount)
	{
		// Example: Items/Active/Bomb/ plus BombNitro loads Items/Active/Bomb/BombNitro from
		// Resources.
		this.playerData.EquipItem(Resources.Load<EquipableItem>(path + name), amount);
	}

	private void OnGetTileType()
	{
		// int.Parse throws if either field does not hold a whole number.
		this.tileTypeField.text = LevelManager.Instance.CurrentRoom.GetTileType(int.Parse(this.xField.text), int.Parse(this.yField.text), true).ToString();
	}

	private void OnGetPlayerTileType()
	{
		Player p = LevelManager.Instance.Player;
		// Fills the coordinate fields with the player's tile so that Get Tile Type can query the
		// same tile again.
		this.xField.text = p.Tile.x.ToString();
		this.yField.text = p.Tile.y.ToString();
		this.tileTypeField.text = p.GetTileType().ToString();
	}

	private void FinishGame()
	{
		// Raises the finished event with no payload.
		GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED, null);
	}
}
