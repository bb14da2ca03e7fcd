/*
 * Keeps each player's detonator bombs in a shared per-player list in the order they were placed;
 * only the head of the list is active and shows the active sprite. When the owning player raises
 * DETONATE, the active detonator plays a sound and leaves the list. It then shows the detonate
 * sprite, waits 0.1 s, disposes itself and fires OnDetonate. Dispose refreshes the remaining
 * detonators so the next one in order becomes active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Utility.Audio;

public class BombDetonator : BombDetonationTechnique {

	/// <summary>
	/// Shared by all detonators and keyed by player id; created by the first Initialize.
	/// </summary>
	private static Dictionary<Player.ID, List<BombDetonator>> activeDetonatorTable;
    public Sprite inactive;
    public Sprite active;
    public Sprite detonate;

	public static int ActiveDetonatorBombCount (Player player) {
		List<BombDetonator> list;
		if (BombDetonator.activeDetonatorTable != null && BombDetonator.activeDetonatorTable.TryGetValue (player.Id, out list)) {
			return list.Count;
		} else {
			return 0;
		}
	}

	public static bool HasActiveDetonatorBombs (Player player) {
		List<BombDetonator> list;
		if (BombDetonator.activeDetonatorTable != null && BombDetonator.activeDetonatorTable.TryGetValue (player.Id, out list)) {
			return list.Count > 0;
		} else {
			return false;
		}
	}

    private Player player;
	private List<BombDetonator> detonatorTable;
    private SpriteRenderer spriteRenderer;
    private bool isActive;

	public override void Initialize (Bomb bomb) {
		// The owner has to be a Player; any other owner only logs an error.
		this.player = bomb.Owner as Player;
        if (this.player == null) {
			Debug.LogError ("Detonator can only be attached to a bomb owned by the player!");
		}
        this.gameObject.SetActive(true);
        this.spriteRenderer = this.GetComponent<SpriteRenderer>();

		if (BombDetonator.activeDetonatorTable == null) {
			BombDetonator.activeDetonatorTable = new Dictionary<Player.ID, List<BombDetonator>> ();
		}
		if (!BombDetonator.activeDetonatorTable.TryGetValue (this.player.Id, out this.detonatorTable)) {
			this.detonatorTable = new List<BombDetonator> ();
			BombDetonator.activeDetonatorTable.Add (this.player.Id, this.detonatorTable);
		}
		// Prevents a second entry if Initialize is called again on the same detonator.
		if (!this.detonatorTable.Contains (this)) {
			this.detonatorTable.Add (this);
		}

		// A new detonator is appended, so it becomes active only if the list was empty.
		this.UpdateDetonatorState ();
		LevelManager.Instance.PlayerEvent.AddListener (this.OnPlayerEvent);
	}

	public override void Interrupt () {}

	public override void Resume () {}

	public override void Dispose () {
		if (this.detonatorTable != null) {
			if (this.detonatorTable.Contains (this)) {
				this.detonatorTable.Remove (this);
                // Reached only when the detonator was still listed, that is, when it was disposed
                // by some path other than Detonate, which removes itself first.
                player.Data.Special.Use(player);
            }
			foreach (BombDetonator detonator in this.detonatorTable) {
				detonator.UpdateDetonatorState ();
			}
		}
		LevelManager.Instance.PlayerEvent.RemoveListener (this.OnPlayerEvent);
		base.Dispose ();
	}

	private void OnPlayerEvent (PlayerEventType evt, Player player) {
        // All detonators hear the same event, but only the head is active; it leaves the list
        // without refreshing the others until its Dispose, so one press sets off one bomb.
        if (this.isActive && this.gameObject.activeSelf && (player == this.player) && evt == PlayerEventType.DETONATE) {
            this.StartCoroutine(this.Detonate());
        }
	}

	internal void UpdateDetonatorState () {
        if (this.spriteRenderer != null) {
            // The first entry in the list is the active detonator.
            this.isActive = (this.detonatorTable[0] == this);
            if (this.isActive) {
                this.spriteRenderer.sprite = this.active;
            }
            else {
                this.spriteRenderer.sprite = this.inactive;
            }
        }
	}

    private IEnumerator Detonate () {
        AudioManager.Instance.Play(AudioTrigger.PLAYER_USE_DETONATOR);
        // Removing itself here means Dispose skips Special.Use, and the other detonators are
        // refreshed only once Dispose runs after the delay.
        this.detonatorTable.Remove(this);
        this.spriteRenderer.sprite = this.detonate;
        yield return new WaitForSeconds (0.1f);
        this.Dispose();
        this.OnDetonate.Invoke();
        this.OnDetonate.RemoveAllListeners();
    }
}
