/*
 * Counts down bomb.TimerTicks, clamped to 0–63, at one tick per 1/framesPerSecond seconds and
 * shows what remains on two dials. Setting isInterrupted pauses the count between ticks. After the
 * last tick it waits one more tick before firing OnDetonate and clearing the listeners.
 */
using UnityEngine;
using System.Collections;

public class BombTimer : BombDetonationTechnique {
	public int framesPerSecond;
    public SpriteRenderer minuteDial;
    public SpriteRenderer hourDial;
	public Sprite[] dialSprites;
	public bool isInterrupted;

	public override void Initialize (Bomb bomb) {
		this.gameObject.SetActive (true);
		this.StartCoroutine (this.Countdown (Mathf.Max(0, Mathf.Min(63, bomb.TimerTicks))));
	}

	public override void Interrupt () {
		this.isInterrupted = true;
	}

	public override void Resume () {
		this.isInterrupted = false;
	}

	private IEnumerator Countdown (int ticks_till_boom) {
		// Max(1) avoids dividing by zero; for example, framesPerSecond 4 gives 0.25 s per tick.
		float time_per_tick = 1f / Mathf.Max (1, this.framesPerSecond);

		this.UpdateDials (ticks_till_boom);

		while (ticks_till_boom > 0) {
			while (this.isInterrupted) {
                yield return null;
			}
			yield return new WaitForSeconds (time_per_tick);
			this.UpdateDials (--ticks_till_boom);
		}

		while (this.isInterrupted) {
			yield return null;
		}

		yield return new WaitForSeconds (time_per_tick);

		this.OnDetonate.Invoke ();
		this.OnDetonate.RemoveAllListeners ();
	}

	private void UpdateDials (int ticks_till_boom) {
		// The minute dial shows ticks mod 8 and the hour dial shows (ticks+7)/8: 19 gives 3 and 3,
		// and 16 gives 0 and 2.
		this.minuteDial.sprite = this.dialSprites [ticks_till_boom % 8];
		if (ticks_till_boom == 0) {
			this.hourDial.sprite = this.dialSprites [0];
		} else {
            int dialIndex = (ticks_till_boom + 7) / 8;
            // An hour index beyond the sprite array, for example 63 ticks giving 8, falls back to
            // sprite 0.
            if (dialIndex < this.dialSprites.Length) {
                this.hourDial.sprite = this.dialSprites [dialIndex];
            } else {
                this.hourDial.sprite = this.dialSprites [0];
            }
		}
	}
}
