/*
 * Throws a molotov along the player's facing direction, at a range chosen by how long the bomb
 * button is held. Use locks input and starts Throw, guarded by isThrowing. Throw moves a target
 * marker outward while the button stays down, then plays the throw animations, spawns the molotov
 * and restores input. The target starts two tiles ahead and can advance at most maxTileRange more
 * tiles.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class Molotovs : ActiveItem
{
    public Molotov molotovPrefab;
    public int maxTileRange;
    private bool isThrowing;
    public GameObject visualTargetPrefab;

    private void OnEnable()
    {
        isThrowing = false;
    }

    public override bool Use(Player player)
    {
        if (!isThrowing)
        {
            isThrowing = true;
            player.DisableMovement(Player.InputFlags.All, true);
            player.StartCoroutine(Throw(player));
            return true;
        }
        return false;
    }

    IEnumerator Throw(Player player)
    {
        // The interval between target steps shrinks by 7.5% after each step while it is above
        // 0.075 s: 0.1, 0.0925, 0.0856, 0.0791, then 0.0732, where it stays.
        float target_shift_interval = 0.1f;
        float current_target_shift_time = 0f;
        int current_target_offset = 0;

        Point target_tile = player.Tile;
        Point player_direction = player.GetDirection();

        target_tile += (player_direction * 2);

        GameObject visual_target = CreateTargetMark(player, target_tile);

        player.ChangeAnimationState("ThrowAim", player.GetDirection());
        // Releasing the button or reaching maxTileRange ends aiming; with maxTileRange 0 the
        // target stays two tiles ahead.
        while (player.PlayerActions.UseBomb.IsPressed && current_target_offset < maxTileRange)
        {
            current_target_shift_time += Time.deltaTime;
            if (current_target_shift_time >= target_shift_interval)
            {
                target_tile += player_direction;
                AudioManager.Instance.Play(AudioTrigger.MOLOTOV_TARGET);
                visual_target.transform.position = new Vector3(target_tile.x, 0.5f, target_tile.y);
                current_target_offset++;
                current_target_shift_time = 0f;
                if (target_shift_interval > 0.075f)
                {
                    target_shift_interval -= (target_shift_interval * 0.075f);
                }
            }
            yield return null;
        }

        // Waits out the rest of the current step before throwing; if the target has just advanced,
        // this is a full interval.
        yield return new WaitForSeconds(target_shift_interval - current_target_shift_time);
        Destroy(visual_target);
        player.ChangeAnimationState("ThrowStart", player.GetDirection());
        // Each animation stage waits for the length of the clip the animator is now playing.
        yield return new WaitForSeconds(player.animator.CurrentAnimationClip.length);
        player.ChangeAnimationState("ThrowEnd", player.GetDirection());
        // The molotov is spawned at the start of ThrowEnd, before that clip's wait.
        SpawnMolotov(player, target_tile, player_direction);
        yield return new WaitForSeconds(player.animator.CurrentAnimationClip.length);
        player.ChangeAnimationState("Idle", player.GetDirection());
        player.ReactivateMovement(Player.InputFlags.All);
        isThrowing = false;
    }

    private GameObject CreateTargetMark(Player player, Point target_tile)
    {
        // Created at the muzzle, then parented to the player and placed over the target tile at
        // height 0.6. Steps while aiming move it to height 0.5.
        GameObject visual_target = Instantiate(visualTargetPrefab, player.playerMuzzle.transform.position, player.transform.rotation) as GameObject;
        visual_target.transform.parent = player.transform;
        visual_target.transform.position = new Vector3(target_tile.x, 0.6f, target_tile.y);
        return visual_target;
    }

    private void SpawnMolotov(Player player, Point target_tile, Point initial_direction)
    {
        // If the player component is disabled no molotov is spawned, but the animations still play
        // and input is still restored.
        if (player.enabled)
        {
            Molotov molotov = Instantiate(molotovPrefab, player.transform.position, Quaternion.identity) as Molotov;
            // The molotov starts from the player's current tile, using the player's flame count as
            // its third argument.
            molotov.Initialize(player, player.Tile, (int)player.Data.Bomb.FlameCount);
            molotov.direction = initial_direction;
            molotov.TargetTile = target_tile;
            AudioManager.Instance.Play(AudioTrigger.MOLOTOV_USE);
        }
    }
}
