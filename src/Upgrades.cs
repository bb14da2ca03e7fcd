/*
 * Holds upgrade prices and per-upgrade stat increments in a lazily created singleton. Every price
 * starts at 50 and SetUpgradesPrices resets them to that value.
 */
using UnityEngine;

public class Upgrades 
{
    private static Upgrades _instance;

    /// <summary>
    /// The constructor is private, so Instance is the only way to get an object. Its values are the
    /// starting prices and increments.
    /// </summary>
    private Upgrades()
    {
        //upgrade prices
        SpeedPrice = 50;
        DamagePrice = 50;
        FlamePrice = 50;
        HealthPrice = 50;
        BombsPrice =  50;
        //player increase amounts
        SpeedIncrease = 1;
        DamageIncrease = 10;
        FlameIncrease = 1;
        HealthIncrease = 1;
        BombsIncrease = 1;

    }
   
    public static Upgrades Instance
    {
        get 
        {
           if (_instance == null)
                {
                    // The object is created on first access and shared by every later caller, so a
                    // change made through any reference affects all users.
                    _instance = new Upgrades();
                }
                return _instance;
        }
    }
   
    public int SpeedPrice { get; set; }
    public int DamagePrice { get; set; }
    public int FlamePrice { get; set; }
    public int HealthPrice { get; set; }
    public int BombsPrice { get; set; }

    public float SpeedIncrease { get; set; }
    public float DamageIncrease { get; set; }
    public float FlameIncrease { get; set; }
    /// <summary>
    /// HealthIncrease is the only increment stored as an int. The others are floats.
    /// </summary>
    public int HealthIncrease { get; set; }
    public float BombsIncrease { get; set; }

    /// <summary>
    /// Resets only the five prices. Any changes made to the increments stay in place.
    /// </summary>
    public void SetUpgradesPrices()
    {
        SpeedPrice = 50;
        DamagePrice = 50;
        FlamePrice = 50;
        HealthPrice = 50;
        BombsPrice =  50;
    }
}
