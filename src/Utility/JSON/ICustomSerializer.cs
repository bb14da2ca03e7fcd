using System.Reflection;

namespace Utility.JSON
{
	/// <summary>
	/// Implemented by a class that writes and reads its [CustomSerializeField] fields itself. The
	/// writer hands such a field to SerializeField, which writes it with writer.SerializeField; the
	/// reader hands it to DeserializeField positioned at the field's value, to be read with
	/// reader.DeserializeField.
	/// </summary>
	public interface ICustomSerializer
	{
		void SerializeField(FieldInfo field_info, JSONWriter writer);
		void DeserializeField(FieldInfo field_info, JSONReader reader);
	}
}
