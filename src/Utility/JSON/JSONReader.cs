using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Utility.JSON
{
	/// <summary>
	/// Reads JSON text as JSONWriter writes it. Members are read in the order of the text, so an
	/// ICustomSerializer owner is called with the reader at its field's value and sees the fields
	/// read before it. Unknown members are skipped; enums are read by name or number.
	/// </summary>
	public class JSONReader
	{
		private string text;
		private int position;

		public JSONReader()
		{

		}

		public T Deserialize<T>(string json)
		{
			this.text = json;
			this.position = 0;
			return (T)this.DeserializeField(typeof(T));
		}

		/// <summary>
		/// Reads the value at the current position as the given type.
		/// </summary>
		public object DeserializeField(Type type)
		{
			if (this.TryRead('{'))
			{
				return this.ReadObject(type);
			}

			if (this.TryRead('['))
			{
				Type element_type = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element_type));
				while (!this.TryRead(']'))
				{
					this.TryRead(',');
					list.Add(this.DeserializeField(element_type));
				}

				if (!type.IsArray)
				{
					return list;
				}
				Array array = Array.CreateInstance(element_type, list.Count);
				list.CopyTo(array, 0);
				return array;
			}

			if (this.Peek() == '"')
			{
				string value = this.ReadString();
				return type.IsEnum ? Enum.Parse(type, value) : value;
			}

			string literal = this.ReadLiteral();
			if (literal == "null")
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, long.Parse(literal, CultureInfo.InvariantCulture));
			}
			return Convert.ChangeType(literal, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Finds a type by full name in any loaded assembly.
		/// </summary>
		internal static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(name);
				if (type != null)
				{
					return type;
				}
			}

			throw new TypeLoadException(name);
		}

		/// <summary>
		/// The instance is made at the first member that is not "$type", after that member has
		/// given the concrete type.
		/// </summary>
		private object ReadObject(Type type)
		{
			object obj = null;
			List<FieldInfo> field_info_list = null;

			while (!this.TryRead('}'))
			{
				this.TryRead(',');
				string name = this.ReadString();
				this.Expect(':');

				if (name == "$type")
				{
					type = FindType(this.ReadString());
					continue;
				}
				if (obj == null)
				{
					obj = Activator.CreateInstance(type, true);
					field_info_list = ReflectionHelper.GetSerializableFields(type, true);
				}

				FieldInfo field_info = field_info_list != null ? field_info_list.Find(field => field.Name == name) : null;
				if (field_info == null)
				{
					this.SkipValue();
				}
				else if (obj is ICustomSerializer && ReflectionHelper.HasAttribute(field_info.GetCustomAttributes(true), typeof(CustomSerializeField)))
				{
					((ICustomSerializer)obj).DeserializeField(field_info, this);
				}
				else
				{
					field_info.SetValue(obj, this.DeserializeField(field_info.FieldType));
				}
			}

			return obj ?? Activator.CreateInstance(type, true);
		}

		private void SkipValue()
		{
			char c = this.Peek();
			if (c == '"')
			{
				this.ReadString();
			}
			else if (c == '{' || c == '[')
			{
				this.position++;
				while (!this.TryRead(c == '{' ? '}' : ']'))
				{
					// A member's name, then its value after ':'.
					this.TryRead(',');
					this.SkipValue();
					if (this.TryRead(':'))
					{
						this.SkipValue();
					}
				}
			}
			else
			{
				this.ReadLiteral();
			}
		}

		private string ReadString()
		{
			this.Expect('"');
			StringBuilder builder = new StringBuilder();
			for (char c = this.text[this.position++]; c != '"'; c = this.text[this.position++])
			{
				if (c == '\\')
				{
					c = this.text[this.position++];
					if ("bfnrt".IndexOf(c) >= 0)
					{
						c = "\b\f\n\r\t"["bfnrt".IndexOf(c)];
					}
					else if (c == 'u')
					{
						c = (char)Convert.ToInt32(this.text.Substring(this.position, 4), 16);
						this.position += 4;
					}
				}
				builder.Append(c);
			}
			return builder.ToString();
		}

		private string ReadLiteral()
		{
			this.Peek();
			int start = this.position;
			while (this.position < this.text.Length && ",:}] \t\r\n".IndexOf(this.text[this.position]) < 0)
			{
				this.position++;
			}
			if (this.position == start)
			{
				throw new FormatException("JSON: value expected at " + start);
			}
			return this.text.Substring(start, this.position - start);
		}

		/// <summary>
		/// Skips white space and returns the next character, '\0' at the end of the text.
		/// </summary>
		private char Peek()
		{
			while (this.position < this.text.Length && char.IsWhiteSpace(this.text[this.position]))
			{
				this.position++;
			}
			return this.position < this.text.Length ? this.text[this.position] : '\0';
		}

		private bool TryRead(char c)
		{
			if (this.Peek() == c)
			{
				this.position++;
				return true;
			}
			return false;
		}

		private void Expect(char c)
		{
			if (!this.TryRead(c))
			{
				throw new FormatException("JSON: '" + c + "' expected at " + this.position);
			}
		}
	}
}
