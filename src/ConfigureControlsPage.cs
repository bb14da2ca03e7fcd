/*
 * Edits the saved keyboard bindings. On enable each InputHandler field is given its current keys
 * from PersistenceManager.Settings. Movement and timer keys are passed as arrays, while the bomb,
 * special and ability keys are each wrapped in a one-element array. Each field also gets a
 * listener that writes changed keys straight back into Settings. On disable the listeners are
 * removed and SaveSettings is called, so the settings are saved only when the page closes.
 */
using InControl;

public class ConfigureControlsPage : DialogPage 
{
	public InputHandler movementField;
	public InputHandler bombField;
	public InputHandler specialField;
	public InputHandler abilityField;
	public InputHandler timerField;

	protected override void OnEnable()
	{
		base.OnEnable();
		movementField.Initialize(Utility.Persistence.PersistenceManager.Settings.MovementKeys);
		movementField.OnValueChanged.AddListener(OnMovementKeysChanged);

		bombField.Initialize(new Key []{Utility.Persistence.PersistenceManager.Settings.BombKey});
		bombField.OnValueChanged.AddListener(OnBombKeyChanged);

		specialField.Initialize(new Key []{Utility.Persistence.PersistenceManager.Settings.SpecialKey});
		specialField.OnValueChanged.AddListener(OnSpecialKeyChanged);

		abilityField.Initialize(new Key []{Utility.Persistence.PersistenceManager.Settings.AbilityKey});
		abilityField.OnValueChanged.AddListener(OnAbilityKeyChanged);

		timerField.Initialize(Utility.Persistence.PersistenceManager.Settings.TimerKeys);
		timerField.OnValueChanged.AddListener(OnTimerKeysChanged);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		movementField.OnValueChanged.RemoveListener(OnMovementKeysChanged);
		bombField.OnValueChanged.RemoveListener(OnBombKeyChanged);
		specialField.OnValueChanged.RemoveListener(OnSpecialKeyChanged);
		abilityField.OnValueChanged.RemoveListener(OnAbilityKeyChanged);
		timerField.OnValueChanged.RemoveListener(OnTimerKeysChanged);
		// Runs after the listeners are removed, so no change can reach Settings after this save.
		Utility.Persistence.PersistenceManager.SaveSettings();
	}

	private void OnMovementKeysChanged(KeyInfo [] keys)
	{
		Utility.Persistence.PersistenceManager.Settings.MovementKeys = GetKeyTable(keys);
	}

	private void OnBombKeyChanged(KeyInfo [] keys)
	{
		// Single-key settings take only the first reported key and need the array to hold at least
		// one entry; the same holds for the special and ability handlers.
		Utility.Persistence.PersistenceManager.Settings.BombKey = keys[0].Key;
	}

	private void OnSpecialKeyChanged(KeyInfo [] keys)
	{
		Utility.Persistence.PersistenceManager.Settings.SpecialKey = keys[0].Key;
	}

	private void OnAbilityKeyChanged(KeyInfo [] keys)
	{
		Utility.Persistence.PersistenceManager.Settings.AbilityKey = keys[0].Key;
	}

	private void OnTimerKeysChanged(KeyInfo [] keys)
	{
		Utility.Persistence.PersistenceManager.Settings.TimerKeys = GetKeyTable(keys);
	}

	/// <summary>
	/// Copies the Key of each KeyInfo in the same order into a new array of the same length; for
	/// example, four entries in give four keys out.
	/// </summary>
	private Key []GetKeyTable(KeyInfo [] key_info_table)
	{
		Key [] key_table = new Key[key_info_table.Length];
		for (int i = 0; i < key_info_table.Length; i++)
		{
			key_table[i] = key_info_table[i].Key;
		}

		return key_table;
	}
}
