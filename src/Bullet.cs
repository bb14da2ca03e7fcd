/*
 * Moves a bullet each frame along its direction at its speed. It is destroyed as soon as its
 * current tile is empty, a wall, destructible, indestructible or a closed door. On a trigger with
 * an explosive, enemy or player it applies damage; on other tile behaviours it stops only if they
 * are solid. In both cases it runs DestroyRoutine. Each bullet owns a Chain, and DestroyRoutine
 * waits until the chain allows destruction before removing the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class <c>Bullet</c> Class
/// running for bullet game objects,
/// which are projectiles launched by the
/// enemies and the pple.
/// </summary>
public class Bullet : RoomBehaviour, IWeapon {

    public float speed;                                 //Bullet speed         
    public int damage;                                  // Damage of the bullet
    
    private Vector3 velocity;                           // Bullet velocity
    private Room room;

    public Point Direction { get; set; }
    public TileBehaviour Owner { get; set; }
    /// <summary>
    /// Returns the fixed value 1 rather than the damage field.
    /// </summary>
    public int Damage { get {
            return 1;
        }
    }
    public List<GameObject> DamagedObjects { get; private set; }
    public Chain Chain { get; private set; }

    protected override void Start () {
        base.Start();
        room = LevelManager.Instance.CurrentRoom;
        // Direction must be set before Start runs; its x and y map to world x and z.
        this.MoveToPosition(new Vector3(this.Direction.x, 0, this.Direction.y));
        // The chain is created with this bullet as its owner, and the Chain property is read-only
        // outside this class.
        this.Chain = new Chain(this);
    }

    void Update (){
        // Once DestroyRoutine marks the bullet disposed, it stops moving while it waits on the
        // chain.
        if (this.ItIsDisposed) {
            return;
        }
        var move_amount = velocity * Time.deltaTime;
        // Checks the tile the bullet currently occupies, not the one it is moving into.
        var target_position = new Point(this.transform.position);
        switch (this.room.GetTileType (target_position)) {
            case TileType.NONE:
            case TileType.WALL:
            case TileType.INDESTRUCTIBLE:
            case TileType.DESTRUCTIBLE:
            case TileType.DOOR_CLOSED:
                Object.DestroyObject(this.gameObject);
                break;
            default:
                transform.position += move_amount;
                break;
        }
    }

    void MoveToPosition (Vector3 direction) {
      velocity = direction * speed;
  }

    void OnTriggerEnter (Collider collider) {
        //Check if the bullet is hitting an explodable object
        if (this.ItIsDisposed || collider.gameObject == null || collider.gameObject == this.Owner.gameObject || collider.tag == "Bullet") {
            return;
        }

        var tile_behaviour = collider.gameObject.GetComponent<TileBehaviour>();
        if (tile_behaviour is Explosive || tile_behaviour is Enemy || tile_behaviour is Player) {
            tile_behaviour.GetDamage(this);
        } else {
            // Non-damageable tile behaviours stop the bullet only when they are solid; anything
            // else is passed through.
            switch (tile_behaviour.GetTileType()) {
                case TileType.INDESTRUCTIBLE:
                case TileType.DESTRUCTIBLE:
                case TileType.WALL:
                break;
                default:
                return;
            }
        }
        StartCoroutine(DestroyRoutine());
    }

    public IEnumerator DestroyRoutine() {
        // Disabling the collider prevents further trigger hits while the routine waits.
        GetComponent<Collider>().enabled = false;
        if (Chain.Owner == this) {
            this.ItIsDisposed = true;
            // Polled once per frame until every weapon in the chain has been destroyed.
            while (!Chain.TryDestroy()) {
                yield return null;
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Explicit implementations expose these inherited members through IWeapon, which is how Chain
    /// reads them.
    /// </summary>
    bool IWeapon.ItIsDestroyed { get { return this.ItIsDestroyed; } }
    Point IWeapon.Tile { get { return this.Tile; } }
}
