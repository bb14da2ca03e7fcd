/*
 * Deep-copies an object by binary-serializing it into a memory stream and deserializing it back,
 * so the object must be serializable.
 */
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

public static class ExtensionMethods
{
	public static T DeepClone<T>(this T obj)
	{
		if (obj == null)
			return default(T);
		
		using (var stream = new System.IO.MemoryStream())
		{
			var serializer = new BinaryFormatter();
			serializer.Serialize(stream, obj);

			stream.Position = 0;

			return (T)serializer.Deserialize(stream);
		}
	}
}
