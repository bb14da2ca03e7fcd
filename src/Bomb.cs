/*
 * Bombs are placed on the grid, counted down by one of three detonation components and then
 * exploded. Start registers each bomb in the shared static list and picks the component from the
 * fuse type. It then initializes that component and subscribes Explode to its OnDetonate event.
 * Explode runs only once: it disposes the component, leaves the list, shakes the camera, plays the
 * sound, hides the sprites and calls the inherited Detonate. Push pauses the component and slides
 * the bomb one tile per coroutine until something blocks it. OnDestroy unsubscribes and refunds a
 * bomb to its player if it never went off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Utility.Audio;
using Utility;

/// <summary>
/// Class <c>Bomb</c> class that can
/// be placed on the map and act as a blast
/// radius for other obstacles to be destroyed
/// </summary>
public class Bomb : Explosive {

    /// <summary>
    /// Every bomb joins this list in Start and leaves it when it explodes or is destroyed.
    /// </summary>
    private static List<Bomb> bombTable;
    /// <summary>
    /// Created lazily, so callers that run before any bomb's Start get an empty list rather than
    /// null.
    /// </summary>
    public static List<Bomb> BombTable {
        get {
            if (Bomb.bombTable == null) {
                Bomb.bombTable = new List<Bomb>();
            }
            return Bomb.bombTable;
        }
    }

    public Transform bombTransform;
    public SimpleAnimatorController fuseAnimatorController;

    public FuseType fuseType;
    public FuseType Fuse {
        get {
            return this.fuseType;
        }
    }

    /// <summary>
    /// Set by Push so that a second push cannot start another slide coroutine.
    /// </summary>
    public bool isMoving { get; private set; }

    public BombDetonationTechnique fuse;
    public BombDetonationTechnique timer;
    public BombDetonationTechnique detonator;
    /// <summary>
    /// The component chosen in Start; its OnDetonate event is what calls Explode.
    /// </summary>
    private BombDetonationTechnique bombDetonationTechnique;

    private CameraShake camShake;

    public int damagePerHit = 1; //base bomb is meant to destroy normal obstacles in one hit
    public int TimerTicks { get; set; }

    protected override void Start () {
        base.Start();

        OverrideTileType(TileType.BOMB);
        camShake = LevelManager.Instance.CameraShake;

        // DETONATOR picks detonator and TIMER picks timer; every other value, including the SHORT
        // and LONG that BombFuse reads, falls to the fuse.
        switch (Fuse)
        {
            case FuseType.DETONATOR:
                bombDetonationTechnique = detonator;
                break;

            case FuseType.TIMER:
                bombDetonationTechnique = timer;
                break;

            default:
                //Case normal bomb
                bombDetonationTechnique = fuse;
                break;
        }

        // The shown components start coroutines here that yield before invoking OnDetonate, so
        // subscribing on the next line still catches the event.
        bombDetonationTechnique.Initialize(this);
        bombDetonationTechnique.OnDetonate.AddListener(this.Explode);
        if (Bomb.bombTable == null) {
            Bomb.bombTable = new List<Bomb>();
        }
        Bomb.bombTable.Add(this);
    }

    private void Explode () {
        // Explode is reached from the component's event, Dispose, bullet and close-range hits, and
        // Push, so this guard makes repeated calls harmless.
        if (this.HasDetonated) { return; }
        if (this.bombDetonationTechnique != null) {
           this.bombDetonationTechnique.Dispose();
        }
        Bomb.bombTable.Remove(this);
        camShake.Shake(0.25f);
        AudioManager.Instance.Play(AudioTrigger.BOMB_EXPLOSION);
        foreach (var sprite_renderer in this.GetComponentsInChildren<SpriteRenderer>()) {
            sprite_renderer.enabled = false;
        }
        RemoveOverrideTileType ();
        Detonate (Power, 0.01f, false);
    }

    /// <summary>
    /// An undetonated bomb explodes first; base disposal runs only once it has detonated and
    /// IsExploding reports false.
    /// </summary>
    public override void Dispose() {
        if (!HasDetonated) {
            Explode();
        }
        else if (!IsExploding) {
            base.Dispose();
        }
    }

    public void Push(Point direction)
    {
        // Pushes that arrive while sliding are ignored; Interrupt halts the fuse or timer
        // countdown for the slide.
        if (!this.isMoving) {
            this.isMoving = true;
            RemoveOverrideTileType ();
            bombDetonationTechnique.Interrupt ();
            StartCoroutine(this.MoveInDirection(direction));
        }
    }

    protected override void OnDestroy () {
        if (this.bombDetonationTechnique != null) {
            this.bombDetonationTechnique.OnDetonate.RemoveListener(this.Explode);
        }
        // A bomb removed without exploding returns one BOMB_AVAILABLE to the player who spawned
        // it.
        if (!this.HasDetonated) {
            if (this.bombDetonationTechnique != null) {
                this.bombDetonationTechnique.Dispose();
            }
            if (ItWasSpawnedByPlayer) {
                AdventureData.Instance.GetPlayerData(this.PlayerId).IncreaseValue(PropertyType.BOMB_AVAILABLE, 1);
            }
        }
        // Uses the property rather than the field, so this works even if Start never created the
        // list.
        Bomb.BombTable.Remove(this);
        base.OnDestroy();
    }

    /// <summary>
    /// The damage amount is ignored; any bullet hit sets the bomb off.
    /// </summary>
    private void OnBulletHit(int damage) {
        if (!this.HasDetonated)
        {
            this.Explode();
        }
    }

    private void OnCloseRangeHit(int damage) {
        if (!this.HasDetonated)
        {
            this.Explode();
        }
    }

    /// <summary>
    /// Each call moves the bomb one tile and then starts a fresh coroutine for the next tile; the
    /// chain ends only in Explode.
    /// </summary>
    private IEnumerator MoveInDirection (Point direction) {
        Point target = this.Tile + direction;

        Enemy enemy = Enemy.FindEnemy(Tile);
        // The bomb explodes in place if it is on the player's tile or if a FirePatch enemy stands
        // on it.
        if (this.Tile == LevelManager.Instance.Player.Tile) {
            Explode();
        } else if (enemy != null && enemy is FirePatch) {
            Explode();
        } else {
            // A blocking tile ahead ends the slide with an explosion on the current tile.
            switch (TileGrid.GetTileType(target.x, target.y)) {
                case TileType.NONE:
                case TileType.WALL:
                case TileType.INDESTRUCTIBLE:
                case TileType.DESTRUCTIBLE:
                case TileType.BLOCKED:
                    Explode();
                    yield break;
            }

            Vector3 from = new Vector3(Tile.x, 0, Tile.y);
            Vector3 to = new Vector3(target.x, 0, target.y);
            float time = 0;
            while (time < 1) {
                yield return null;
                // Multiplying by 10 makes each tile take about 0.1 s; the overshoot past 1 is
                // corrected by setting the position to the target afterwards.
                time += Time.deltaTime * 10;
                transform.position = Vector3.Lerp(from, to, time);
            }
            transform.position = to;
            // The grid tile is updated only after arriving, so the next step's checks use the new
            // tile.
            this.Tile = new Point(transform.position);

            StartCoroutine(MoveInDirection(direction));
        }
    }
}
