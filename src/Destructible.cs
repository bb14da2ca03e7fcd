/*
 * Gives a breakable tile object its lifecycle. On wake, it randomly mirrors its sprite. The first
 * Dispose raises onDispose, drops a random debris detail on its tile, plays the "Destroy"
 * animation and child particles, and destroys the GameObject once the clip ends. When that
 * destruction happens, OnDestroy turns the tile back into FLOOR. The isDisposed flag makes
 * repeated Dispose calls do nothing and marks whether destruction came through disposal.
 */
using System.Collections;
using UnityEngine;

public class Destructible : TileGridBehaviour
{
    protected override void Awake()
    {
        base.Awake();

        SpriteRenderer sprite_renderer = this.GetComponentInChildren<SpriteRenderer>();
        Vector3 local_scale = sprite_renderer.transform.localScale;

        // The integer overload of Random.Range returns 0 or 1, so about half the instances flip
        // horizontally by negating the x scale.
        local_scale.x *= (UnityEngine.Random.Range(0, 2) == 0) ? -1 : 1;

        sprite_renderer.transform.localScale = local_scale;
    }

    public override bool ChangeTileType(TileType other_tile_type, bool dispose = true)
    {
        // The base change still happens, but callers always get false from this override, whatever
        // the base returned.
        base.ChangeTileType(other_tile_type, dispose);

        return false;
    }

    public override void Dispose()
    {
        if (!this.isDisposed)
        {
            this.isDisposed = true;

            // Play dispose animations.
            this.StartCoroutine(PlayDestroySequence());
        }
    }

    protected override void OnDestroy()
    {
        if (this.isDisposed)
        {
            // Only disposed objects clear their tile. A destruction without a prior Dispose leaves
            // the tile type as it was.
            this.SetTileTypeUnsafe(TileType.FLOOR);
        }
    }

    private IEnumerator PlayDestroySequence()
    {
        // Listeners hear about the disposal straight away, before any animation or delay.
        this.onDispose.Invoke(this);

        this.AddDebris(this.Tile);

        SimpleAnimatorController animator_controller = this.GetComponent<SimpleAnimatorController>();
        ParticleSystem[] particle_system = this.GetComponentsInChildren<ParticleSystem>();

        if (animator_controller != null)
        {
            animator_controller.Play("Destroy", 0, float.NegativeInfinity);

            if (particle_system.Length != 0)
            {
                for (int i = 0; i < particle_system.Length; ++i)
                {
                    particle_system[i].Play();
                }
            }

            // The wait lasts one clip length. Without an animator controller, or with no current
            // clip, the object is destroyed in the same frame.
            if (animator_controller.CurrentAnimationClip != null)
                yield return new WaitForSeconds(animator_controller.CurrentAnimationClip.length);
        }

        Object.Destroy(this.gameObject);
    }

    private void AddDebris(Point tile)
    {
        if (this.debrisPrefabTable != null && this.debrisPrefabTable.Length > 0)
        {
            TileBehaviour debris_ground_prefab;

            // A random slot is picked. A null slot means this destruction leaves no debris.
            if ((debris_ground_prefab = debrisPrefabTable[UnityEngine.Random.Range(0, debrisPrefabTable.Length)]) != null)
            {
                Room room = LevelManager.Instance.CurrentRoom;
                // The debris is spawned as a DETAIL at the same tile and registered with the
                // room's detail spawners, so the room keeps track of it after this object is gone.
                SpawnSingle debris_ground = new SpawnSingle(SpawnableType.DETAIL, tile);

                debris_ground.Initialize(room, debris_ground_prefab);
                debris_ground.Spawn(room, null);

                room.AddDetailSpawner(debris_ground);
            }
        }
    }

    public TileBehaviour[] debrisPrefabTable;
    private bool isDisposed;
}
