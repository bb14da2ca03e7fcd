using UnityEngine;
using System.Collections.Generic;

public class BulletPlayerCollisionOnly : MonoBehaviour {

    public float speed;             //Bullet speed         
    public int damage;              //Bullet damage

    public Point Direction { get; set; }
    public GameObject Owner { get; set; }

    private Vector3 velocity;       // Bullet velocity
    private Room room;              // Current Room

    public List<GameObject> DamagedObjects { get; private set; }

    private void Start()
    {
        room = LevelManager.Instance.CurrentRoom;
        // Direction is a grid step mapped onto the XZ plane.
        this.MoveToPosition(new Vector3(this.Direction.x, 0, this.Direction.y));
    }

    void Update ()
    {
        var move_amount = velocity * Time.deltaTime;
        var target_position = new Point(this.transform.position);
        // Only WALL tiles remove it, so it crosses empty and destructible tiles.
        switch (this.room.GetTileType(target_position))
        {
            case TileType.WALL:
                Object.DestroyObject(this.gameObject);
                break;
            default:
                transform.position += move_amount;
                break;
        }
    }

    void MoveToPosition (Vector3 direction)
    {
        velocity = direction * speed;
    }

    void OnTriggerEnter(Collider collider )
    {
        //Check if the bullet is hitting an explodable object
        if (collider.gameObject.tag == "Explodable")
        {
            // Call the dispose method from it
            collider.gameObject.SendMessage("Dispose", SendMessageOptions.DontRequireReceiver);
            // Receivers without Dispose are skipped; the bullet is removed either way.
            Object.Destroy(this.gameObject);
            return;
        }

        // Not for the owner, and not for walls
        if (collider.gameObject != this.Owner &&
           collider.tag != "Bullet")
        {
            // Get the script from the player
            // and give it back the damage
            var damaged_objects = new List<GameObject>();
            // Every non-owner, non-bullet collider is reported to the owner as victim, then
            // bullet.
            damaged_objects.Add(collider.gameObject);
            damaged_objects.Add(this.gameObject);
            Owner.SendMessage("OnBulletHit", damaged_objects, SendMessageOptions.DontRequireReceiver);

            // Only destroy if enemy or player
            if (collider.gameObject.tag == "Enemy" || collider.gameObject.tag == "Player")
            {
                // Only enemies and the player remove the bullet. Other hits are reported but let
                // it continue.
                Object.Destroy(this.gameObject);
            }
        }
    }
}
