using UnityEngine;

namespace Assets.Scripts.Item.Items.Equipment.Passive.Buffs
{
    /// <summary>
    /// Uses only the EquipableItem defaults, so equipping always succeeds.
    /// </summary>
    public class Diarrhea : EquipableItem
    {
       
    }
}
