/*
 * Base for a component bound to one Setting by id; on Start it fetches that setting or registers a
 * new one holding defaultValue, without saving.
 */
using UnityEngine;

namespace Utility.Setting
{
	public abstract class SettingBehaviourBase : MonoBehaviour
	{
		public string id;
		public string defaultValue;

		protected Setting setting;

		protected virtual void Start()
		{
			if (!SettingManager.Instance.TryGetSetting(id, out setting)) {
				setting = new Setting(id, defaultValue);
				SettingManager.Instance.SetSetting(setting);
			}
		}

		public abstract void Increment();
		public abstract void Decrement();
	}
}
