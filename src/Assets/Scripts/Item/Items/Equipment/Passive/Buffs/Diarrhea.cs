using UnityEngine;

namespace Assets.Scripts.Item.Items.Equipment.Passive.Buffs
{
    /// <summary>
    /// Uses only the Buff defaults: held in the passive slot for duration seconds, then consumed.
    /// </summary>
    public class Diarrhea : Buff
    {
       
    }
}
