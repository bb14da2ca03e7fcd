/*
 * Marks its tile BOMB and counts bombTimer down each frame. At 0 or less, or when disposed or when
 * OnBulletHit runs first, it explodes once with power 50 and no step delay, then frees the tile.
 */
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(AudioSource))]
public class NitroBomb : Explosive {
    CameraShake camShake;

    public float bombTimer = 1.5f;

    protected override void Start()
    {
        base.Start();
        camShake = GameObject.FindObjectOfType<CameraShake>();

        this.SetTileType(TileType.BOMB);
        Debug.LogWarning("TODO: Implement");
    }

    void Update()
    {
        bombTimer -= Time.deltaTime;

        if (!this.HasDetonated && bombTimer <= 0)
        {
            this.Explode();
        }
    }

    public void Explode()
    {
        if (!this.HasDetonated)
        {
            camShake.Shake(0.25f);
            GetComponentInChildren<SpriteRenderer>().enabled = false;
            AudioManager.Instance.Play(AudioTrigger.SUPER_EXPLOSION);
            this.Detonate(50, 0);
            this.SetTileType(TileType.FLOOR);
        }
    }

    /// <summary>
    /// After detonating, the final base disposal happens only once EndExplosion has cleared
    /// IsExploding and calls Dispose again.
    /// </summary>
    public override void Dispose()
    {
        if (!this.HasDetonated)
        {
            this.Explode();
        }
        else
        if (!this.IsExploding)
        {
            base.Dispose();
        }
    }

    void OnBulletHit(int damage)
    {
        if (!this.HasDetonated)
        {
            this.Explode();
        }
    }
}
