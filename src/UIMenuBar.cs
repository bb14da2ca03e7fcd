/*
 * Builds a desktop-style menu bar. Each top-level name gets a button, and a single shared dropdown
 * panel is refilled with that menu's items whenever one opens. AddMenu and AddMenuItem fill
 * menuItemTable. A click on a bar button calls OpenMenu, which lays out the panel under that
 * button. Hovering another bar button while the panel is showing switches the panel to that
 * button's menu. Any mouse press starts a delayed close, which a reopen within that delay cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Image), typeof(HorizontalLayoutGroup))]
public class UIMenuBar : MonoBehaviour
{
    private struct MenuItem
    {
        public string name;
        public UnityAction action;

        public MenuItem(string name, UnityAction action)
        {
            this.name = name;
            this.action = action;
        }
    }

    /// <summary>
    /// Maps each menu name to its items in insertion order. AddMenu creates an entry the first time
    /// a name appears.
    /// </summary>
    private Dictionary<string, List<MenuItem>> menuItemTable;
    private RectTransform menu;
    /// <summary>
    /// CloseMenu sets this flag and OpenMenu clears it. The panel hides only if no open happens
    /// during the close delay.
    /// </summary>
    private bool closeMenu;
    private float minimum_menu_width = 100;

    public void Update()
    {
        // The close also starts when a bar button or menu item is pressed. Button clicks fire
        // later, on release, so clicking a bar button reopens the panel within 0.15 seconds, and
        // clicking an item runs its action before the panel hides.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            StartCoroutine(CloseMenu());
        }
    }

    public void AddMenu(string name)
    {
        if (menuItemTable == null)
        {
            menuItemTable = new Dictionary<string, List<MenuItem>>();
        }		

        // Adding an existing name again does nothing, so AddMenuItem can call this every time.
        if (!menuItemTable.ContainsKey(name))
        {
            // Create Menu Button
            var menu_button = CreateItem(name);
            menu_button.onClick.AddListener(() => { OpenMenu(menu_button, name); });

            // Setup for Menu Button
            var min_button_width = UIHelper.CalculateTextWidth(menu_button.GetComponentInChildren<Text>()) + 5;
            var menu_btn_rect = menu_button.transform as RectTransform;

            menu_btn_rect.sizeDelta = new Vector2(min_button_width, 20);
            menu_btn_rect.pivot = UIHelper.GetPivot(TextAnchor.UpperLeft);

            var le = menu_button.gameObject.AddComponent<LayoutElement>();
            le.minWidth = min_button_width;
            le.flexibleWidth = 0;

            // Custom Event
            var entry = menu_button.gameObject.AddComponent<EventTriggerExtended>();
            entry.AddEntry(EventTriggerType.PointerEnter, (a)=> { OnMenuButtonPointerEnter(menu_button, name); });

            // Add text in Table
            menuItemTable.Add(name, new List<MenuItem>());
        }
    }

    public void AddMenuItem(string menu_name, string item_name, UnityAction action)
    {
        AddMenu(menu_name);
        menuItemTable[menu_name].Add(new MenuItem(item_name, action));
    }

    private Button CreateItem(string text)
    {
        var btn_menu = UIComponentFactory.Instance.InstantiateButton(text, this.transform);
        btn_menu.colors = UIComponentFactory.Instance.GetSelectableColorBlock();
        
        // Remove Highlight
        btn_menu.GetComponent<Image>().sprite = null;

        return btn_menu;
    }

    private void OnMenuButtonPointerEnter(Button sender, string menu_name)
    {	
        // This runs only while the panel is visible, so just hovering the bar never opens a menu.
        if (menu != null && menu.gameObject.activeSelf)
        {
            OpenMenu(sender, menu_name);
            EventSystem.current.SetSelectedGameObject(sender.gameObject);
        }
    }

    private void OpenMenu(Button sender, string menu_name)
    {
        if (menu == null)
        {
            CreateMenu();
        }
        else
        {
            menu.gameObject.SetActive(true);
        }
        
        // Throws KeyNotFoundException if menu_name was never added. It cannot happen through the
        // buttons, because each one is created together with its table entry.
        UpdateMenu(menuItemTable[menu_name]);

        var rect = sender.transform as RectTransform;
        var anc_pos = rect.anchoredPosition;
            
        // Menu Resides inside Panels which have a height of 20 pixels
        // The center pivot is at 10
        // Keep ancPos.y at 10, but shift it so the top edge is inside the bounds of the 20 pixel panel
        anc_pos.y -= menu.sizeDelta.y * (1 - rect.pivot.y) + rect.sizeDelta.y * rect.pivot.y;

        // The panel is moved to the bar's parent so the bar's HorizontalLayoutGroup does not
        // position it as one of the bar's buttons.
        menu.SetParent(transform.parent, false);
        menu.anchorMin = rect.anchorMin;
        menu.anchorMax = rect.anchorMax;
        menu.pivot = rect.pivot;
        menu.anchoredPosition = anc_pos;
        closeMenu = false;
    }

    /// <summary>
    /// Waits 0.15 seconds before hiding, which gives a click on another bar button time to reopen
    /// the panel and clear closeMenu.
    /// </summary>
    private IEnumerator CloseMenu()
    {
        if (menu != null)
        {
            closeMenu = true;	
            yield return new WaitForSeconds(0.15f);
            if (closeMenu)
            {
                menu.gameObject.SetActive(false);
            }
        }

        yield return null;
    }

    private void CreateMenu()
    {
        GameObject menu_obj = new GameObject();
        menu_obj.name = "Menu";

        // Add Behaviour
        menu_obj.AddComponent<Image>();
        menu_obj.AddComponent<VerticalLayoutGroup>();

        // Adding Image replaces the plain Transform with a RectTransform, which is why this cast
        // succeeds.
        menu = menu_obj.transform as RectTransform;
        menu.sizeDelta = new Vector2(0, 0);
        menu.SetParent(transform, false);
    }

    /// <summary>
    /// Reuses the panel's existing child buttons by index and creates new ones only when there are
    /// more items than children. Children beyond the item count are hidden rather than destroyed.
    /// </summary>
    private void UpdateMenu(List<MenuItem> menu_item_table)
    {
        int i = 0;
        float width = 0;
        float height = 0;

        // Build the Menu
        for (; i < menu_item_table.Count; i++)
        {
            var item = menu_item_table[i];
            Button btn;	
            RectTransform rect;

            if (i < menu.childCount)
            {
                rect = menu.GetChild(i) as RectTransform;
                btn = rect.GetComponent<Button>();

                if (!rect.gameObject.activeSelf)
                {
                    rect.gameObject.SetActive(true);
                }
            }
            else
            {
                btn = UIComponentFactory.Instance.InstantiateItem(item.name, menu);
                rect = btn.transform as RectTransform;
            }


            // Attach Callback
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(item.action);
            
            // Find Width
            var text = rect.GetComponentInChildren<Text>();
            text.text = item.name;

            var l_width = UIHelper.CalculateTextWidth(text) + 25;

            if (width < l_width)
            {
                width = l_width;
            }
            
            // The width is the widest label plus 25, with a floor of 100. For labels 40 and 90
            // wide, it is max(65, 115, 100) = 115. An empty menu skips the loop and ends up 0 by
            // 0.
            width = Mathf.Max(width, minimum_menu_width);
            
            // Find Height
            height += rect.sizeDelta.y;
        }

        // Hide Remaining Children
        for (; i < menu.childCount; i++)
        {
            menu.GetChild(i).gameObject.SetActive(false);
        }
        
        // Dynamically Modify Size
        (menu.transform as RectTransform).sizeDelta = new Vector2(width, height);
    }
}
