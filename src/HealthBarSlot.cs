/*
 * Shows or hides a slot's filled icon, and reads that state back.
 */
using UnityEngine;

public class HealthBarSlot : MonoBehaviour
{
    public GameObject filled_icon;

    public bool IsFilled
    {
        get
        {
            return this.filled_icon.activeSelf;
        }
    }

    public void SetFilled(bool is_filled)
    {
        this.filled_icon.SetActive(is_filled);
    }

}
