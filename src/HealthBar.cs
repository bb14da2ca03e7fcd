/*
 * Draws health as a row of slot prefabs under this transform, with the first FilledSlotCount of
 * them marked filled. SlotCount adds or destroys slots at the end of the row, and FilledSlotCount
 * clamps its value and refreshes every slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthBar : MonoBehaviour
{
    public HealthBarSlot slotPrefab;

    int filledSlotCount;

    public int SlotCount
    {
        get
        {
            return this.slotTable.Count;
        }
        set
        {
            // A positive difference appends slots and a negative one removes them from the end,
            // one at a time.
            int difference = value - this.slotTable.Count;
            if (difference < 0)
            {
                // Remove slots
                for (int i = 0; i < -difference; ++i)
                {
                    this.RemoveSlot();
                }
            }
            else if (difference > 0)
            {
                // Add slots
                for (int i = 0; i < difference; ++i)
                {
                    this.AddSlot();
                }
            }
        }
    }


    public int FilledSlotCount
    {
        get
        {
            return this.filledSlotCount;
        }
        set
        {
            // Clamped to the slot count: 7 becomes 5 with five slots, and -2 becomes 0.
            this.filledSlotCount = Mathf.Max(Mathf.Min(value, slotTable.Count), 0);
            this.UpdateFilledSlots();
        }
    }

    List<HealthBarSlot> slotTable = new List<HealthBarSlot>();

    public void Initialize(int slot_count, int filled_slot_count)
    {
        for(int i = 0; i < slot_count; ++i)
        {
            // Only adds slots until there are slot_count of them; a longer existing row keeps its
            // extra slots.
            if (this.slotTable.Count <= i)
            {
                this.AddSlot();
            }
        }
        this.filledSlotCount = Mathf.Max(Mathf.Min(filled_slot_count, this.slotTable.Count), 0);
        this.UpdateFilledSlots();
    }

    public void AddSlot()
    {
        HealthBarSlot slot = Instantiate<HealthBarSlot>(this.slotPrefab);
        // With false, the slot keeps its prefab's local layout instead of its world position.
        slot.transform.SetParent(this.transform, false);
        this.slotTable.Add(slot);
    }

    public void RemoveSlot()
    {
        int index = this.slotTable.Count - 1;
        HealthBarSlot slot = this.slotTable[index];
        this.slotTable.RemoveAt(index);
        Destroy(slot.gameObject);
    }

    void UpdateFilledSlots()
    {
        // The two loops share i, so the second picks up where the filled run ends and reaches the
        // last slot.
        int i = 0;
        // Activate all filled icons
        for (; i < this.filledSlotCount; ++i)
        {
            this.slotTable[i].SetFilled(true);
        }

        // Deactivate all unfilled icons
        for (; i < this.slotTable.Count; ++i)
        {
            this.slotTable[i].SetFilled(false);
        }
    }
}
