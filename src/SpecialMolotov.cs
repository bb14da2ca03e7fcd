/*
 * Special-slot version of the molotov throw: the throw range grows while the special button is
 * held. Use locks input and starts Throw, guarded by isThrowing. Throw steps a target marker
 * outward from two tiles ahead, up to maxTileRange extra tiles. It then plays the ThrowStart and
 * ThrowEnd clips, spawns the molotov between them, returns to Idle and restores input.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class SpecialMolotov : SpecialItem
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
        // The step interval starts at 0.1 s and loses 7.5% after each step until it drops below
        // 0.075 s: 0.1, 0.0925, 0.0856, 0.0791, 0.0732.
        float target_shift_interval = 0.1f;
        float current_target_shift_time = 0f;
        int current_target_offset = 0;

        Point target_tile = player.Tile;
        Point player_direction = player.GetDirection();

        // The first target is two tiles ahead; facing (1, 0) from tile (4, 4) it is (6, 4).
        target_tile += (player_direction * 2);

        GameObject visual_target = CreateTargetMark(player, target_tile);

        player.ChangeAnimationState("ThrowAim", player.GetDirection());
        // Aiming ends when the special button is released or the target has moved maxTileRange
        // tiles past its start.
        while (player.PlayerActions.UseSpecial.IsPressed && current_target_offset < maxTileRange)
        {
            current_target_shift_time += Time.deltaTime;
            if (current_target_shift_time >= target_shift_interval)
            {
                target_tile += player_direction;
                AudioManager.Instance.Play(AudioTrigger.MOLOTOV_TARGET);
                visual_target.transform.position = new Vector3(target_tile.x, 0.5f, target_tile.y);
                current_target_offset++;
                // Resetting to zero makes the timer count a fresh interval for the next step.
                current_target_shift_time = 0f;
                if (target_shift_interval > 0.075f)
                {
                    target_shift_interval -= (target_shift_interval * 0.075f);
                }
            }
            yield return null;
        }

        // Finishes the interval already under way; if a step just happened, this waits a full
        // interval.
        yield return new WaitForSeconds(target_shift_interval - current_target_shift_time);
        Destroy(visual_target);
        player.ChangeAnimationState("ThrowStart", player.GetDirection());
        // Waits for the length of the clip the animator is now playing, which is ThrowStart here
        // and ThrowEnd after the spawn.
        yield return new WaitForSeconds(player.animator.CurrentAnimationClip.length);
        player.ChangeAnimationState("ThrowEnd", player.GetDirection());
        // The molotov is created at the start of ThrowEnd, before that clip's wait.
        SpawnMolotov(player, target_tile, player_direction);
        yield return new WaitForSeconds(player.animator.CurrentAnimationClip.length);
        player.ChangeAnimationState("Idle", player.GetDirection());
        player.ReactivateMovement(Player.InputFlags.All);
        isThrowing = false;
    }

    private GameObject CreateTargetMark(Player player, Point target_tile)
    {
        // Spawned at the muzzle and parented to the player, then moved over the target tile at
        // height 0.6; aiming steps later place it at 0.5.
        GameObject visual_target = Instantiate(visualTargetPrefab, player.playerMuzzle.transform.position, player.transform.rotation) as GameObject;
        visual_target.transform.parent = player.transform;
        visual_target.transform.position = new Vector3(target_tile.x, 0.6f, target_tile.y);
        return visual_target;
    }

    private void SpawnMolotov(Player player, Point target_tile, Point initial_direction)
    {
        // A disabled player component gets no molotov, though the rest of Throw still restores
        // input and clears isThrowing.
        if (player.enabled)
        {
            Molotov molotov = Instantiate(molotovPrefab, player.transform.position, Quaternion.identity) as Molotov;
            // Starts from the player's current tile, passing the player's flame count.
            molotov.Initialize(player, player.Tile, (int)player.Data.Bomb.FlameCount);
            molotov.direction = initial_direction;
            molotov.TargetTile = target_tile;
            AudioManager.Instance.Play(AudioTrigger.MOLOTOV_USE);
        }
    }
}
