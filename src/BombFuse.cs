/*
 * Counts down 1, 2 or 3 seconds (short, default or long fuse) and then fires OnDetonate and clears
 * its listeners. While counting, it starts the "Fuse" animation offset so that it ends with the
 * countdown. It also blinks the sprite's _BlinkColor and jitters its x position at a rate that
 * speeds up toward the end. Interrupt stops both the countdown and the animation.
 */
using UnityEngine;
using System.Collections;

public class BombFuse : BombDetonationTechnique {

    public float defaultTimer = 2f;
    public float shortTimer = 1f;
    public float longTimer = 3f;

	[Range (1, 30)] public float blinkFrequency = 10;

    private SimpleAnimatorController animator;
    private bool isInterrupted;
	private float animationSpeed;

	public override void Initialize (Bomb bomb) {
        this.gameObject.SetActive(true);
        this.animator = this.GetComponent<SimpleAnimatorController> ();
        this.isInterrupted = false;
        switch (bomb.fuseType) {
            case FuseType.SHORT:
                StartCoroutine(this.Countdown(bomb, this.shortTimer));
                break;
            case FuseType.LONG:
                StartCoroutine(this.Countdown(bomb, this.longTimer));
                break;
            default:
                StartCoroutine(this.Countdown(bomb, this.defaultTimer));
                break;
        }
    }

    public override void Interrupt () {
        this.isInterrupted = true;
        if (this.animator != null) {
            // Saves the current speed so Resume can restore it.
            this.animationSpeed = this.animator.Speed;
            this.animator.Speed = 0;
        }
    }

    public override void Resume () {
        this.isInterrupted = false;
        if (this.animator != null) {
            this.animator.Speed = this.animationSpeed;
        }
    }

    private IEnumerator Countdown (Bomb bomb, float timer) {
        float time = 0;

        float animation_offset = 0;
        // Starting at 3π/2 makes the sine -1, so the curve begins at 0: full blink color and no
        // offset.
        float radians = 3 * Mathf.PI / 2;
        AnimationClip animation_clip;
        if (animator.TryGetAnimationClip("Fuse", out animation_clip)) {
            // For example, a 3 s clip with a 1 s short fuse starts 2 s in, so the clip and the
            // countdown end together.
            animation_offset = animation_clip.length - timer;
        }
        animator.Play("Fuse", 0, animation_offset);

        Vector3 position = bomb.bombTransform.localPosition;
        Material material = bomb.bombTransform.GetComponent<SpriteRenderer>().material;
        Color color_a = material.GetColor("_BlinkColor");
        Color color_b = color_a;
        color_b.a = 0.25f;
        while (time < timer) {
            while (this.isInterrupted)
            {
                yield return null;
            }

            // Lerp clamps the eased value to 0–1, so the rate always lies between 1 and
            // blinkFrequency cycles per second, converted to radians.
            float radians_per_second = Mathf.Lerp(1f, blinkFrequency, Easing.Cubic(Mathf.Min(1f, time / timer))) * 2 * Mathf.PI;

            radians += Time.deltaTime * radians_per_second;

            // Maps the sine into 0–1: 0 gives color_a and 1 gives color_b at alpha 0.25.
            float curve_value = Mathf.Sin(radians) / 2f + 0.5f;
            material.SetColor("_BlinkColor", Color.Lerp(color_a, color_b, curve_value));

            // Rounding makes a two-state jitter: the sprite sits 1/32 left whenever the curve is
            // 0.5 or above.
            if (Mathf.RoundToInt(curve_value) == 0) {
                position.x = 0;
            } else {
                position.x = -1 / 32f;
            }
            bomb.bombTransform.localPosition = position;

            yield return null;

            // Time is added only after a frame that ran uninterrupted, so paused frames do not
            // shorten the fuse.
            time += Time.deltaTime;
        }

        this.OnDetonate.Invoke();
        this.OnDetonate.RemoveAllListeners();
    }
}
