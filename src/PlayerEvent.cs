using UnityEngine.Events;

/// <summary>
/// Custom player event used to broadcast what a player did to registered listeners.
/// </summary>
public class PlayerEvent : UnityEvent<PlayerEventType, Player> {}
