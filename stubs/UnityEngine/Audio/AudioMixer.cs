// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (the engine's mixer assets): a mixer
// keeps the values set on it; every parameter counts as exposed and starts at 0 (dB).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private Dictionary<string, float> parameterTable = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			this.parameterTable[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value)
		{
			this.parameterTable.TryGetValue(name, out value);
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
		private AudioMixer m_AudioMixer;

		/// <summary>A group loaded without its mixer gets a placeholder mixer of its own.</summary>
		public AudioMixer audioMixer
		{
			get { return this.m_AudioMixer ?? (this.m_AudioMixer = new AudioMixer { name = this.name }); }
		}
	}
}
