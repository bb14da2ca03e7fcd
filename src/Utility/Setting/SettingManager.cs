/*
 * Lazily created singleton that keeps settings as string values keyed by id and stores them as
 * JSON. The constructor reads an existing file once; SetSetting adds or replaces entries in
 * memory, and only Save writes them, as an object with a settings array that SettingsDeserializer
 * turns back into the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.JSON;
using System.IO;
using System;
using System.Reflection;

namespace Utility.Setting
{
	public class SettingManager
	{
		private static SettingManager instance;

		private string settingsPath;
		private Dictionary<string, Setting> settings;

		private SettingManager()
		{
			this.settingsPath = Application.persistentDataPath + "/bombslinger.settings";
			// A file of its own beside it (the binary file would be overwritten), read back here.
			this.Initialize(Path.ChangeExtension(this.settingsPath, ".json"));
		}

		public static SettingManager Instance
		{
			get
			{
				if (SettingManager.instance == null)
				{
					SettingManager.instance = new SettingManager();
				}

				return SettingManager.instance;
			}
		}

		public void Initialize(string settings_path)
		{
			this.settingsPath = settings_path;

			// With no file, settings stays null until the first SetSetting, and lookups report
			// nothing.
			if (File.Exists(this.settingsPath))
			{
				JSONReader reader = new JSONReader();
				this.settings = reader.Deserialize<SettingsDeserializer>(File.ReadAllText(this.settingsPath)).settings;
			}
		}

		[Serializable]
		private class SettingsDeserializer : ICustomSerializer
		{
			[CustomSerializeField]
			public Dictionary<string, Setting> settings;

			public void DeserializeField(FieldInfo field_info, JSONReader reader)
			{
				Setting[] setting_table = (Setting[])reader.DeserializeField(typeof(Setting[]));
				this.settings = new Dictionary<string, Setting>();
				foreach (Setting setting in setting_table)
				{
					// Ids must be unique, since Add throws on a repeated id.
					this.settings.Add(setting.id, setting);
				}
			}

			public void SerializeField(FieldInfo field_info, JSONWriter writer)
			{
				// Writing goes through Save instead, which builds the same array by hand.
				throw new NotSupportedException();
			}
		}

		public bool TryGetSetting(string id, out Setting setting)
		{
			if (this.settings != null && this.settings.TryGetValue(id, out setting))
			{
				return true;
			}

			setting = null;
			return false;
		}

		public Setting GetSetting(string id)
		{
			Setting setting;
			if (this.settings != null && this.settings.TryGetValue(id, out setting))
			{
				return setting;
			}

			// A missing id, or no settings at all, throws; TryGetSetting is the non-throwing form.
			throw new NotSupportedException();
		}

		public void SetSetting(Setting setting)
		{
			if (this.settings == null)
			{
				this.settings = new Dictionary<string, Setting>();
			}

			if (this.settings.ContainsKey(setting.id))
			{
				this.settings[setting.id] = setting;
			}
			else
			{
				this.settings.Add(setting.id, setting);
			}
		}

		public void Save()
		{
			// Does nothing when no setting was ever loaded or set.
			if (this.settings != null)
			{
				JSONWriter writer = new JSONWriter(false);

				writer.BeginObject();
				writer.BeginArray("settings");

				foreach (KeyValuePair<string, Setting> key_value_pair in this.settings)
				{
					writer.SerializeObject(key_value_pair.Value);
				}

				writer.EndArray();
				writer.EndObject();

				File.WriteAllText(this.settingsPath, writer.Text);
			}
		}
	}
}
