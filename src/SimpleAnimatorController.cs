/*
 * Plays Animator states by clip name. On first Awake or OnEnable it indexes the controller's clips
 * by the hash of their names; TryPlay hashes the requested name the same way and hands that hash
 * to Animator.Play as a state hash, so a state plays only when it is named after its clip. The
 * clip last started is kept as CurrentAnimationClip.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleAnimatorController : MonoBehaviour
{
	public AnimationClip CurrentAnimationClip { get; private set; }

	public Animator animator;
	public float Speed
	{
		get { return this.animator.speed; }
		set { this.animator.speed = value; }
	}

	private Dictionary<int, AnimationClip> animationClipTable;

	private void Awake()
	{
		this.Initialize();
	}

	private void OnEnable()
	{
		this.Initialize();
	}

	private void Initialize()
	{
		// The null check makes the table build once even though both Awake and OnEnable call this;
		// two clips sharing a name make Add throw.
		if (this.animationClipTable == null)
		{
			if (this.animator == null)
			{
				this.animator = this.GetComponent<Animator>();
			}

			AnimationClip[] clip_table = this.animator.runtimeAnimatorController.animationClips;
			this.animationClipTable = new Dictionary<int, AnimationClip>();

			foreach (AnimationClip clip in clip_table)
			{
				this.animationClipTable.Add(Animator.StringToHash(clip.name), clip);
			}
		}
	}

	public bool TryGetAnimationClip(string animation_name, out AnimationClip animation_clip)
	{
		int animation_state_hash = Animator.StringToHash(animation_name);

		if (this.animationClipTable.TryGetValue(animation_state_hash, out animation_clip))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Tries to play an animation
	/// </summary>
	public bool TryPlay(string animation_name, int layer = 0, float time = float.NegativeInfinity)
	{
		int animation_state_hash = Animator.StringToHash(animation_name);

		AnimationClip animation_clip;
		if (this.animationClipTable.TryGetValue(animation_state_hash, out animation_clip))
		{
			// NegativeInfinity means no start time was given; otherwise seconds become a
			// normalized time floored at 0, so 0.5 s into a 2 s clip plays from 0.25.
			if (time != float.NegativeInfinity)
			{
				this.animator.Play(animation_state_hash, layer, Mathf.Max(0, Mathf.Min(time / animation_clip.length)));
			}
			else
			{
				this.animator.Play(animation_state_hash, layer);
			}

			this.CurrentAnimationClip = animation_clip;
			return true;
		}
		else
		{
			return false;
		}
	}

	public void Play(string animation_name, int layer = 0, float time = float.NegativeInfinity)
	{
		if (!this.TryPlay(animation_name, layer, time))
		{
			Debug.LogWarning("Animation clip " + animation_name + " is not set on the animator! Make sure the animation states have the name of the clip it contains.");
		}
	}
}
