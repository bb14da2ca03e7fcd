/*
 * Changes one named property by amount when used: positive amounts increase it and negative ones
 * decrease it by their size. The change is tried on the player's data first and, if that reports
 * false, on the adventure data. On success the special slot can be reset and a sound plays. On
 * failure in battle mode a FULL! text appears over the player.
 */
using UnityEngine;
using Utility.Audio;
using Utility.Serialization;

public class SpecialPropertyModifier : SpecialItem
{
    [StringSerializableEnum]
    public StringSerializedPropertyType propertyToModify;
    public AudioTrigger audioTrigger;
    public int amount;
    public bool disposeOnUse;


    public override bool Use(Player player)
    {
        bool success = Apply(player.Data);
        if(success == true )
        {
            if (disposeOnUse == true)
            {
                // Runs only after a successful change and only when disposeOnUse is set.
                player.Data.Special.Reset();
            }
            AudioManager.Instance.Play(audioTrigger);
        } 
        else if(GameManager.Instance.GameType == GameType.Battle)
        {
            // Only battle games show this feedback; a failed use in other game types shows
            // nothing.
            GameObject.FindGameObjectWithTag("GameController").GetComponent<FeedbackManager>().SpawnFeedbackText("FULL!", player.transform.position, player.gameObject, false);
        }
        
        return (success);
    }

    public bool Apply(PlayerData player_data)
    {
        bool success;

        if (amount < 0)
        {
            success = DecreaseProperty(player_data, Mathf.Abs(amount));
        }
        else
        {
            success = IncreaseProperty(player_data, amount);
        }
        return (success);
    }

    private bool IncreaseProperty(PlayerData player_data, int amount)
    {
        // The || stops early, so the adventure data is changed only when the player data call
        // returns false.
        return (player_data.IncreaseValue(propertyToModify, amount) || AdventureData.Instance.IncreaseValue(propertyToModify, amount));
    }

    private bool DecreaseProperty(PlayerData player_data, int amount)
    {
        // The fallback increases the adventure data by the negated amount: amount -2 passes 2 to
        // DecreaseValue and then -2 to IncreaseValue.
        return (player_data.DecreaseValue(propertyToModify, amount) || AdventureData.Instance.IncreaseValue(propertyToModify, -amount));
    }
}
