/*
 * Drives the runtime editor scene through its own buttons and file menu. A room is generated, its
 * centre is painted with floor brush 2, and it is saved as JSON through the file dialog. The room
 * is then overwritten by a fill, opened again from the file, play-tested in the Game scene and
 * returned to. The helpers push input through StandIn and step it, so each click or key press
 * takes effect before the next assertion. A second test has SerializableObjectUI build one control
 * per serialized field of a type and read edited values back through CreateInstance, including the
 * panel of a nested generator.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UI.Dialog;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A10: paint a set piece in the runtime editor, save it as JSON, open it again; SerializableObjectUI.
public class EditorTests
{
	/// <summary>Edit Floor, brush 2, one mouse press over the room's centre tile.</summary>
	private static void PaintCentre(SetPieceEditor editor, Room room)
	{
		editor.buttonFloorPanel.onClick.Invoke();
		editor.buttonTile2.onClick.Invoke();
		// World x is the room's column and z its row, at height 0; the main camera turns that
		// point into the screen position the mouse is moved to.
		StandIn.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(room.Width / 2, 0, room.Height / 2)));
		// Press and release fall in separate steps, so the editor sees a button-down frame
		// followed by a button-up frame: one stroke.
		StandIn.SetMouseButton(0, true);
		StandIn.Step();
		StandIn.SetMouseButton(0, false);
		StandIn.Step();
	}

	private static int Count(Room room, TileType type)
	{
		// Counts only the floor layer; MainGrid is not looked at.
		return room.FloorGrid.TileTable.Count(tile => tile == type);
	}

	private static void AssertSameRoom(Room expected, Room actual)
	{
		Assert.Equal(expected.Width, actual.Width);
		Assert.Equal(expected.Height, actual.Height);
		// Both layers must match element by element, so a room of the right size that has lost one
		// painted tile still fails.
		Assert.Equal(expected.MainGrid.TileTable, actual.MainGrid.TileTable);
		Assert.Equal(expected.FloorGrid.TileTable, actual.FloorGrid.TileTable);
	}

	private static void Press(KeyCode key)
	{
		StandIn.Press(key);
		StandIn.Step();
		StandIn.Release(key);
		StandIn.Step();
	}

	private static void Click(string text)
	{
		// Single throws unless exactly one live Button has a Text child with this caption, so the
		// caption must be unique among the buttons on screen.
		UnityEngine.Object.FindObjectsOfType<Button>().Single(button => button.GetComponentInChildren<Text>().text == text).onClick.Invoke();
		StandIn.Step();
	}

	/// <summary>File, the menu item, then in the dialog the file name (typed, or clicked in the listing) and OK.</summary>
	private static void FileMenu(RuntimeEditor editor, string item, string file_name, bool type_name)
	{
		Click("File");
		Click(item);
		// The editor already holds a FileDialog of its own; the one the menu item opened is the
		// other one, and exactly one such must exist.
		FileDialog dialog = UnityEngine.Object.FindObjectsOfType<FileDialog>().Single(found => found != editor.fileDialog);
		if (type_name)
		{
			dialog.fieldFileName.text = file_name;
		}
		else
		{
			// Open picks the name from the dialog's listing, so the file must already be on disk,
			// which the earlier save ensures.
			Click(file_name);
		}
		dialog.btnOk.onClick.Invoke();
		StandIn.Step();
	}

	[Fact]
	public void RuntimeEditorSavesThePaintedSetPieceOpensItAgainAndPlayTestsIt()
	{
		string folder = BootTests.Fresh();
		Scenes.Build("RuntimeEditor");
		RuntimeEditor editor = UnityEngine.Object.FindObjectOfType<RuntimeEditor>();
		// The test expects the set-piece view at index 0 of viewTable.
		SetPieceEditor view = (SetPieceEditor)editor.viewTable[0];
		StandIn.Step();
		StandIn.Step();
		Assert.Equal("Editor", SceneManager.GetActiveScene().name);
		Assert.True(view.isActiveAndEnabled);

		view.buttonGenerate.onClick.Invoke();
		StandIn.Step();
		PaintCentre(view, view.GetRoomInstance());
		// The painted room is kept as the reference for every later comparison.
		Room painted = view.GetRoomInstance();
		Assert.Equal(9, Count(painted, TileType.FLOOR_TILE_2));

		// Save and open both point at the fresh folder, so the dialog writes and lists there.
		view.SetSavePath(folder, null);
		view.SetOpenDirectory(folder);
		FileMenu(editor, "Save As...", "room.json", true);
		Assert.True(File.Exists(Path.Combine(folder, "room.json")));
		// Filling with brush 1 changes the room in memory, so equality after Open proves the room
		// was read from the file and not simply kept.
		view.buttonFill1.onClick.Invoke();
		FileMenu(editor, "Open", "room.json", false);
		AssertSameRoom(painted, view.GetRoomInstance());

		// F5 plays the room in "Game"; Escape comes back to the editor.
		Press(KeyCode.F5);
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		// IsRuntime is true while play-testing and must fall back to false after Escape.
		Assert.True(LevelManager.Instance.IsRuntime);
		AssertSameRoom(painted, LevelManager.Instance.CurrentRoom);
		// One more frame is needed before the level has a player.
		StandIn.Step();
		Assert.NotNull(LevelManager.Instance.Player);
		Press(KeyCode.Escape);
		Assert.Equal("Editor", SceneManager.GetActiveScene().name);
		Assert.False(LevelManager.Instance.IsRuntime);
		// The editor viewport is shown again, and the room still equals the painted one, so the
		// play-test left it unchanged.
		Assert.True(editor.viewPort.gameObject.activeSelf);
		AssertSameRoom(painted, view.GetRoomInstance());
	}

	[Fact]
	public void SerializableObjectUIBuildsAControlPerFieldAndWritesBackAnEditedValue()
	{
		BootTests.Fresh();
		SerializableObjectUI ui = new GameObject("AreaGenerator").AddComponent<SerializableObjectUI>();
		Assert.True(ui.Populate(typeof(AreaGenerator)));
		// The order matters: indices 0 and 5 below pick amountToGenerate and containsShop.
		Assert.Equal(new[] { "amountToGenerate", "minimumWidth", "maximumWidth", "minimumHeight", "maximumHeight", "containsShop" }, ui.FieldTable.Select(field => field.fieldInfo.Name));
		// There is one UIField child per field.
		Assert.Equal(6, ui.GetComponentsInChildren<UIField>().Length);

		ui.FieldTable[0].uiField.SetValue(4);
		ui.FieldTable[5].uiField.SetValue(true);
		// CreateInstance builds a new AreaGenerator from the control values, so the edits reach it
		// only if they were written back.
		AreaGenerator generator = ui.CreateInstance<AreaGenerator>();
		Assert.Equal(4, generator.AmountToGenerate);
		Assert.True(generator.ContainsShop);

		// Nested: the room generator's own fields and its grid generator's.
		ui.PopulateFromInstance(new RoomGenerator());
		ui.FieldTable.First(field => field.fieldInfo.Name == "roomPadding").uiField.SetValue(3);
		// A nested object gets its own SerializableObjectUI on its field's control, and its values
		// are set there rather than on the outer ui.
		SerializableObjectUI grid_ui = ui.FieldTable.First(field => field.fieldInfo.Name == "gridGenerator").field.GetComponent<SerializableObjectUI>();
		grid_ui.FieldTable.First(field => field.fieldInfo.Name == "generateDestructibles").uiField.SetValue(true);
		RoomGenerator room_generator = ui.CreateInstance<RoomGenerator>();
		Assert.Equal(3, room_generator.RoomPadding);
		// gridGenerator is read by reflection as a non-public instance field, to show that the
		// nested value reached the created instance.
		Assert.True(((GridGenerator)typeof(RoomGenerator).GetField("gridGenerator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(room_generator)).GenerateDestructibles);
	}
}
