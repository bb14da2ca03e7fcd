/*
 * Holds the gatling gun's settings and the state its states share. currentDirection is where the
 * barrel points and targetDirection is where the player was found; the idle, track and shoot
 * states read and write both. Start picks a random first facing and enters idle. DamagedObjects
 * records what this gun has damaged in the current burst, and OnBulletHit checks it so an object
 * already recorded takes no further damage.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GatlingGunStateContext))]
public class GatlingGun : Enemy
{
    [Header("Enemy Specific Settings")]
    public Bullet bullet;
    public GameObject muzzle;
    public bool canShoot;
    public float coolDown;
    public float range;
    public float fireSpeed;
    public float turnTime;
    public int roundsPerShot;

    [HideInInspector]
    public Point currentDirection;
    [HideInInspector]
    public Point targetDirection;
    [HideInInspector]
    public Point GatlingGunTile;
    [HideInInspector]
    public Point targetTile;
    [HideInInspector]
    public Vector3 playerDirection;
    [HideInInspector]
    public ParticleSystem coolDownEffect;

    private GatlingGunStateContext stateContext;

    /// <summary>
    /// Created in Start and cleared by the shoot state at the start of each burst.
    /// </summary>
    public List<GameObject> DamagedObjects { get; private set; }

    protected override void Start()
    {
        base.Start();
        stateContext = GetComponent<GatlingGunStateContext>();
        coolDownEffect = GetComponentInChildren<ParticleSystem>();
        DamagedObjects = new List<GameObject>();
        currentDirection = PickInitialDirection();

        stateContext.SetInitialState(new GatlingGunIdle());
    }

    public void DyingSpecificBehavior()
    {
    }

    private Point PickInitialDirection()
    {
        // Random.Range with integers returns 0 to 3, each with a one-in-four chance; default only
        // shares case 0's result.
        int random = Random.Range(0, 4);
        switch (random)
        {
            case 0:
            default:
                return new Point(0, -1);
            case 1:
                return new Point(-1, 0);
            case 2:
                return new Point(0, 1);
            case 3:
                return new Point(1, 0);
        }
    }

    protected override void OnBulletHit(List<GameObject> message_data)
    {
        // message_data[0] is the object that was hit and message_data[1] is the bullet, whose
        // damage value is read.
        if (message_data[0] != null)
        {
            int damage = message_data[1].GetComponent<Bullet>().damage;

            if (DamagedObjects.Count != 0)
            {
                if (DamagedObjects.Contains(message_data[0]) == true)
                    return;
            }
            else
            {
                // A player takes damage through GetDamage with this gun as the source, and any
                // other Enemy loses health directly; either way the object is recorded.
                Player player = message_data[0].GetComponent<Player>();
                if(player != null)
                {
                    player.GetDamage(this, damage);
                    DamagedObjects.Add(message_data[0]);
                    return;
                }

                Enemy enemy = message_data[0].GetComponent<Enemy>();
                if(enemy != null)
                {
                    enemy.CurrentHealth -= damage;
                    DamagedObjects.Add(message_data[0]);
                }
            }
        }
    }
}
