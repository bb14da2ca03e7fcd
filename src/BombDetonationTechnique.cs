/*
 * Base for the detonation strategies: Bomb calls Initialize and later Interrupt or Dispose, and
 * listens on OnDetonate; Dispose only deactivates the game object.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class BombDetonationTechnique : MonoBehaviour {

	public abstract void Initialize (Bomb bomb);
	public abstract void Interrupt ();
	public abstract void Resume ();

	private UnityEvent onDetonate;
	public UnityEvent OnDetonate {
		get {
			if (this.onDetonate == null) {
				this.onDetonate = new UnityEvent ();
			}
			return this.onDetonate;
		}
	}

	public virtual void Dispose () {
		this.gameObject.SetActive (false);
	}
}
