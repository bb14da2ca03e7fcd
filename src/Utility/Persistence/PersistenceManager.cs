/*
 * Loads and saves the game's Settings and Profile as binary files in the persistent data folder
 * and holds the loaded instances for the rest of the game. Initialize loads settings or creates,
 * initializes and writes defaults; LoadProfile loads the profile or makes a fresh one; the Save
 * methods rewrite each file from the held instance. Reading goes through a binder that limits
 * which types a file may name, and unreadable files are logged and treated as missing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utility.Persistence
{
	public static class PersistenceManager
	{
		private static string SettingsPath
		{
			get { return Application.persistentDataPath + Path.DirectorySeparatorChar + "bombslinger.settings"; }
		}

		private static string ProfilePath
		{
			get { return Application.persistentDataPath + Path.DirectorySeparatorChar + "bombslinger.profile"; }
		}

		private static Settings settings;
		public static Settings Settings
		{
			get { return settings; }
		}

		private static Profile profile;
		public static Profile Profile
		{
			get { return profile; }
		}

		public static void Initialize()
		{
			if (settings == null)
			{
				if (Load(SettingsPath, out settings))
				{
					settings.Apply();
				}
				else
				{
					// Assigned before Initialize because Settings.Initialize calls back into
					// SaveSettings, which writes this static field.
					settings = new Settings();
					settings.Initialize();
					Save(SettingsPath, settings);
				}
			}
		}

		public static void SaveSettings()
		{
			Save(SettingsPath, settings);
		}

		public static bool LoadProfile(bool force_create = false)
		{
			// Load clears profile before reading, so a failed load leaves it null and logs a new
			// profile, while force_create skips Load and the old profile is reported cleared. The
			// fresh profile is not written here.
			if (force_create || !Load(ProfilePath, out profile))
			{
				if (profile == null)
				{
					Debug.Log("New profile created.");
				}
				else
				{
					Debug.Log("Profile cleared.");
				}

				profile = new Profile();
				profile.Initialize();
			}

			return true;
		}

		public static void SaveProfile()
		{
			Save(ProfilePath, profile);
		}

		private static bool Load<T>(string file_path, out T instance)
		{
			instance = default(T);

			if (File.Exists(file_path))
			{
				FileStream file_stream = new FileStream(file_path, FileMode.Open);
				try
				{
					BinaryFormatter formatter = new BinaryFormatter();
					formatter.Binder = new PersistenceBinder();
					// A file naming a disallowed type makes the binder throw
					// SerializationException, caught below; a failed cast to T is not caught and
					// propagates after the stream closes.
					instance = (T)formatter.Deserialize(file_stream);
					return true;
				}
				catch (SerializationException e)
				{
					Debug.Log("Failed to load " + typeof(T) + " @ " + file_path + ": " + e.Message);
					return false;
				}
				catch (System.TypeLoadException e)
				{
					Debug.Log("Failed to load " + typeof(T) + " @ " + file_path + ": " + e.Message);
					return false;
				}
				catch (System.IO.EndOfStreamException e)
				{
					Debug.Log("Failed to load " + typeof(T) + " @ " + file_path + ": " + e.Message);
					return false;
				}
				finally
				{
					file_stream.Close();
				}
			}

			return false;
		}

		private static bool Save<T>(string file_path, T instance)
		{
			// A null instance writes nothing and returns false; otherwise FileMode.Create
			// truncates any existing file first.
			if (instance != null)
			{
				FileStream file_stream = new FileStream(file_path, FileMode.Create);
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(file_stream, instance);

				try
				{
					BinaryFormatter formatter_2 = new BinaryFormatter();
					formatter_2.Serialize(file_stream, instance);
				}
				catch (SerializationException e)
				{
					Debug.Log("Failed to save " + typeof(T) + " @ " + file_path + ": " + e.Message);
					throw;
				}
				finally
				{
					file_stream.Close();
				}

				return true;
			}

			return false;
		}

		// Only the game's own types and generic lists may be read back from disk.
		private sealed class PersistenceBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Reduces a full assembly display name to its simple name, the part before the
				// first comma.
				string assembly_short_name = new AssemblyName(assemblyName).Name;

				if (assembly_short_name == "Assembly-CSharp"
					|| assembly_short_name == "Assembly-CSharp-firstpass"
					|| (assembly_short_name == "mscorlib" && typeName.StartsWith("System.Collections.Generic.List`1")))
				{
					// Returning null lets the formatter resolve the type named in the stream as it
					// normally would.
					return null;
				}

				throw new SerializationException("Type not allowed: " + typeName);
			}
		}
	}
}
