/*
 * Drops a trap prefab on the player's tile, initialises it with the player as owner, and plays a
 * drop sound. DropTrap clears isDroppingATrap before its first yield. StartCoroutine runs it up to
 * that point at once, so the guard is already clear when Use returns, and another Use is accepted
 * right away.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class Traps : SpecialItem {

    private bool isDroppingATrap;
    public GameObject trapPrefab;
    private void OnEnable()
    {
        isDroppingATrap = false;
    }

    public override bool Use(Player player)
    {
        if (!isDroppingATrap)
        {
            isDroppingATrap = true;
            player.StartCoroutine(DropTrap(player));
            return true;
        }

        return false;
    }

    IEnumerator DropTrap(Player player)
    {
        // The trap is placed at height 0 at the player's grid coordinates, with x and y mapped to
        // world x and z.
        GameObject trap_instance = (GameObject)Instantiate(trapPrefab, new Vector3(player.Tile.x, 0, player.Tile.y), Quaternion.identity);
        AudioManager.Instance.Play(AudioTrigger.PLAYER_DROP_TRAP);
        trap_instance.GetComponent<Trap>().Initialize(player.gameObject, player.Tile, 1, true, true, true);
        isDroppingATrap = false;
        yield return 0;
    }
}
