using UnityEngine;
using Utility.Audio;

public class GatlingGunCooldown : State<GatlingGun>
{
    private float timeToCoolDown; //timer cooldown

    public override void Enter()
    {
        timeToCoolDown = Context.coolDown;
        // Particles play for the whole cooldown and stop just before the return to idle.
        Context.coolDownEffect.Play();

        AudioManager.Instance.Play(AudioTrigger.GATLINGGUN_COOLDOWN);
        Context.ChangeAnimationState("Cooldown", Context.currentDirection);
    }

    public override void Update()
    {
        //se empieza a "enfriar"
        if(!Context.canShoot)
        {
            // canShoot is false on entry from Shoot. Idle sets it true again.
            timeToCoolDown -= Time.deltaTime;
            if (timeToCoolDown <= 0) //si el timer se acaba, pues a prepararse para disparar de nuevo!
            {
                Context.coolDownEffect.Stop();
                ChangeState(new GatlingGunIdle());
            }
        }
    }

    public override void Exit()
    {
    }
}
