/*
 * Sets up the evil goat enemy on start: it takes boss status from its room, caches its state
 * context and gives it a first state, idle or roam, while bullet hits are ignored. DoHeadButt
 * shoves a bomb lying on the tile ahead and raises ItHeadButtedBomb when it does.
 */
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(EvilGoatStateContext))]
public class EvilGoat : Enemy
{
    [Header("Enemy Specific Settings")]
    public float chargeSpeed;
    public GameObject childGoatPrefab;
    public float footstepSoundFrequency;

    private EvilGoatStateContext stateContext;

    public float DashSpeed { get { return chargeSpeed; } }

    /// <summary>
    /// False after Start; only DoHeadButt sets it, and nothing in this class clears it again.
    /// </summary>
    public bool ItHeadButtedBomb { get; private set; }
    protected override void Start()
    {
        base.Start();

        // The Evil Goat of a boss room is that room's boss.
        itIsBoss = Room.ItIsBossRoom;
        stateContext = GetComponent<EvilGoatStateContext>();
        ItHeadButtedBomb = false;

        // Random.Range with integers excludes 100, so values 51 to 99 start idle (49 chances in
        // 100) and 0 to 50 start roaming.
        if (Random.Range(0, 100) > 50)
        {
            stateContext.SetInitialState(new EvilGoatIdle());
        }
        else
        {
            stateContext.SetInitialState(new EvilGoatRoam());

        }
    }

    protected override void OnBulletHit(System.Collections.Generic.List<GameObject> message_data)
    {
    }

    public void DoHeadButt()
    {
        // The tile ahead is the current tile plus the movement direction, so the check follows the
        // way the goat is moving, not where the player is.
        Point tile_front = Tile + MovementDirection;
        GameObject tile = Room.GetTileInstance(tile_front.x, tile_front.y);
        if (tile != null)
        {
            Bomb bomb_ahead = tile.GetComponent<Bomb>();
            if (bomb_ahead != null)
            {
                // The bomb is pushed in the goat's own movement direction.
                bomb_ahead.Push(MovementDirection);
                AudioManager.Instance.Play(AudioTrigger.EVILGOAT_HIT_BOMB);
                ItHeadButtedBomb = true;
            }
        }
    }
}
