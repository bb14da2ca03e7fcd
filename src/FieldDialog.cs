/*
 * Builds a form dialog inside its UIWindow. Awake adds a vertical field panel, Initialize places
 * the OK button, and AddField adds named inputs. OnOk runs the FieldDialog listeners and then
 * destroys the dialog, so listeners read values with GetFieldValue during their callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(UIWindow))]
public class FieldDialog : DialogBase
{
	private UIWindow window;

	private RectTransform fieldContainer;
	private Button buttonOk;

	private Dictionary<string, UIField> fieldTable;
	private List<UnityAction<FieldDialog>> listenerTable;

	private void Awake()
	{
		window = GetComponent<UIWindow>();

		fieldContainer = UIComponentFactory.Instance.InstantiatePanel(window.contentContainer);
		fieldContainer.pivot = UIHelper.GetPivot(TextAnchor.UpperLeft);
		// The panel is inset 5 from the top-left and is 10 narrower and 45 shorter than the
		// content area, which leaves room below it for the OK button at the lower right.
		fieldContainer.anchoredPosition = new Vector3(5.0f, -5.0f);
		fieldContainer.sizeDelta = new Vector2(-10.0f, -45.0f);

		var layout = fieldContainer.GetComponent<VerticalLayoutGroup>();
		
		if(layout == null)
		{
			layout = fieldContainer.gameObject.AddComponent<VerticalLayoutGroup>();
		}

		// Children keep their own height instead of stretching to fill the panel.
		layout.childForceExpandHeight = false;

		fieldTable = new Dictionary<string, UIField>();
	}

	public void Initialize (string title, string button_ok)
	{
		buttonOk = UIComponentFactory.Instance.InstantiateButton(button_ok, window.contentContainer);
		buttonOk.onClick.AddListener(OnOk);
		buttonOk.enabled = true;

		UIHelper.Align(buttonOk.transform as RectTransform, TextAnchor.LowerRight, new Vector2(-5.0f, 5.0f));
	}

	public void AddField<T>(string name)
	{
		// A repeated name is ignored, and the first field is kept.
		if(fieldTable.ContainsKey(name))
		{
			return;
		}

		var field = UIComponentFactory.Instance.InstantiateField(name, typeof(T));
		field.transform.SetParent(fieldContainer, false);

		fieldTable.Add(name, field);
	}

	public T GetFieldValue<T>(string name)
	{
		if(fieldTable.ContainsKey(name))
		{
			return fieldTable[name].GetValue<T>();
		}

		// Unknown names yield default(T), for example 0 for int or null for string.
		return default(T);
	}

	/// <summary>
	/// This list is separate from the DialogBase listeners: these fire on OK, while those fire on
	/// destroy.
	/// </summary>
	public void AddListener(UnityAction<FieldDialog> action)
	{
		if(listenerTable == null)
		{
			listenerTable = new List<UnityAction<FieldDialog>>();
		}

		listenerTable.Add(action);
	}

	private void OnOk()
	{
		if(listenerTable != null)
		{
			foreach(var listener in listenerTable)
			{
				listener.Invoke(this);
			}
		}

		Destroy(gameObject);
	}
}
