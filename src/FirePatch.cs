/*
 * Makes a fire patch a single-use hazard that marks its tile as blocked for enemies while it
 * exists. Start records the tile's original type and overwrites it with BLOCKS_ENEMY, and
 * OnDestroy writes the recorded type back. Damaging the player also drains the patch's whole
 * health.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(FirePatchStateContext))]
public class FirePatch : Enemy
{
    private FirePatchStateContext stateContext;
    public int attackDamage;
    public Sprite[] flameSprites;

    protected override void Awake()
    {
        // Set before base.Awake so the base setup already sees these values.
        itRegisters = false;
        // NONE marks that no tile was overwritten, as when the position is not a valid grid index,
        // so OnDestroy then leaves the grid alone.
        baseTiletype = TileType.NONE;
        base.Awake();
        
    }

    int tileIndex;
    TileType baseTiletype;

    protected override void Start()
    {
        base.Start();
        stateContext = GetComponent<FirePatchStateContext>();
        stateContext.SetInitialState(new FirePatchIdle());
        if(Room.MainGrid.IsValidIndex(Tile.x, Tile.y, out tileIndex))
        {
            baseTiletype = Room.MainGrid.TileTable[tileIndex];
            Room.MainGrid.TileTable[tileIndex] = TileType.BLOCKS_ENEMY;
        }
    }

    protected override void OnBulletHit(List<GameObject> message_data)
    {
        //  No hace nada, es un patch de fuego...
    }

    protected override void damagePlayer()
    {
        // The full maxHealth is subtracted right after the base damage, so health drops to zero or
        // below even from a full bar.
        base.damagePlayer();
        // Es de un solo uso.
        CurrentHealth -= maxHealth;
    }

    protected override void OnDestroy()
    {
        if(baseTiletype != TileType.NONE)
        {
            // Restores the grid before the base cleanup runs.
            Room.MainGrid.TileTable[tileIndex] = baseTiletype;
        }
        base.OnDestroy();
    }
}
