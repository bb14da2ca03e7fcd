/*
 * Form for an array value: an Add button followed by one entry per element, labelled by index.
 * Primitive and enum elements get a single widget, and other elements get a nested
 * SerializableObjectUI. CreateInstance reads the entries back, in order, into a new array of the
 * element type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SerializableArrayUI : BaseSerializableUI
{
    private Type elementType;

    private Button button;

    /// <summary>
    /// type must be an array type, since the element type comes from it. The Add button is parented
    /// first, so it sits above the elements in the vertical layout.
    /// </summary>
    public override bool Populate(Type type)
    {
        elementType = type.GetElementType();
        FieldTable = new List<Field>();

        button = UIComponentFactory.Instance.InstantiateButton("Add", null);
        button.onClick.AddListener(OnAddField);
        button.gameObject.AddVerticalLayoutElement();
        button.transform.SetParent(transform, false);

        // Elements are copied only when PopulateFromInstance supplied an array. Each label is the
        // entry count at creation, so the third element is labelled "2". A null complex element
        // gets an empty form built from the element type.
        if (Instance != null && Instance.GetType().IsArray)
        {
            System.Array array = (System.Array)Instance; 
            if (elementType.IsPrimitive || elementType.IsEnum)
            {
                foreach (object item in array)
                {
                    CreatePrimitiveField(item);
                }
            }
            else
            {
                foreach (object item in array)
                {
                    CreateComplexField<SerializableObjectUI>(elementType, FieldTable.Count.ToString(), item);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Appends one default entry after the last and resizes the root panel to fit it.
    /// </summary>
    void OnAddField()
    {
        if (elementType.IsPrimitive || elementType.IsEnum)
        {
            CreatePrimitiveField();
        }
        else
        {
            CreateComplexField<SerializableObjectUI>(elementType, FieldTable.Count.ToString());
        }

        Resize();
    }

    void CreatePrimitiveField(object value = null)
    {
        // When the factory returns no widget for the element type, nothing is added to FieldTable.
        var ui_field = UIComponentFactory.Instance.InstantiateField(FieldTable.Count.ToString(), elementType);

        if (ui_field != null)
        {
            if (value != null)
            {
                ui_field.SetValue(value);
            }
            var ui_field_container = new Field(elementType, ui_field);
            ui_field_container.SetParent(transform);
            FieldTable.Add(ui_field_container);
        }
    }

    /// <summary>
    /// int, float and bool get typed arrays, and enums go through Array.CreateInstance so the array
    /// has the enum element type. Any other primitive type returns null. Other elements are built
    /// by each nested form.
    /// </summary>
    public override object CreateInstance()
    {
        if (elementType.IsPrimitive)
        {
            if (elementType == typeof(int))
            {
                return CreateIntArray();
            }
            else if (elementType == typeof(float))
            {
                return CreateFloatArray();
            }
            else if (elementType == typeof(bool))
            {
                return CreateBoolArray();
            }
        }
        else
        {
            if(elementType.IsEnum)
            {
                return CreateArray();
            }
            else
            {
                return CreateObjectArray();
            }
        }
        return null;
    }

    object CreateIntArray()
    {
        int[] array = new int[FieldTable.Count];
        for (int i = 0; i < FieldTable.Count; i++)
        {
            var ui_field = FieldTable[i];
            ui_field.BeginCreateInstance();
            array[i] = ui_field.uiField.GetValue<int>();
            ui_field.EndCreateInstance();
        }
        return array;
    }

    object CreateFloatArray()
    {
        float[] array = new float[FieldTable.Count];
        for (int i = 0; i < FieldTable.Count; i++)
        {
            var ui_field = FieldTable[i];
            ui_field.BeginCreateInstance();
            array[i] = FieldTable[i].uiField.GetValue<float>();
            ui_field.EndCreateInstance();
        }
        return array;
    }

    object CreateBoolArray()
    {
        bool[] array = new bool[FieldTable.Count];
        for (int i = 0; i < FieldTable.Count; i++)
        {
            var ui_field = FieldTable[i];
            ui_field.BeginCreateInstance();
            array[i] = FieldTable[i].uiField.GetValue<bool>();
            ui_field.EndCreateInstance();
        }
        return array;
    }

    object CreateArray()
    {
        System.Array array = System.Array.CreateInstance(elementType, FieldTable.Count);
        for (int i = 0; i < FieldTable.Count; i++)
        {
            var ui_field = FieldTable[i];
            ui_field.BeginCreateInstance();
            array.SetValue(ui_field.uiField.GetValue(elementType), i);
            ui_field.EndCreateInstance();
        }
        return array;
    }

    object CreateObjectArray()
    {
        System.Array array = System.Array.CreateInstance(elementType, FieldTable.Count);
        for (int i = 0; i < FieldTable.Count; i++)
        {
            var ui_field = FieldTable[i];
            // Each nested form is forced active while it is read, then returned to its collapsed
            // state.
            ui_field.BeginCreateInstance();
            array.SetValue(FieldTable[i].field.GetComponent<SerializableObjectUI>().CreateInstance(), i);
            ui_field.EndCreateInstance();
        }
        return array;
    }
}
