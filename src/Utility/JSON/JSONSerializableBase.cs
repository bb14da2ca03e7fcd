using System;
using System.Reflection;
using UnityEngine;

namespace Utility.JSON
{
	/// <summary>
	/// Wraps a value whose declared type is abstract, an interface or object. The concrete type's
	/// name is written before the value, so the value reads back as its own class.
	/// </summary>
	[Serializable]
	public class JSONSerializableBase<T> : ICustomSerializer
	{
		[SerializeField]
		private string type;
		[CustomSerializeField]
		private T instance;

		public JSONSerializableBase()
		{

		}

		public JSONSerializableBase(T instance)
		{
			this.instance = instance;
			this.type = instance != null ? instance.GetType().FullName : null;
		}

		public T Instance
		{
			get { return this.instance; }
		}

		public void SerializeField(FieldInfo field_info, JSONWriter writer)
		{
			writer.SerializeField(this.instance, field_info.Name);
		}

		/// <summary>
		/// Relies on "type" being read first, as the writer puts it.
		/// </summary>
		public void DeserializeField(FieldInfo field_info, JSONReader reader)
		{
			this.instance = (T)reader.DeserializeField(this.type != null ? JSONReader.FindType(this.type) : typeof(T));
		}
	}
}
