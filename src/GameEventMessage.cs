/*
 * Base payload for game events, carrying the sender object and the kind of component that sent it.
 */
using UnityEngine;

public class GameEventMessage {
    public enum SenderComponentType {
        None,
        Player,
        Enemy
    }

    public GameEventMessage(GameObject sender, SenderComponentType sender_type) {
        Sender = sender;
        SenderType = sender_type;
    }

    public GameEventMessage(GameObject sender) : this(sender, SenderComponentType.None) {}

    public GameObject Sender { get; private set; }
    public SenderComponentType SenderType { get; private set; }

    /// <summary>
    /// Downcast helper: msg.As&lt;PlayerEventMessage&gt;(out p) returns true with p set only when
    /// msg really is a PlayerEventMessage; otherwise it returns false with p null.
    /// </summary>
    public bool As<T>(out T instance) where T : GameEventMessage {
        instance = this as T;
        return instance != null;
    }
}
