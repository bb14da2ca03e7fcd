/*
 * Builds an editable vertical list. Each entry wraps a UI element in a row that has its own red
 * "X" remove button, and an "Add" button sits at the top. Awake creates the Add button first, so
 * it is the first child. Entries are then parented after it, and the VerticalLayoutGroup stacks
 * them below it. AddItem and the nested item's onRemove event keep listItemTable in step with the
 * rows on screen. Clear destroys every tracked row at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(RectTransform), typeof(LayoutElement))]
[RequireComponent(typeof(VerticalLayoutGroup))]
public class UIList : UIComponent
{
    private List<UIListItem> listItemTable;
    private Button buttonAdd;

    /// <summary>
    /// Callers subscribe to the Add button's click directly. The list only exposes the event and
    /// creates no entry itself.
    /// </summary>
    public Button.ButtonClickedEvent onAdd { get { return this.buttonAdd.onClick; } }

    protected override void Awake()
    {
        base.Awake();

        // Create Add Button
        buttonAdd = UIComponentFactory.Instance.InstantiateButton("Add", transform);
    
        // Set Name
        name = "List";
    }

    protected override void Start()
    {
        base.Start();

        // Force Child Size
        var vert_layout = GetComponent<VerticalLayoutGroup>();
        // Turning off forced height lets each row keep the minimum height set by its own
        // LayoutElements, so rows do not spread out to fill the list.
        vert_layout.childForceExpandHeight = false;

        // Add Layout Element
        UIHelper.AddVerticalLayoutElement(buttonAdd.gameObject);
    }

    /// <summary>
    /// The item is moved under a new row object. After this, destroying the row also destroys the
    /// item.
    /// </summary>
    public void AddItem(UIBehaviour item)
    {
        if (listItemTable == null)
        {
            listItemTable = new List<UIListItem>();
        }

        // Create List Item with the Parent	
        var list_item = new GameObject().AddComponent<UIListItem>();
        list_item.Initialize(item, transform);

        // Listener
        list_item.onRemove.AddListener(OnRemoveListItem);

        listItemTable.Add(list_item);
    }

    public void Clear()
    {
        if (listItemTable != null)
        {
            for (int i = 0; i < listItemTable.Count; i++)
            {
                var list_item = listItemTable[i];
                
                // Destroy
                Destroy(list_item.gameObject);
            }
            
            // Destroy takes effect at the end of the frame, so the row objects still exist briefly
            // after the table has been emptied.
            listItemTable.Clear();
        }
    }

    /// <summary>
    /// Runs from a row's own remove click, just before that row destroys itself.
    /// </summary>
    private void OnRemoveListItem(UIListItem sender)
    {
        listItemTable.Remove(sender);
    }

    [RequireComponent(typeof(RectTransform), typeof(LayoutElement), typeof(HorizontalLayoutGroup))]
    private class UIListItem : UIComponent
    {
        public class OnRemoveEvent : UnityEvent<UIListItem> {}

        public OnRemoveEvent onRemove;
        private Button btnRemove;

        protected override void Awake()
        {
            base.Awake();

            onRemove = new OnRemoveEvent();

            name = "List Item";
        }

        /// <summary>
        /// Listeners are dropped before teardown, so the destroyed row keeps no references to the
        /// list or to its own button.
        /// </summary>
        protected override void OnDestroy()
        {
            // Listeners
            onRemove.RemoveAllListeners();
            onRemove = null;

            btnRemove.onClick.RemoveAllListeners();
            btnRemove = null;

            base.OnDestroy();
        }

        public void Initialize(UIBehaviour component, Transform parent_transform)
        {
			const float MIN_REMOVE_WIDTH = 30;
			
			// The element's height is read before it is reparented and given a LayoutElement, and
			// it is then used as the row's minimum height.
			var height = (component.transform as RectTransform).sizeDelta.y;

			// Layout Group
			var hor_layout = GetComponent<HorizontalLayoutGroup>();
			hor_layout.childForceExpandHeight = false;
            hor_layout.childForceExpandWidth = false;

            // Create Remove Button
            btnRemove = UIComponentFactory.Instance.InstantiateButton("X", transform);
            btnRemove.onClick.AddListener(OnRemoveClick);
                    
            // Set Red Highlight
            var color_block = ColorBlock.defaultColorBlock;
            color_block.highlightedColor = Color.red;
            btnRemove.colors = color_block;

            var btn_rect = btnRemove.transform as RectTransform;

            btn_rect.sizeDelta = new Vector2(MIN_REMOVE_WIDTH, MIN_REMOVE_WIDTH);
            
            component.transform.SetParent(transform, false);
            // worldPositionStays is false on both moves, so the local position, scale and size are
            // kept rather than converted to the new parent's space.
            transform.SetParent(parent_transform, false);

            // List item
			var le = AddLayoutElement(btnRemove.gameObject, MIN_REMOVE_WIDTH);
            // The button stays a fixed 30 pixels wide, and the element's very large flexibleWidth
            // gives it all the remaining width in the row.
            le.minWidth = MIN_REMOVE_WIDTH;
            le.flexibleWidth = 0;
            
            le = AddLayoutElement(component.gameObject, height);
            le.flexibleWidth = float.MaxValue;
            
            gameObject.AddComponent<LayoutElement>();
        }

        /// <summary>
        /// Reuses a LayoutElement that already exists on the object, so a second one is never
        /// added. It sets a fixed minimum height with no vertical flex.
        /// </summary>
        private LayoutElement AddLayoutElement(GameObject go, float min_height)
        {
            var layout_element = go.GetComponent<LayoutElement>();
            
			if (layout_element == null)
			{
				layout_element = go.AddComponent<LayoutElement>();
			}

            // Fixed Height
			layout_element.minHeight = min_height;
			layout_element.flexibleHeight = 0;

            return layout_element;
        }

        private void OnRemoveClick()
        {
            if (onRemove != null)
            {
                // The list is told before the destroy is queued, so the row leaves listItemTable
                // in the same frame as the click.
                onRemove.Invoke(this);
            }
            
            Destroy(gameObject);
        }
    }
}
