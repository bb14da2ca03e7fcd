// Stand-in for UnityEngine.AudioSource and AudioClip (the engine's sound playback): values are kept
// and no sound is made. A source counts as playing from Play until Stop or, unless it loops, until
// its clip's length has passed.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Seconds; placeholder clips last 1 s.</summary>
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip m_Clip;
		[SerializeField] private bool m_Loop;
		[SerializeField] private Audio.AudioMixerGroup m_OutputAudioMixerGroup;

		[System.NonSerialized] private bool isStarted;
		[System.NonSerialized] private float startTime;

		public AudioClip clip { get { return this.m_Clip; } set { this.m_Clip = value; } }
		public bool loop { get { return this.m_Loop; } set { this.m_Loop = value; } }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get { return this.m_OutputAudioMixerGroup; } set { this.m_OutputAudioMixerGroup = value; } }

		/// <summary>Nothing plays without a clip.</summary>
		public bool isPlaying
		{
			get
			{
				if (!this.isStarted || this.m_Clip == null) return false;
				return this.m_Loop || Time.realtimeSinceStartup - this.startTime < this.m_Clip.length;
			}
		}

		public void Play()
		{
			this.isStarted = true;
			this.startTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			this.isStarted = false;
		}
	}
}
