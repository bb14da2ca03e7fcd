// Stand-in for UnityEngine.Resources, reading the plain asset files under StandIn.ResourcesRoot:
// <path>.prefab (a GameObject tree) and <path>.asset (an object's fields), both JSON, and
// .json/.txt/.bytes as TextAsset. Art that has no file (sprites, textures, clips, materials, fonts,
// meshes, controllers) is a blank placeholder named after the path. Each path loads once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Assets.Load(path, typeof(Object), true);
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Assets.Load(path, typeof(T), true);
		}

		/// <summary>Every asset of type T in the folder and its subfolders, in path order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string root = StandIn.ResourcesRoot;
			string folder = root == null ? null : Path.Combine(root, path);
			if (folder == null || !Directory.Exists(folder))
			{
				return found.ToArray();
			}
			SortedSet<string> paths = new SortedSet<string>(StringComparer.Ordinal);
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				if (Array.IndexOf(Assets.extensions, Path.GetExtension(file)) >= 0)
				{
					paths.Add(Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/'));
				}
			}
			foreach (string asset_path in paths)
			{
				if (Assets.Load(asset_path, typeof(T), false) is T asset)
				{
					found.Add(asset);
				}
			}
			return found.ToArray();
		}

		/// <summary>Loads at once; the request is done when returned.</summary>
		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync<Object>(path);
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { asset = Load<T>(path), progress = 1f, isDone = true };
		}

		public static T GetBuiltinResource<T>(string path) where T : Object
		{
			// The path is looked up like any Resources path, so a built-in font name gives the
			// blank Font placeholder, unlike Unity, which returns the engine's own built-in asset.
			return Load<T>(path);
		}
	}

	internal static class Assets
	{
		/// <summary>
		/// Only these extensions are read; Unity also imports .csv, .xml, .html, .htm, .yaml and
		/// .fnt files as TextAsset.
		/// </summary>
		internal static readonly string[] extensions = { ".prefab", ".asset", ".json", ".txt", ".bytes" };
		private static readonly HashSet<string> artTypes = new HashSet<string> { "Sprite", "Texture", "Texture2D", "AudioClip", "Material", "Font", "AnimationClip", "Mesh", "RuntimeAnimatorController", "MovieTexture", "AudioMixer", "AudioMixerGroup" };
		private static readonly Dictionary<string, Type> typeTable = new Dictionary<string, Type>();
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static Object Load(string path, Type type, bool placeholder)
		{
			path = path.Replace('\\', '/').Trim('/');
			if (!cache.TryGetValue(path, out Object asset))
			{
				asset = Read(path);
				if (asset != null)
				{
					cache[path] = asset;
				}
			}
			if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type))
			{
				return prefab.GetComponent(type);
			}
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (!placeholder || !artTypes.Contains(type.Name))
			{
				return null;
			}
			string key = path + "|" + type.FullName;
			if (!cache.TryGetValue(key, out asset))
			{
				asset = (Object)Serializer.Create(type);
				asset.name = Path.GetFileName(path);
				asset.isAsset = true;
				cache[key] = asset;
			}
			return asset;
		}

		private static Object Read(string path)
		{
			string root = StandIn.ResourcesRoot;
			if (root == null)
			{
				return null;
			}
			string file = Path.Combine(root, path);
			if (File.Exists(file + ".prefab"))
			{
				return Prefab(path, Json(file + ".prefab"));
			}
			if (File.Exists(file + ".asset"))
			{
				return Asset(path, Json(file + ".asset"));
			}
			for (int i = 2; i < extensions.Length; i++)
			{
				if (File.Exists(file + extensions[i]))
				{
					// A .bytes file goes through File.ReadAllText like the text files, so it is
					// decoded as text, while Unity keeps a .bytes asset's raw bytes for
					// TextAsset.bytes.
					TextAsset text = new TextAsset(File.ReadAllText(file + extensions[i]));
					text.name = Path.GetFileName(path);
					text.isAsset = true;
					return text;
				}
			}
			return null;
		}

		private static JsonElement Json(string file)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			return JsonDocument.Parse(File.ReadAllText(file), options).RootElement;
		}

		/// <summary>A component type by simple or full name, from the game, the engine or the plug-ins.</summary>
		internal static Type FindType(string name)
		{
			if (typeTable.TryGetValue(name, out Type found))
			{
				return found;
			}
			foreach (string assembly_name in new[] { "Assembly-CSharp", "UnityEngine", "Assembly-CSharp-firstpass" })
			{
				Assembly assembly;
				try
				{
					assembly = Assembly.Load(assembly_name);
				}
				catch (IOException)
				{
					continue;
				}
				found = assembly.GetType(name);
				if (found == null)
				{
					foreach (Type type in assembly.GetTypes())
					{
						if (type.Name == name && (found == null || found.IsNested))
						{
							found = type;
						}
					}
				}
				if (found != null)
				{
					break;
				}
			}
			return typeTable[name] = found;
		}

		private static GameObject Prefab(string path, JsonElement json)
		{
			List<KeyValuePair<Component, JsonElement>> components = new List<KeyValuePair<Component, JsonElement>>();
			GameObject root;
			EngineCore.loadingAssets++;
			try
			{
				root = Build(json, null, components, path);
			}
			finally
			{
				EngineCore.loadingAssets--;
			}
			cache[path] = root;
			foreach (KeyValuePair<Component, JsonElement> pair in components)
			{
				Fill(pair.Key, pair.Value, root, path);
			}
			return root;
		}

		private static GameObject Build(JsonElement json, Transform parent, List<KeyValuePair<Component, JsonElement>> components, string path)
		{
			GameObject game_object = new GameObject(json.TryGetProperty("name", out JsonElement value) ? value.GetString() : Path.GetFileName(path));
			if (json.TryGetProperty("tag", out value))
			{
				game_object.tag = value.GetString();
			}
			if (json.TryGetProperty("layer", out value))
			{
				game_object.layer = value.GetInt32();
			}
			if (json.TryGetProperty("active", out value))
			{
				game_object.m_Active = value.GetBoolean();
			}
			Transform transform = game_object.transform;
			transform.Attach(parent);
			if (json.TryGetProperty("position", out value))
			{
				transform.m_LocalPosition = (Vector3)Read(typeof(Vector3), value, null, path);
			}
			if (json.TryGetProperty("rotation", out value))
			{
				Vector3 euler = (Vector3)Read(typeof(Vector3), value, null, path);
				transform.m_LocalRotation = Quaternion.Euler(euler.x, euler.y, euler.z);
			}
			if (json.TryGetProperty("scale", out value))
			{
				transform.m_LocalScale = (Vector3)Read(typeof(Vector3), value, null, path);
			}
			HashSet<Component> listed = new HashSet<Component>();
			if (json.TryGetProperty("components", out value))
			{
				foreach (JsonElement entry in value.EnumerateArray())
				{
					string type_name = entry.GetProperty("type").GetString();
					Type type = FindType(type_name);
					if (type == null)
					{
						Debug.LogError(path + ": no component type " + type_name);
						continue;
					}
					// One that [RequireComponent] already added is taken rather than doubled.
					Component component = game_object.components.Find(c => c.GetType() == type && !listed.Contains(c)) ?? game_object.AddComponent(type);
					if (component != null && listed.Add(component))
					{
						components.Add(new KeyValuePair<Component, JsonElement>(component, entry.TryGetProperty("fields", out JsonElement fields) ? fields : default(JsonElement)));
					}
				}
			}
			foreach (Component component in game_object.components)
			{
				if (!listed.Contains(component))
				{
					components.Add(new KeyValuePair<Component, JsonElement>(component, default(JsonElement)));
				}
			}
			if (json.TryGetProperty("children", out value))
			{
				foreach (JsonElement child in value.EnumerateArray())
				{
					Build(child, transform, components, path);
				}
			}
			return game_object;
		}

		private static Object Asset(string path, JsonElement json)
		{
			string type_name = json.GetProperty("type").GetString();
			Type type = FindType(type_name);
			if (type == null)
			{
				Debug.LogError(path + ": no type " + type_name);
				return null;
			}
			Object asset = (Object)Serializer.Create(type);
			asset.name = Path.GetFileName(path);
			asset.isAsset = true;
			cache[path] = asset;
			Fill(asset, json.TryGetProperty("fields", out JsonElement fields) ? fields : default(JsonElement), null, path);
			if (asset is ScriptableObject)
			{
				EngineCore.Messages messages = EngineCore.MessagesOf(type);
				EngineCore.Call(asset, messages.Awake);
				EngineCore.Call(asset, messages.OnEnable);
			}
			return asset;
		}

		/// <summary>Sets the listed fields (or settable properties), gives the rest the engine's defaults, then OnAfterDeserialize.</summary>
		private static void Fill(object target, JsonElement fields, GameObject root, string path)
		{
			if (fields.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty field in fields.EnumerateObject())
				{
					Type type = Member(target.GetType(), field.Name, out FieldInfo field_info, out PropertyInfo property_info);
					if (type == null)
					{
						Debug.LogWarning(path + ": " + target.GetType().Name + " has no field " + field.Name);
						continue;
					}
					object value = Read(type, field.Value, root, path);
					if (field_info != null)
					{
						field_info.SetValue(target, value);
					}
					else
					{
						property_info.SetValue(target, value);
					}
				}
			}
			Serializer.Normalize(target, 0);
			(target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		private static Type Member(Type type, string name, out FieldInfo field, out PropertyInfo property)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			property = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				field = t.GetField(name, flags);
				if (field != null)
				{
					return field.FieldType;
				}
			}
			field = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				property = t.GetProperty(name, flags);
				if (property != null && property.CanWrite)
				{
					return property.PropertyType;
				}
			}
			property = null;
			return null;
		}

		private static object Read(Type type, JsonElement json, GameObject root, string path)
		{
			if (json.ValueKind == JsonValueKind.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type == typeof(string))
			{
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			}
			if (type.IsEnum)
			{
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			}
			if (type == typeof(bool))
			{
				return json.GetBoolean();
			}
			if (type.IsPrimitive)
			{
				return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(type) && json.ValueKind == JsonValueKind.String)
			{
				return Reference(type, json.GetString(), root, path);
			}
			Type element = Serializer.Element(type);
			if (element != null)
			{
				System.Collections.IList list = type.IsArray ? Array.CreateInstance(element, json.GetArrayLength()) : (System.Collections.IList)Activator.CreateInstance(type);
				int index = 0;
				foreach (JsonElement item in json.EnumerateArray())
				{
					object value = Read(element, item, root, path);
					if (type.IsArray)
					{
						list[index++] = value;
					}
					else
					{
						list.Add(value);
					}
				}
				return list;
			}
			if (json.ValueKind == JsonValueKind.Array)
			{
				// An engine value (Vector3, Color, Rect...) from the arguments of its constructor.
				int count = json.GetArrayLength();
				foreach (ConstructorInfo constructor in type.GetConstructors())
				{
					ParameterInfo[] parameters = constructor.GetParameters();
					if (parameters.Length == count)
					{
						object[] arguments = new object[count];
						for (int i = 0; i < count; i++)
						{
							arguments[i] = Convert.ChangeType(json[i].GetDouble(), parameters[i].ParameterType, CultureInfo.InvariantCulture);
						}
						return constructor.Invoke(arguments);
					}
				}
				throw new FormatException(path + ": " + type.Name + " has no constructor of " + count + " values");
			}
			// A [Serializable] class or struct, or an object written in place (e.g. a RuntimeAnimatorController).
			object instance = Serializer.Create(type);
			if (instance is Object inline)
			{
				inline.isAsset = true;
			}
			Fill(instance, json, root, path);
			return instance;
		}

		/// <summary>"#" is the prefab's root, "#A/B" the child at that path; anything else a Resources path.</summary>
		private static Object Reference(Type type, string reference, GameObject root, string path)
		{
			if (!reference.StartsWith("#"))
			{
				return Load(reference, type, true);
			}
			Transform found = root == null ? null : reference.Length == 1 ? root.transform : root.transform.Find(reference.Substring(1).TrimStart('/'));
			if (found == null)
			{
				Debug.LogWarning(path + ": nothing at " + reference);
				return null;
			}
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				return found.gameObject;
			}
			return typeof(Component).IsAssignableFrom(type) ? found.gameObject.GetComponent(type) : null;
		}
	}
}
