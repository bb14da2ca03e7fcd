/*
 * Keeps a single DialogManager instance and opens file dialogs as children of its Canvas.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UI.Dialog
{
	[RequireComponent(typeof(Canvas))]
	public class DialogManager : MonoBehaviour
	{
		public static DialogManager Instance
		{
			get;
			private set;
		}

		public FileDialog fileDialogPrefab;

		private void Awake()
		{
			// A later copy destroys its own GameObject and leaves the first Instance in place.
			if (Instance != null)
			{
				Destroy(gameObject);
				return;
			}

			Instance = this;
		}

		public void OpenFileDialog(string title, string ok_text, string directory, UnityAction<string,string> ok_action, UnityAction cancel_action)
		{
			var dialog = Instantiate(fileDialogPrefab);
			dialog.Initialize(title, ok_text, directory, ok_action, cancel_action);

			// worldPositionStays false keeps the prefab's local layout under the canvas.
			dialog.transform.SetParent(transform, false);
		}
	}
}
