/*
 * Turret boss part that marks the floor tile under it as a hazard every frame. When a flame hits
 * it, it turns red and lowers the boss's basePartsCounter.
 */
using UnityEngine;

public class TurretBossPillar : MonoBehaviour {
    Room room;

    // Use this for initialization
    void Start () {
        room = LevelManager.Instance.CurrentRoom;
    }
	
	// Update is called once per frame
	void Update () {
        // Only FLOOR tiles are changed, so any other tile type under the pillar stays as it is.
        Point currTile = new Point(transform.position);
        if (room.GetTileType(currTile) == TileType.FLOOR) {
            room.SetTileType(currTile, TileType.HAZARD);
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "Flame") {
            GetComponent<Renderer>().material.color = Color.red;
            // The TurretBoss is looked up on the grandparent transform; each Flame-tagged collider
            // that enters lowers the counter by one.
            transform.parent.parent.GetComponent<TurretBoss>().basePartsCounter--;
        }
    }
}
