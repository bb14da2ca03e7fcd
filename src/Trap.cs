using UnityEngine;

/// <summary>
/// A trap on one tile, dropped by its owner. The first player or enemy it may hurt that walks into
/// it takes its damage, credited to the owner, and the trap is used up.
/// </summary>
public class Trap : MonoBehaviour
{
	private GameObject owner;
	private int damage;
	private bool itHurtsPlayers;
	private bool itHurtsEnemies;
	private bool itSparesOwner;

	/// <summary>
	/// it_spares_owner lets the owner cross its own trap, which it stands on when dropping it.
	/// </summary>
	public void Initialize(GameObject owner, Point tile, int damage, bool it_hurts_players, bool it_hurts_enemies, bool it_spares_owner)
	{
		this.owner = owner;
		this.damage = damage;
		this.itHurtsPlayers = it_hurts_players;
		this.itHurtsEnemies = it_hurts_enemies;
		this.itSparesOwner = it_spares_owner;
		this.transform.position = new Vector3(tile.x, 0, tile.y);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (this.itSparesOwner && other.gameObject == this.owner)
		{
			return;
		}

		TileBehaviour victim = other.GetComponent<TileBehaviour>();
		if ((victim is Player && this.itHurtsPlayers) || (victim is Enemy && this.itHurtsEnemies))
		{
			victim.GetDamage(this.owner.GetComponent<TileBehaviour>(), this.damage);
			Destroy(this.gameObject);
		}
	}
}
