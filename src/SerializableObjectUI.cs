/*
 * Form for one object type. It is either set up as the root panel from a type name in Start, or
 * created nested by another form. Populate turns each serializable field into an entry, and
 * CreateInstance builds a new object and fills those fields from the entries, recursing through
 * nested forms. The root adds Generate, which passes the built object to the scene's Grid, and
 * Save, which writes it as JSON into the save panel.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class SerializableObjectUI : BaseSerializableUI
{
    [SerializeField]
    private string typeName;

    [SerializeField]
    private SaveFileUI saveFileUI;

    private Type type;

    private void Start()
    {
        // If Type.GetType cannot resolve the name, the header shows the raw name and no fields are
        // built, but both buttons still appear.
        if (typeName != null)
        {
            var type = Type.GetType(typeName);
            UIComponentFactory.Instance.InstantiateText(type != null ? type.Name : typeName, transform);

            CreateButton("Generate", OnGenerate);
            CreateButton("Save", OnSave);

            if (type != null)
            {
                Populate(type);
            }
            IsRoot = true;
            Resize();
        }
    }

    public override bool Populate(Type type)
    {
        // Accepts enums, [Serializable] types and UnityEngine.Object types; any other type is
        // rejected and builds nothing.
        if (!type.IsEnum && (type.Attributes & TypeAttributes.Serializable) != TypeAttributes.Serializable && !typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            Debug.Log("SerialiableObjectUI can only visualize object that can be serialized");
            return false;
        }

        this.type = type;

        FieldTable = new List<Field>();
        var serializable_fields = ReflectionHelper.GetSerializableFields(type);
        for (int i = 0; i < serializable_fields.Count; i++)
        {
            // Primitive fields get a widget. Arrays get a nested array form only when their
            // element type is primitive, enum, serializable other than string, or a
            // UnityEngine.Object. Other fields that are serializable non-strings or
            // UnityEngine.Objects get a nested object form, and strings and all remaining fields
            // get no entry.
            Type field_type = serializable_fields[i].FieldType;
            if (field_type.IsPrimitive)
            {
                CreatePrimitiveField(serializable_fields[i]);
            }
            else if (field_type.IsArray)
            {
                Type element_type = field_type.GetElementType();
                if (element_type.IsPrimitive || element_type.IsEnum || (element_type != typeof(string) && (element_type.Attributes & TypeAttributes.Serializable) == TypeAttributes.Serializable) || typeof(UnityEngine.Object).IsAssignableFrom(element_type))
                {
                    CreateComplexField<SerializableArrayUI>(serializable_fields[i]);
                }
            }
            else if (field_type != typeof(string) && ((field_type.Attributes & TypeAttributes.Serializable) == TypeAttributes.Serializable || typeof(UnityEngine.Object).IsAssignableFrom(field_type)))
            {
                if (field_type.IsArray)
                {
                    CreateComplexField<SerializableArrayUI>(serializable_fields[i]);
                }
                else
                {
                    CreateComplexField<SerializableObjectUI>(serializable_fields[i]);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns default when T is not exactly the populated type, even when T is a base class of it.
    /// </summary>
    public T CreateInstance<T>()
    {
        if(typeof(T) == type)
        {
            return (T)CreateInstance();
        }
        return default(T);
    }

    public override object CreateInstance()
    {
        // For reference types Activator.CreateInstance needs a public parameterless constructor.
        // Entries are read in creation order, each forced active during its read.
        object instance = Activator.CreateInstance(type);

        for (int i = 0; i < FieldTable.Count; i++)
        {
            Field field = FieldTable[i];

            Type field_type = field.type;

            field.BeginCreateInstance();

            if (field_type.IsPrimitive)
            {
                field.fieldInfo.SetValue(instance, field.uiField.GetValue(field_type));
            }
            else if (field_type.IsArray)
            {
                field.fieldInfo.SetValue(instance, Convert.ChangeType(field.field.GetComponent<SerializableArrayUI>().CreateInstance(), field_type));
            }
            else
            {
                field.fieldInfo.SetValue(instance, field.field.GetComponent<SerializableObjectUI>().CreateInstance());
            }
			field.EndCreateInstance();
        }
        return instance;
    }

    Button CreateButton(string text, UnityEngine.Events.UnityAction on_click)
    {
        Button button = UIComponentFactory.Instance.InstantiateButton(text, null);
        button.onClick.AddListener(on_click);
        // minHeight is taken from the button's own height so the vertical layout does not squash
        // it.
        LayoutElement layout = button.gameObject.AddComponent<LayoutElement>();
        layout.minHeight = button.transform.GetComponent<RectTransform>().sizeDelta.y;
        button.transform.SetParent(transform, false);
        return button;
    }

    private void OnGenerate()
    {
        Grid grid = FindObjectOfType<Grid>();
        // The populated type must be RoomGenerator or derive from it, or the cast throws; the
        // first Grid found in the scene receives the object.
        grid.UpdateGrid(true, (RoomGenerator)CreateInstance());
    }

    void OnSave()
    {
        Utility.JSON.JSONWriter writer = new Utility.JSON.JSONWriter(false);
        writer.Serialize(CreateInstance());
        saveFileUI.SaveFile(writer.Text);
    }
}
