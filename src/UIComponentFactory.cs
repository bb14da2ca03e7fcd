using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the editor's UI controls in code out of the engine's UI components, so no prefab is
/// needed. Lazily created singleton, not a component. Sizes are the engine's default control
/// sizes: buttons, texts and input fields 160x30, items 160x20.
/// </summary>
public class UIComponentFactory
{
	public static UIComponentFactory Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UIComponentFactory();
			}
			return instance;
		}
	}
	private static UIComponentFactory instance;

	private UIComponentFactory()
	{
	}

	/// <summary>
	/// The returned object has no parent.
	/// </summary>
	public GameObject Instantiate(UIComponentType type)
	{
		switch (type)
		{
			case UIComponentType.BuiltinPanel:
				return InstantiatePanel(null).gameObject;
			case UIComponentType.BuiltinButton:
				return InstantiateButton("Button", null).gameObject;
			case UIComponentType.BuiltinText:
				return InstantiateText("Text", null).gameObject;
			case UIComponentType.BuiltinToggle:
			case UIComponentType.Toggle:
				return InstantiateToggle(null).gameObject;
			case UIComponentType.BuiltinInputField:
				return InstantiateInputField(null).gameObject;
			case UIComponentType.Window:
				return InstantiateWindow(null).gameObject;
			case UIComponentType.ComboBox:
				return InstantiateComboBox(null).gameObject;
			case UIComponentType.MenuBar:
				// UIMenuBar brings its Image and HorizontalLayoutGroup.
				RectTransform menu_bar = CreateObject("MenuBar", null, new Vector2(0.0f, 20.0f));
				menu_bar.gameObject.AddComponent<UIMenuBar>();
				return menu_bar.gameObject;
			case UIComponentType.Item:
				return InstantiateItem("Item", null).gameObject;
			case UIComponentType.Range:
				RectTransform range_transform = CreateObject("Range", null, new Vector2(160.0f, 30.0f));
				range_transform.gameObject.AddComponent<HorizontalLayoutGroup>();
				UIRange range = range_transform.gameObject.AddComponent<UIRange>();
				range.fromInput = InstantiateInputField(range_transform);
				range.toInput = InstantiateInputField(range_transform);
				return range_transform.gameObject;
		}
		throw new NotSupportedException("Unknown UI component type: " + type);
	}

	public Text InstantiateText(string text, Transform parent)
	{
		return InstantiateText(text, parent, TextAnchor.MiddleLeft);
	}

	public Text InstantiateText(string text, Transform parent, TextAnchor anchor)
	{
		Text text_component = CreateObject("Text", parent, new Vector2(160.0f, 30.0f)).gameObject.AddComponent<Text>();
		text_component.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		text_component.fontSize = 14;
		text_component.color = Color.black;
		text_component.alignment = anchor;
		text_component.text = text;
		return text_component;
	}

	public Image InstantiateImage(Sprite sprite, Transform parent)
	{
		Image image = CreateObject("Image", parent, new Vector2(100.0f, 100.0f)).gameObject.AddComponent<Image>();
		image.sprite = sprite;
		return image;
	}

	/// <summary>
	/// A background image that fills its parent.
	/// </summary>
	public RectTransform InstantiatePanel(Transform parent)
	{
		RectTransform panel = CreateObject("Panel", parent, Vector2.zero);
		Stretch(panel, UIComponentStretch.HorizontalAndVertical);
		panel.gameObject.AddComponent<Image>().sprite = GetBuiltinSprite("Background");
		return panel;
	}

	/// <summary>
	/// An image and a button, with the label as a Text child filling it.
	/// </summary>
	public Button InstantiateButton(string text, Transform parent)
	{
		return InstantiateButton(text, parent, TextAnchor.MiddleCenter);
	}

	/// <summary>
	/// A flat row button of lists and menus, with its label on the left.
	/// </summary>
	public Button InstantiateItem(string text, Transform parent)
	{
		Button item = InstantiateButton(text, parent, TextAnchor.MiddleLeft);
		item.name = "Item";
		((RectTransform)item.transform).sizeDelta = new Vector2(160.0f, 20.0f);
		item.GetComponent<Image>().sprite = null;
		item.colors = GetSelectableColorBlock();
		return item;
	}

	private Button InstantiateButton(string text, Transform parent, TextAnchor anchor)
	{
		RectTransform button_transform = CreateObject("Button", parent, new Vector2(160.0f, 30.0f));
		Image image = button_transform.gameObject.AddComponent<Image>();
		image.sprite = GetBuiltinSprite("UISprite");

		Button button = button_transform.gameObject.AddComponent<Button>();
		button.targetGraphic = image;

		Text label = InstantiateText(text, button_transform, anchor);
		Stretch(label.rectTransform, UIComponentStretch.HorizontalAndVertical);
		return button;
	}

	/// <summary>
	/// A title bar with a close button, over a content container that fills the rest.
	/// </summary>
	public UIWindow InstantiateWindow(Transform parent)
	{
		RectTransform window_transform = CreateObject("Window", parent, new Vector2(400.0f, 300.0f));
		window_transform.gameObject.AddComponent<Image>().sprite = GetBuiltinSprite("Background");

		Text title = InstantiateText("Window", window_transform);
		SetAnchor(title.rectTransform, TextAnchor.UpperLeft, true);
		Stretch(title.rectTransform, UIComponentStretch.Horizontal);
		title.rectTransform.sizeDelta = new Vector2(-30.0f, 30.0f);

		Button close_button = InstantiateButton("X", window_transform);
		RectTransform close_transform = (RectTransform)close_button.transform;
		SetAnchor(close_transform, TextAnchor.UpperRight, true);
		close_transform.sizeDelta = new Vector2(30.0f, 30.0f);

		RectTransform content = CreateObject("Content", window_transform, Vector2.zero);
		Stretch(content, UIComponentStretch.HorizontalAndVertical);
		content.pivot = UIHelper.GetPivot(TextAnchor.LowerCenter);
		content.sizeDelta = new Vector2(0.0f, -30.0f);

		UIWindow window = window_transform.gameObject.AddComponent<UIWindow>();
		window.title = title;
		window.closeButton = close_button;
		window.contentContainer = content;
		return window;
	}

	/// <summary>
	/// An input field showing the selection and a button opening the list. The children are made
	/// before UIComboBox, whose Awake adds the hidden drop-down after them.
	/// </summary>
	public UIComboBox InstantiateComboBox(Transform parent)
	{
		RectTransform combo_box_transform = CreateObject("ComboBox", parent, new Vector2(160.0f, 30.0f));

		RectTransform input_transform = (RectTransform)InstantiateInputField(combo_box_transform).transform;
		Stretch(input_transform, UIComponentStretch.HorizontalAndVertical);
		input_transform.pivot = UIHelper.GetPivot(TextAnchor.MiddleLeft);
		input_transform.sizeDelta = new Vector2(-30.0f, 0.0f);

		RectTransform button_transform = (RectTransform)InstantiateButton("v", combo_box_transform).transform;
		SetAnchor(button_transform, TextAnchor.MiddleRight, true);
		button_transform.sizeDelta = new Vector2(30.0f, 30.0f);

		return combo_box_transform.gameObject.AddComponent<UIComboBox>();
	}

	/// <summary>
	/// A row holding the name and a control for the type: a toggle for bool, a combo box of the
	/// names for an enum, an input field for other primitives and strings. It starts at the type's
	/// default value. Any other type gives null.
	/// </summary>
	public UIField InstantiateField(string name, Type field_type)
	{
		if (!field_type.IsPrimitive && !field_type.IsEnum && field_type != typeof(string))
		{
			return null;
		}

		RectTransform row = CreateObject(name, null, new Vector2(160.0f, 30.0f));
		row.gameObject.AddComponent<HorizontalLayoutGroup>();
		InstantiateText(name, row);

		UIField field = row.gameObject.AddComponent<UIField>();
		if (field_type == typeof(bool))
		{
			field.toggle = InstantiateToggle(row);
		}
		else if (field_type.IsEnum)
		{
			UIComboBox combo_box = InstantiateComboBox(row);
			combo_box.Populate(field_type);
			field.inputField = combo_box.GetComponentInChildren<InputField>();
		}
		else
		{
			field.inputField = InstantiateInputField(row);
		}

		field.SetValue(field_type == typeof(string) ? string.Empty : Activator.CreateInstance(field_type));
		return field;
	}

	public Sprite GetBuiltinSprite(string name)
	{
		return Resources.GetBuiltinResource<Sprite>("UI/Skin/" + name + ".psd");
	}

	/// <summary>
	/// Flat colours for menu and list rows: white, blue when highlighted, darker when pressed.
	/// </summary>
	public ColorBlock GetSelectableColorBlock()
	{
		ColorBlock color_block = ColorBlock.defaultColorBlock;
		color_block.highlightedColor = new Color(0.6f, 0.8f, 1.0f);
		color_block.pressedColor = new Color(0.4f, 0.6f, 0.9f);
		return color_block;
	}

	/// <summary>
	/// Anchors the rect to one point of its parent, and puts its pivot there too when set_pivot.
	/// </summary>
	public void SetAnchor(RectTransform rect_transform, TextAnchor anchor, bool set_pivot)
	{
		Vector2 point = UIHelper.GetPivot(anchor);
		rect_transform.anchorMin = point;
		rect_transform.anchorMax = point;
		if (set_pivot)
		{
			rect_transform.pivot = point;
		}
	}

	/// <summary>
	/// Makes the rect fill its parent along the given axes; the other axis is left as it is.
	/// </summary>
	public void Stretch(RectTransform rect_transform, UIComponentStretch stretch)
	{
		Vector2 anchor_min = rect_transform.anchorMin;
		Vector2 anchor_max = rect_transform.anchorMax;
		Vector2 size = rect_transform.sizeDelta;
		Vector2 position = rect_transform.anchoredPosition;

		if (stretch != UIComponentStretch.Vertical)
		{
			anchor_min.x = 0.0f;
			anchor_max.x = 1.0f;
			size.x = 0.0f;
			position.x = 0.0f;
		}
		if (stretch != UIComponentStretch.Horizontal)
		{
			anchor_min.y = 0.0f;
			anchor_max.y = 1.0f;
			size.y = 0.0f;
			position.y = 0.0f;
		}

		rect_transform.anchorMin = anchor_min;
		rect_transform.anchorMax = anchor_max;
		rect_transform.sizeDelta = size;
		rect_transform.anchoredPosition = position;
	}

	private Toggle InstantiateToggle(Transform parent)
	{
		RectTransform toggle_transform = CreateObject("Toggle", parent, new Vector2(20.0f, 20.0f));
		Image background = toggle_transform.gameObject.AddComponent<Image>();
		background.sprite = GetBuiltinSprite("UISprite");

		Image checkmark = InstantiateImage(GetBuiltinSprite("Checkmark"), toggle_transform);
		Stretch(checkmark.rectTransform, UIComponentStretch.HorizontalAndVertical);

		Toggle toggle = toggle_transform.gameObject.AddComponent<Toggle>();
		toggle.targetGraphic = background;
		toggle.graphic = checkmark;
		return toggle;
	}

	private InputField InstantiateInputField(Transform parent)
	{
		RectTransform input_transform = CreateObject("InputField", parent, new Vector2(160.0f, 30.0f));
		Image image = input_transform.gameObject.AddComponent<Image>();
		image.sprite = GetBuiltinSprite("InputFieldBackground");

		Text text = InstantiateText(string.Empty, input_transform);
		Stretch(text.rectTransform, UIComponentStretch.HorizontalAndVertical);

		InputField input_field = input_transform.gameObject.AddComponent<InputField>();
		input_field.targetGraphic = image;
		input_field.textComponent = text;
		return input_field;
	}

	private RectTransform CreateObject(string name, Transform parent, Vector2 size)
	{
		RectTransform rect_transform = new GameObject(name).AddComponent<RectTransform>();
		rect_transform.SetParent(parent, false);
		rect_transform.sizeDelta = size;
		return rect_transform;
	}
}
