/*
 * Builds a drop-down list of item buttons under a RectTransform and tracks which item was picked.
 * Awake creates a hidden scrolling drop-down whose content is a vertical list. Start finds the
 * child input field and button and makes the button toggle the drop-down. Populate fills the list
 * through UIComponentFactory and sums item heights, which SetExtended uses to size the drop-down.
 * Clicking an item closes the list, writes its name into the input field, stores its index and
 * raises SelectionChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

[RequireComponent(typeof (RectTransform))]
public class UIComboBox : MonoBehaviour
{
    public delegate void OnSelectionChanged(string item_name);

    private RectTransform rectTransform;
    private RectTransform dropDown;
    private RectTransform dropDownList;

    private InputField inputField;
    private Button button;

    private bool isExtended;
    /// <summary>
    /// Sum of item heights from the last Populate, each truncated to int. SetExtended caps it at
    /// dropDownMaxHeight.
    /// </summary>
    private int dropDownListHeight;
    /// <summary>
    /// Index of the last clicked item, 0 before any click. Populate does not reset it, so
    /// SetExtended checks it against the current child count.
    /// </summary>
    private int selectedIndex;

    public int dropDownMaxHeight = 200;
    public int scrollSensitivity = 20;

    public string SelectedName
    {
        get { return inputField.text; }
    }

    /// <summary>
    /// Empty until module start;
    /// The drop-down list appears depending on the it's owner
    /// as child
    /// </summary>
    public Transform DropDownParent { get; set; }

    public event OnSelectionChanged SelectionChanged;


    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        dropDown      = CreateDropDown(rectTransform);
        dropDownList  = CreateDropDownList(dropDown);

        dropDown.GetComponent<ScrollRect>().content = dropDownList;
        dropDown.gameObject.SetActive(false);

        isExtended = false;
    }

    private void Start()
    {                  
        inputField = GetComponentInChildren<InputField>();
        button     = GetComponentInChildren<Button>();
        button.onClick.AddListener(OnButtonClick);
        button.name = "Button";

        DropDownParent = transform.parent;
    }        

    private void OnButtonClick()
    {
        // Opening moves the drop-down under DropDownParent; closing moves it back under this combo
        // box.
        if (isExtended == false)
        {
            SetExtended(true, DropDownParent);
        }
        else
        {
            SetExtended(false, transform);
        }
    }

    public void Populate(string[] item_table)
    {
        dropDownListHeight = 0;

        // Children are detached before Destroy because Destroy only takes effect at the end of the
        // frame. Without detaching, childCount would still count the old items. Looping backwards
        // keeps the remaining indices valid while children are removed.
        for (int i = dropDownList.childCount - 1; i >= 0; --i)
        {
            Transform child = dropDownList.GetChild(i);
            child.SetParent(null);
            Destroy(child.gameObject);
        }

        for (int i = 0; i < item_table.Length; ++i)
        {
            CreateItem(item_table[i], i, dropDownList);
        }

        // Giving the list the summed item height lets the ScrollRect scroll whenever that height
        // is larger than the drop-down.
        Vector2 newSize = dropDownList.sizeDelta;
        newSize.y = dropDownListHeight;
        dropDownList.sizeDelta = newSize;
    }

    public void Populate(Type type)
    {
        if (type.IsEnum)
        {
            Populate(Enum.GetNames(type));
        }
        else
        {
            throw new NotImplementedException("ComboBox UI component cannot be populate with: " + type);
        }
    }

    public void Select(string item_name)
    {
        StartCoroutine(SelectRoutine(item_name));
    }

    IEnumerator SelectRoutine(string item_name)
    {
        // Select can run before Start has found the input field, so this waits one frame at a time
        // until it is set.
        while (inputField == null)
        {
            yield return null;
        }

        inputField.text = item_name;
    }

    private void SetExtended(bool is_extended, Transform parent)
    {
        Vector2 offset = Vector2.zero;
        // The drop-down takes the combo box's width and a height of min(list height,
        // dropDownMaxHeight). For example, 5 items of 30 give 150, which fits under 200, while 10
        // items give 300, which is capped to 200.
        Vector2 size   = new Vector2(rectTransform.sizeDelta.x, Mathf.Min(dropDownListHeight, dropDownMaxHeight));

        // With pivot (0.5, 0.5), a combo box of 160 by 30 and a drop-down height of 150, offset.y
        // = -(150 * 0.5 + 30) = -105 and offset.x = 0.5 * 160 = 80.
        offset.y -= size.y * (1.0f - rectTransform.pivot.y) +
                    rectTransform.sizeDelta.y;

        offset.x = rectTransform.pivot.x * rectTransform.sizeDelta.x;

        dropDown.gameObject.SetActive(is_extended);
        dropDown.anchorMin        = rectTransform.anchorMin;
        dropDown.anchorMax        = rectTransform.anchorMax;
        dropDown.pivot            = rectTransform.pivot;
        dropDown.anchoredPosition = offset;
        dropDown.sizeDelta        = size;
        dropDown.SetParent(parent, worldPositionStays: true);

        // Skips selection when the list is empty or has fewer items than the stored index.
        if (selectedIndex < dropDownList.childCount)
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(dropDownList.GetChild(selectedIndex).gameObject);
        }

        isExtended = is_extended;
    }

    private RectTransform CreateDropDown(RectTransform owner)
    {
        GameObject newDropDown = new GameObject();
        newDropDown.name = "ComboBoxDropDown";

        Image         image      = newDropDown.AddComponent<Image>();
        ScrollRect    scrollRect = newDropDown.AddComponent<ScrollRect>();
        Mask          mask       = newDropDown.AddComponent<Mask>();
        LayoutElement layout     = newDropDown.AddComponent<LayoutElement>();

        scrollRect.horizontal      = false;
        scrollRect.vertical        = true;
        scrollRect.scrollSensitivity = scrollSensitivity;
        scrollRect.movementType    = ScrollRect.MovementType.Clamped;
        layout.ignoreLayout        = true;

        RectTransform dropDown     = (RectTransform)newDropDown.transform;
        dropDown.SetParent(owner, false);
        return dropDown;
    }

    private RectTransform CreateDropDownList(RectTransform parent)
    {
        GameObject         newList  = new GameObject();
        newList.name = "List";

        Image some            = newList.AddComponent<Image>();
        VerticalLayoutGroup layout           = newList.AddComponent<VerticalLayoutGroup>();
        layout.childForceExpandHeight = false;

        RectTransform dropDownList           = (RectTransform)newList.transform;
        dropDownList.SetParent(parent, false);
        dropDownList.anchorMin               = new Vector2(0.0f, 1.0f);
        dropDownList.anchorMax               = new Vector2(1.0f, 1.0f);
        dropDownList.pivot                   = new Vector2(0.0f, 1.0f);
        dropDownList.anchoredPosition        = new Vector2(0.0f, 0.0f);
        dropDownList.sizeDelta               = new Vector2(0.0f, 0.0f);

        return dropDownList;
    }

    private void CreateItem(string item_name, int item_index, RectTransform parent)
    {
        Button item = UIComponentFactory.Instance.InstantiateItem(item_name, parent);
        // item_name and item_index are parameters of this call, so each listener captures its own
        // item's values.
        item.onClick.AddListener(() => { OnClick(item_name, item_index); });

        dropDownListHeight += (int)(item.transform as RectTransform).rect.height;
    }

    private void OnClick(string item_name, int item_index)
    {
        SetExtended(false, transform);
        inputField.text = item_name;
        selectedIndex   = item_index;

        if (SelectionChanged != null)
        {
            SelectionChanged(item_name);
        }
    }
}
