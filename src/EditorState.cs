/*
 * Stores editor settings as a string-keyed table of arbitrary values and plugs into the
 * Utility.JSON serializer through ICustomSerializer. On write, the table is flattened into an
 * array of StateValue pairs, each value wrapped in JSONSerializableBase<object>; on read, that
 * array is rebuilt into a fresh dictionary. The dictionary is created lazily, so a new instance
 * holds none until SetValue runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Utility.JSON;

[Serializable]
public class EditorState : ICustomSerializer
{
    /// <summary>
    /// One key/value pair of the table; its value goes through custom serialization, wrapped on
    /// write and unwrapped from Instance on read.
    /// </summary>
    [Serializable]
    private struct StateValue : ICustomSerializer
    {
        public string id;
        [CustomSerializeField] public object value;

        public StateValue(string id, object value)
        {
            this.id = id;
            this.value = value;
        }

        public void SerializeField(FieldInfo field_info, JSONWriter writer)
        {
            writer.SerializeField(new JSONSerializableBase<object>(value), field_info.Name);
        }

        public void DeserializeField(FieldInfo field_info, JSONReader reader)
        {
            value = ((JSONSerializableBase<object>) reader.DeserializeField(typeof(JSONSerializableBase<object>))).Instance;
        }
    }

    [CustomSerializeField] private Dictionary<string, object> stateValueTable;
    
    /// <summary>
    /// True both when no dictionary exists yet and when one exists with no entries.
    /// </summary>
    public bool IsEmpty { get { return stateValueTable == null || stateValueTable.Count == 0; } }

    public EditorState()
    {

    }
    
    public bool HasValue(string id)
    {
        return stateValueTable != null && stateValueTable.ContainsKey(id);
    }
    public void SetValue<T>(string id, T value)
    {
        if (stateValueTable == null) { stateValueTable = new Dictionary<string, object>(); }
        if (stateValueTable.ContainsKey(id))
        {
            stateValueTable[id] = value;
        }
        else
        {
            stateValueTable.Add(id, value);
        }
    }
    /// <summary>
    /// A missing id yields default(T), so GetValue&lt;int&gt;("active_view") on a fresh state
    /// returns 0; a stored value whose type does not match T throws InvalidCastException.
    /// </summary>
    public T GetValue<T>(string id)
    {
        if (stateValueTable != null && stateValueTable.ContainsKey(id))
        {
            return (T)stateValueTable[id];
        }
        return default(T);
    }

    public void SerializeField(FieldInfo field_info, JSONWriter writer)
    {
        // Pairs are copied in the dictionary's enumeration order into an array that the writer
        // serializes as a plain list.
        StateValue[] stateValueArray = new StateValue[stateValueTable.Count];
        
        int i = 0;

        var it = stateValueTable.GetEnumerator();
        while (it.MoveNext())
        {
            stateValueArray[i].id = it.Current.Key;
            stateValueArray[i].value = it.Current.Value;
            i++;
        }

        writer.SerializeField(stateValueArray, field_info.Name);
    }
    public void DeserializeField(FieldInfo field_info, JSONReader reader)
    {
        StateValue[] stateValueArray = (StateValue[])reader.DeserializeField(typeof(StateValue[]));
        // Replaces any existing table; Dictionary.Add throws ArgumentException if the array holds
        // the same id twice.
        stateValueTable = new Dictionary<string, object>();
        foreach (StateValue value in stateValueArray)
        {
            stateValueTable.Add(value.id, value.value);
        }
    }
}
