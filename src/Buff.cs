/*
 * Base for timed equipment. After a successful equip it starts a countdown coroutine on the scene
 * manager that reports the remaining fraction through OnProgress each frame. When the countdown
 * ends it consumes the item from the player's passive slot. OnProgress exists only while the
 * countdown runs: it is null before the first equip and again after expiry.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using Utility.Audio;

public abstract class Buff : EquipableItem
{
    public class UIProgressEvent : UnityEvent<float> { }

    public float duration;

    public UIProgressEvent OnProgress { get; private set; }

    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
    {
        if (base.Equip(player_data, currently_equiped_item, currently_equiped_amount))
        {
            OnProgress = new UIProgressEvent();
            LevelManager.Instance.SceneManager.StartCoroutine(Unequip(player_data, duration));
            return true;
        }
        return false;
    }

    private IEnumerator Unequip(PlayerData player_data, float delay)
    {
        float time = delay;
        while (time > 0f)
        {
            yield return null;
            time -= Time.deltaTime;
            // The reported fraction falls from near 1 toward 0; with delay 4 and 1 second left it
            // reports 0.25. The last frame can report a value below zero.
            OnProgress.Invoke(time / delay);
        }
        OnProgress.RemoveAllListeners();
        OnProgress = null;

        switch(itemClass.Value)
        {
            case ItemClass.Passive :
                player_data.Passive.Consume(this);
            break;

            default :
                // Any item class other than Passive throws when the timer runs out.
                throw new System.NotSupportedException();
        }
   }
}
