/*
 * Builds an editable Unity UI form from an object's fields by reflection. Subclasses decide in
 * Populate which entries to create, and in CreateInstance how to read them back into a new object.
 * Each entry is a Field holding an optional label and a field GameObject, kept in FieldTable in
 * creation order. Nested objects and arrays get a child GameObject that carries another
 * BaseSerializableUI, so the form is a tree whose Resize calls climb to the root panel.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(VerticalLayoutGroup))]
public abstract class BaseSerializableUI : MonoBehaviour
{
    /// <summary>
    /// One form entry. The field GameObject is set by every constructor; label is null for
    /// primitive widgets and uiField is null for nested forms. isCollapsed hides only the field
    /// object, never the label.
    /// </summary>
    public class Field
    {
        public FieldInfo fieldInfo;
        public UIField uiField;
        public Type type;
        public Text label;
        public GameObject field;
        private RectTransform transform;

        private bool isCollapsed;

        public Field(Type type, Text label, GameObject field)
        {
            this.type = type;
            this.label = label;
            this.field = field;
            this.transform = field.GetComponent<RectTransform>();
        }
        public Field(FieldInfo field_info, Text label, GameObject field) : this(field_info.FieldType, label, field)
        {
            fieldInfo = field_info;
        }

        public Field(FieldInfo field_info, UIField field) : this(field_info, null, field.gameObject)
        {
            uiField = field;
        }

        public Field(Type type, UIField field) : this(type, null, field.gameObject)
        {
            uiField = field;
        }

        public float Width
        {
            get
            {
                return transform.sizeDelta.x;
            }
        }

        public float Height
        {
            get
            {
                return transform.sizeDelta.y;
            }
        }

        /// <summary>
        /// Only labelled entries become clickable, and a click on the label toggles isCollapsed
        /// through Collapse. Calling this resets the entry to expanded.
        /// </summary>
        public void SetCollapsable()
        {
            if(label != null)
            {
                label.gameObject.AddComponent<EventTriggerExtended>().AddEntry(UnityEngine.EventSystems.EventTriggerType.PointerClick, Collapse);
            }
            isCollapsed = false;
        }

        public void SetParent(Transform transform)
        {
            if(label != null)
            {
                label.transform.SetParent(transform, false);
            }
            field.transform.SetParent(transform, false);
        }

        public void SetActive(bool is_active)
        {
            if (label != null)
            {
                label.gameObject.SetActive(is_active);
            }

            // While the entry is collapsed the field object is left alone, so showing the entry
            // again reveals only its label.
            if (!isCollapsed)
            {
                field.SetActive(is_active);
            }
        }

        /// <summary>
        /// Forces the field object active for a read; EndCreateInstance then restores the
        /// visibility that matches isCollapsed, so each read is wrapped in this pair.
        /// </summary>
        public void BeginCreateInstance()
        {
            field.SetActive(true);
        }

        public void EndCreateInstance()
        {
            field.SetActive(!isCollapsed);
        }

        private void Collapse(UnityEngine.EventSystems.BaseEventData eventData)
        {
            isCollapsed = !isCollapsed;
            field.SetActive(!isCollapsed); 
        }
    }

    public bool IsRoot { get; protected set; }
    public List<Field> FieldTable { get; protected set; }
    /// <summary>
    /// Set only by PopulateFromInstance; the create helpers copy initial widget values from it when
    /// it is non-null.
    /// </summary>
    protected object Instance { get; private set; }

    public abstract bool Populate(Type type);
    public abstract object CreateInstance();

    protected void CreatePrimitiveField(FieldInfo field_info)
    {
        UIField ui_field = UIComponentFactory.Instance.InstantiateField(field_info.Name, field_info.FieldType);

        if (ui_field != null)
        {
            if (Instance != null)
            {
                ui_field.SetValue(field_info.GetValue(Instance));
            }
            Field ui_field_container = new Field(field_info, ui_field);
            ui_field_container.SetParent(transform);
            FieldTable.Add(ui_field_container);
        }
    }

    protected void CreateComplexField<T>(FieldInfo field_info) where T : BaseSerializableUI
    {
        if(Instance != null)
        {
            CreateComplexField<T>(field_info.FieldType, field_info.Name, field_info.GetValue(Instance), field_info);
        }
        else
        {
            CreateComplexField<T>(field_info.FieldType, field_info.Name, null, field_info);
        }
    }

    protected void CreateComplexField<T>(Type type, string name, object value = null, FieldInfo field_info = null) where T : BaseSerializableUI
    {
        Text label = UIComponentFactory.Instance.InstantiateText(name, null);

        // AddComponent<T> also adds the RectTransform and VerticalLayoutGroup that the base class
        // requires, which is why the GetComponent calls below find them. Anchors, pivot and
        // force-expand flags are copied so the nested form lays out like this one.
        GameObject field_object = new GameObject();
        T serializable_component = field_object.AddComponent<T>();

        RectTransform current_rect_transform = GetComponent<RectTransform>();
        RectTransform new_rect_transform = field_object.GetComponent<RectTransform>();
        new_rect_transform.anchorMin = current_rect_transform.anchorMin;
        new_rect_transform.anchorMax = current_rect_transform.anchorMax;
        new_rect_transform.pivot = current_rect_transform.pivot;

        VerticalLayoutGroup current_layout_group = GetComponent<VerticalLayoutGroup>();
        VerticalLayoutGroup new_layout_group = field_object.GetComponent<VerticalLayoutGroup>();
        new_layout_group.childForceExpandWidth = current_layout_group.childForceExpandWidth;
        new_layout_group.childForceExpandHeight = current_layout_group.childForceExpandHeight;

        // The nested form is filled before it is wrapped and parented, so its own entries exist
        // before this entry joins FieldTable.
        if(value != null)
        {
            serializable_component.PopulateFromInstance(value);
        }
        else
        {
            serializable_component.Populate(type);
        }

        field_object.AddComponent<LayoutElement>();

        Field ui_field;
        if (field_info != null)
        {
            ui_field = new Field(field_info, label, field_object);
        }
        else
        {
            ui_field = new Field(type, label, field_object);
        }
        ui_field.SetParent(current_rect_transform);
        ui_field.SetCollapsable();
        FieldTable.Add(ui_field);
    }

    /// <summary>
    /// Only the root panel sets its size; a nested panel forwards the call to the form on its
    /// parent transform. Height starts at 500 and adds, per entry, label height plus field height,
    /// e.g. a 30-high label over a 200-high nested form adds 230. Width is kept.
    /// </summary>
    protected void Resize()
    {
        if(IsRoot)
        {
            RectTransform rect_transform = GetComponent<RectTransform>();
            Vector2 size = rect_transform.sizeDelta;
            size.y = 500;

            for(int i = 0; i < FieldTable.Count; i++)
            {
                Vector2 field_size = Vector2.zero;

                Field field = FieldTable[i];

                if (field.label != null)
                {
                    field_size += field.label.GetComponent<RectTransform>().sizeDelta;
                }
                field_size += field.field.GetComponent<RectTransform>().sizeDelta;

                size.y += field_size.y;
            }

            rect_transform.sizeDelta = size;
        }
        else
        {
            transform.parent.GetComponent<BaseSerializableUI>().Resize();
        }
    }

    public bool PopulateFromInstance(object instance)
    {
        // Instance is set before the table is cleared so the Populate call at the end reads values
        // from the new object.
        Instance = instance;
        if (FieldTable != null)
        {
            while (FieldTable.Count > 0)
            {
                Field field = FieldTable[0];
                if (field.field != null)
                {
                    // Entries are unparented before Destroy because Unity destroys objects only at
                    // the end of the frame, and until then they would still sit in the layout
                    // beside the refilled entries.
                    field.field.transform.parent = null;
                    Destroy(field.field);
                }
                else if (field.uiField != null)
                {
                    field.uiField.transform.parent = null;
                    Destroy(field.uiField.gameObject);
                }

                if (field.label != null)
                {
                    field.label.transform.parent = null;
                    Destroy(field.label.gameObject);
                }
                FieldTable.RemoveAt(0);
            }
        }
        return Populate(instance.GetType());
    }
} 
