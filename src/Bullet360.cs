using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class <c>Bullet360</c> Spinning Bullet
/// running for bullet game objects,
/// which are projectiles launched by the
/// 360 objects, only the player
/// gets hit in this case, for now
/// </summary>
public class Bullet360 : MonoBehaviour {

    public float speed;                                 //Bullet speed         
    public int damage;                                  // Damage of the bullet
    public Vector3 Direction { get; set; }
    public GameObject Owner { get; set; }

    
    private Vector3 velocity;                           // Bullet velocity
    private Room room;                                  // Current Room
    private ParticleSystem[] particles;
    private bool is_being_destroyed;

    private void Start()
    {
        // Height is forced to 0.5 whatever the spawn height.
        Vector3 corrected_y_pos = transform.position; //corrected position
        particles = GetComponentsInChildren<ParticleSystem>();
        corrected_y_pos.y = 0.5f;
        transform.position = corrected_y_pos;
        room = LevelManager.Instance.CurrentRoom;
        this.MoveToPosition(this.Direction);
    }

    private void Update(){
        var move_amount = velocity * Time.deltaTime;
        var target_position = new Point(this.transform.position);
        // Destructible and indestructible tiles do not stop it. The flag stops removal from
        // repeating each frame during the delay.
        switch (room.GetTileType(target_position)) {
            case TileType.NONE:
            case TileType.WALL:
            case TileType.DOOR_CLOSED:
                if (!is_being_destroyed) {
                    DestroyBullet();
                }
                break;
            default:
                transform.position += move_amount;
                break;
        }
    }

    private void MoveToPosition (Vector3 direction) {
      velocity = direction * speed;
    }

    /// <summary>
    /// Particles stop and the collider turns off at once. The object lives 1 s longer so emitted
    /// particles can finish.
    /// </summary>
    private void DestroyBullet () {
        is_being_destroyed = true;
        for (int i = 0; i < particles.Length; i++ ) {
            particles[i].Stop ();
        }
        GetComponent<BoxCollider> ().enabled = false;
        Object.Destroy (this.gameObject, 1f);
    }

    void OnTriggerEnter(Collider collider)
    {
        //Check if the bullet is hitting an explodable object
        if (collider.gameObject.tag == "Explodable")
        {
            // Call the dispose method from it 
            collider.gameObject.SendMessage("Dispose", SendMessageOptions.DontRequireReceiver);
            // Receivers without Dispose are skipped; the bullet is removed either way.
            DestroyBullet();
            return;
        }

        // Not for the owner, and not for walls
        if (collider.gameObject != this.Owner &&
            collider.tag != "Bullet" &&
           collider.gameObject.tag == "Player")
        {
            // Get the script from the player
            // and give it back the damage
            var damaged_objects = new List<GameObject>();
            // Only the player is hit. The owner gets the victim, then this bullet, and handles the
            // damage itself.
            damaged_objects.Add(collider.gameObject);
            damaged_objects.Add(this.gameObject);
            Owner.SendMessage("OnBulletHit", damaged_objects, SendMessageOptions.DontRequireReceiver);
            DestroyBullet();
        }
    }
}
