/*
 * Sits on a tile marked DESTRUCTIBLE so flames reach it, and detonates the first time it is
 * disposed, whether by damage or a bullet hit.
 */
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(AudioSource))]
public class ExplosiveBarrel : Explosive
{
    CameraShake camShake;

    protected override void Start()
    {
        base.Start();
        camShake = GameObject.FindObjectOfType<CameraShake>();

        // Marking the tile DESTRUCTIBLE lets flames reach it and set it off through
        // TryDetonateExplosive.
        if (GetTileType() == TileType.FLOOR)
        {
            SetTileType(TileType.DESTRUCTIBLE);
            Debug.LogWarning("TODO: Implement");
        }
    }

    void OnBulletHit(object bullet)
    {
        this.Dispose();
    }

    /// <summary>
    /// The first call shakes the camera, hides the sprite and detonates with Power, or with 1 when
    /// Power is 0, then frees the tile; a later call disposes only once the explosion has ended.
    /// </summary>
    public override void Dispose()
    {
        if (!this.HasDetonated)
        {
            camShake.Shake(0.25f);
            this.GetComponentInChildren<SpriteRenderer>().enabled = false;
            AudioManager.Instance.Play(AudioTrigger.SUPER_EXPLOSION, this.transform.position);
            if (this.Power == 0)
            {
                this.Detonate(1);
            }
            else
            {
                this.Detonate(this.Power);
            }
            this.SetTileType(TileType.FLOOR);
        }
        else
        if (!this.IsExploding)
        {
            base.Dispose();
        }
    }
}
