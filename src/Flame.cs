/*
 * Burns one grid cell for the length of its animation. During the first quarter the tile reads
 * HAZARD and the collider forwards hits to the parent explosive's DoDamage. After that the
 * collider is off and the override removed, and at the end of the animation Dispose runs, which
 * the parent hears through onDispose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Flame : TileGridBehaviour
{
    public Explosive parent;

    Animator animator;

    protected override void Awake()
    {
        base.Awake();

        this.animator = GetComponentInChildren<Animator>();
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine(this.Burn());
    }

    bool isBurning = false;
    IEnumerator Burn()
    {
        this.isBurning = true;

        this.OverrideTileType(TileType.HAZARD);

        while (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.25f)
        {
            yield return null;
        }

        this.GetComponent<Collider>().enabled = false;

        // The override is removed only if the tile still reads HAZARD.
        if (this.GetTileType() == TileType.HAZARD)
        {
            RemoveOverrideTileType();
        }
        this.isBurning = false;

        while (this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return 0;
        }

        this.Dispose();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == this.parent.gameObject)
        {
            return;
        }

        parent.DoDamage(other.gameObject);
    }

    protected override void OnDestroy()
    {
        StopAllCoroutines();

        // Clears the HAZARD override if the flame is destroyed mid-burn.
        if (this.isBurning && this.GetTileType() == TileType.HAZARD)
        {
            RemoveOverrideTileType();
        }
    }
}
