/*
 * Adds an "Add Door" button to a grid group. Pressing it with a selection opens a FieldDialog with
 * two bool fields, and confirming the dialog places a door tile and a Door on the storey, then
 * regenerates it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreyGroup : GridGroup
{
    public Storey Storey { get; set; }

    private Button btnAddDoor;

    protected override void Awake()
    {
        base.Awake();

        btnAddDoor = AddComponent(UIComponentType.BuiltinButton).GetComponent<Button>();
        btnAddDoor.GetComponentInChildren<Text>().text = "Add Door";
        btnAddDoor.onClick.AddListener(OnAddDoor);
    }

    private void OnAddDoor()
    {
        if (Selection.HasSelection)
        {
            // The dialog lives in a new window under the scene's Canvas and calls
            // OnAddDoor(FieldDialog) on confirm.
            UIWindow newWindow = UIComponentFactory.Instance.InstantiateWindow(FindObjectOfType<Canvas>().transform);
            FieldDialog newDialog = newWindow.gameObject.AddComponent<FieldDialog>();
            newDialog.Initialize("Add Door", "Add");
            newDialog.AddListener(OnAddDoor);
            newDialog.AddField<bool>("Is locked");
            newDialog.AddField<bool>("Is level exit");
        }
    }

    private void OnAddDoor(FieldDialog dialog)
    {
        bool isLocked = dialog.GetFieldValue<bool>("Is locked");
        bool isLevelExit = dialog.GetFieldValue<bool>("Is level exit");
        // The door uses only Selection.Min, the lower-left tile, and reads it when the dialog is
        // confirmed, not when the button was pressed.
        Door newDoor = new Door(Selection.Min, isLocked, isLevelExit);
        if (isLocked)
        {
            // A locked door is placed closed and an unlocked one open.
            Storey.SetTileType(Selection.Min.x, Selection.Min.y, TileType.DOOR_CLOSED);
        }
        else
        {
            Storey.SetTileType(Selection.Min.x, Selection.Min.y, TileType.DOOR_OPEN);
        }
        Storey.AddDoor(newDoor);
        // The storey is regenerated after the tile and door change.
        Storey.Generate(Vector3.zero, 0, false);
    }
}
