// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimationClip and RuntimeAnimatorController
// (the engine's animation system). Nothing is animated: the current state only keeps its time, which
// advances each frame by deltaTime * speed / clip length, so code that waits on normalizedTime runs;
// the clip's events are sent (SendMessage) to the animator's object when its time passes theirs.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Seconds; placeholder clips last 1 s.</summary>
		public float length { get; set; } = 1f;
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class AnimationEvent
	{
		/// <summary>Seconds into the clip.</summary>
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>Every clip the controller holds; a state plays the clip whose name hashes to its hash.</summary>
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		private float m_NormalizedTime;
		private float m_Length;

		internal AnimatorStateInfo(float normalized_time, float length)
		{
			this.m_NormalizedTime = normalized_time;
			this.m_Length = length;
		}

		/// <summary>Whole part = loops done, fraction = progress; keeps growing past 1.</summary>
		public float normalizedTime { get { return this.m_NormalizedTime; } }
		/// <summary>Seconds of the state's clip.</summary>
		public float length { get { return this.m_Length; } }
	}

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;

		[System.NonSerialized] private bool stateSet;
		[System.NonSerialized] private int stateHash;
		[System.NonSerialized] private float normalizedTime;
		[System.NonSerialized] private bool isStopped;

		static Animator()
		{
			StandIn.FrameEnd += UpdateAll;
		}

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return this.m_Controller; }
			set { this.m_Controller = value; this.stateSet = false; }
		}

		/// <summary>Any stable hash; states and clips are matched by it.</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}

		public void Play(int stateNameHash, int layer)
		{
			this.Play(stateNameHash, layer, float.NegativeInfinity);
		}

		/// <summary>NegativeInfinity restarts a new state and leaves the current one running.</summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			this.EnsureState();
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (this.stateHash != stateNameHash) this.normalizedTime = 0f;
			}
			else
			{
				this.normalizedTime = normalizedTime;
			}
			this.stateHash = stateNameHash;
			this.isStopped = false;
		}

		/// <summary>Halts the playback until the next Play.</summary>
		public void Stop()
		{
			this.isStopped = true;
		}

		/// <summary>Parameters drive nothing here.</summary>
		public void SetBool(string name, bool value)
		{
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			this.EnsureState();
			return new AnimatorStateInfo(this.normalizedTime, this.CurrentClipLength());
		}

		/// <summary>Until something plays a state, the controller's first clip is the default state.</summary>
		private void EnsureState()
		{
			if (this.stateSet) return;
			this.stateSet = true;
			AnimationClip[] clips = this.m_Controller != null ? this.m_Controller.animationClips : null;
			this.stateHash = clips != null && clips.Length > 0 && clips[0] != null ? StringToHash(clips[0].name) : 0;
			this.normalizedTime = 0f;
		}

		private float CurrentClipLength()
		{
			AnimationClip clip = this.CurrentClip();
			return clip != null && clip.length > 0f ? clip.length : 1f;
		}

		private AnimationClip CurrentClip()
		{
			if (this.m_Controller != null && this.m_Controller.animationClips != null)
			{
				foreach (AnimationClip clip in this.m_Controller.animationClips)
				{
					if (clip != null && StringToHash(clip.name) == this.stateHash) return clip;
				}
			}
			return null;
		}

		/// <summary>At the end of each frame (StandIn.FrameEnd): every enabled animator on an active object advances.</summary>
		private static void UpdateAll()
		{
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
			{
				if (!animator.enabled || animator.isStopped) continue;
				animator.EnsureState();
				float before = animator.normalizedTime;
				animator.normalizedTime += Time.deltaTime * animator.speed / animator.CurrentClipLength();
				AnimationClip clip = animator.CurrentClip();
				if (clip == null || clip.events == null) continue;
				foreach (AnimationEvent animation_event in clip.events)
				{
					float at = animation_event.time / animator.CurrentClipLength();
					if (System.MathF.Floor(before - at) < System.MathF.Floor(animator.normalizedTime - at))
					{
						animator.gameObject.SendMessage(animation_event.functionName, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
