using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Mouse input for the editor's scene view. Buttons read straight through: the selection drag
/// goes on over the selector's own image (WorldSelector), and views are disabled while a dialog
/// is open. The scroll wheel reads still while the pointer is over UI, so scrolling a list does
/// not zoom the camera.
/// </summary>
public static class EditorMouseInput
{
	public static Vector2 mouseScrollDelta
	{
		get
		{
			if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
			{
				return Vector2.zero;
			}
			return Input.mouseScrollDelta;
		}
	}

	public static bool GetMouseButton(int button)
	{
		return Input.GetMouseButton(button);
	}
}
