using UnityEngine;

public class GatlingGunIdle : EnemyState<GatlingGun>
{
    public override void Enter()
    {
        // Re-arms the gun each time it returns to idle.
        Context.canShoot = true;
        Context.ChangeAnimationState("Idle", Context.currentDirection);
    }

    public override void Update()
    {
        CheckForPlayer();
    }

    private void CheckForPlayer()
    {
        //si esta en viewRange und misma direccion, Shoot en esa direccion!
        if (Context.IsOnSameLane(Context.Player.Tile, Context.viewRange))
        {
            Context.targetDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);

            // If the gun already faces the player, it fires at once. Otherwise it turns first
            // through Track.
            if (Context.currentDirection == Context.targetDirection)
            {
                ChangeState(new GatlingGunShoot());
            }
            else //si el jugador esta en viewRange, pero no en misma direccion, entonces se prepara para apuntar.
            {
                ChangeState(new GatlingGunTrack());
            }
        }
    }

    public override void Exit()
    {
        
    }
}
