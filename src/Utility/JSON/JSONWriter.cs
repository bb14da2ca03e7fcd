using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Utility.JSON
{
	/// <summary>
	/// Writes values as JSON text. Objects are written through the fields that
	/// ReflectionHelper.GetSerializableFields selects, in declaration order. A field or element
	/// value whose class differs from the declared type gets a "$type" member first. Enums are
	/// written by name, engine object references as null.
	/// </summary>
	public class JSONWriter
	{
		private StringBuilder builder = new StringBuilder();
		private bool prettyPrint;
		private int depth;
		// True right after an opening bracket, until the first member or element is written.
		private bool itIsFirst = true;
		// True between a member name and its value.
		private bool itHasName;

		public JSONWriter(bool pretty_print)
		{
			this.prettyPrint = pretty_print;
		}

		public string Text
		{
			get { return this.builder.ToString(); }
		}

		public void Serialize(object obj)
		{
			this.WriteValue(obj, null);
		}

		/// <summary>
		/// Writes an object as the next element of the open array.
		/// </summary>
		public void SerializeObject(object obj)
		{
			this.WriteValue(obj, null);
		}

		/// <summary>
		/// Writes a member of the open object, typed by the value itself.
		/// </summary>
		public void SerializeField(object value, string name)
		{
			this.WriteName(name);
			this.WriteValue(value, null);
		}

		public void BeginObject()
		{
			this.Open('{');
		}

		public void EndObject()
		{
			this.Close('}');
		}

		public void BeginArray(string name)
		{
			this.WriteName(name);
			this.Open('[');
		}

		public void EndArray()
		{
			this.Close(']');
		}

		private void WriteValue(object value, Type declared_type)
		{
			Type type = value != null ? value.GetType() : null;
			string literal = null;

			if (value == null || value is UnityEngine.Object)
			{
				literal = "null";
			}
			else if (value is string || type.IsEnum)
			{
				literal = Quote(value.ToString());
			}
			else if (value is bool)
			{
				literal = (bool)value ? "true" : "false";
			}
			else if (type.IsPrimitive)
			{
				literal = Convert.ToString(value, CultureInfo.InvariantCulture);
			}

			if (literal != null)
			{
				this.BeginValue();
				this.builder.Append(literal);
			}
			else if (value is IList)
			{
				Type element_type = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				this.Open('[');
				foreach (object element in (IList)value)
				{
					this.WriteValue(element, element_type);
				}
				this.Close(']');
			}
			else
			{
				this.Open('{');
				if (declared_type != null && declared_type != type)
				{
					this.SerializeField(type.FullName, "$type");
				}

				List<FieldInfo> field_info_list = ReflectionHelper.GetSerializableFields(type, true);
				if (field_info_list != null)
				{
					foreach (FieldInfo field_info in field_info_list)
					{
						if (value is ICustomSerializer && ReflectionHelper.HasAttribute(field_info.GetCustomAttributes(true), typeof(CustomSerializeField)))
						{
							((ICustomSerializer)value).SerializeField(field_info, this);
						}
						else
						{
							this.WriteName(field_info.Name);
							this.WriteValue(field_info.GetValue(value), field_info.FieldType);
						}
					}
				}
				this.Close('}');
			}
		}

		private void WriteName(string name)
		{
			this.BeginValue();
			this.builder.Append(Quote(name)).Append(this.prettyPrint ? ": " : ":");
			this.itHasName = true;
		}

		/// <summary>
		/// Puts the separator before a member or element; a value after its name needs none.
		/// </summary>
		private void BeginValue()
		{
			if (this.itHasName)
			{
				this.itHasName = false;
				return;
			}

			if (!this.itIsFirst)
			{
				this.builder.Append(',');
			}
			if (this.depth > 0)
			{
				this.NewLine();
			}
			this.itIsFirst = false;
		}

		private void Open(char bracket)
		{
			this.BeginValue();
			this.builder.Append(bracket);
			this.depth++;
			this.itIsFirst = true;
		}

		private void Close(char bracket)
		{
			this.depth--;
			if (!this.itIsFirst)
			{
				this.NewLine();
			}
			this.builder.Append(bracket);
			this.itIsFirst = false;
		}

		private void NewLine()
		{
			if (this.prettyPrint)
			{
				this.builder.Append('\n').Append('\t', this.depth);
			}
		}

		private static string Quote(string text)
		{
			StringBuilder quoted = new StringBuilder("\"");
			foreach (char c in text)
			{
				if (c == '"' || c == '\\')
				{
					quoted.Append('\\').Append(c);
				}
				else if (c < ' ')
				{
					quoted.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else
				{
					quoted.Append(c);
				}
			}
			return quoted.Append('"').ToString();
		}
	}
}
