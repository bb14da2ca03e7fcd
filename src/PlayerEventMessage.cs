using UnityEngine;

/// <summary>
/// Player message used to send information about the sender (Player) and murderer (TileBehaviour).
/// </summary>
public class PlayerEventMessage : GameEventMessage {
    public PlayerEventMessage(Player sender, TileBehaviour murderer = null) : base(sender.gameObject) {
        Sender = sender;
        Murderer = murderer;
    }

    /// <summary>
    /// Hides the base Sender with the Player component; the base still holds its GameObject.
    /// </summary>
    public new Player Sender { get; private set; }
    public TileBehaviour Murderer { get; private set; }
}
