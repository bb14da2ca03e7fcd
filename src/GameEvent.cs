using UnityEngine.Events;

/// <summary>
/// Custom game event that is used to broadcast events to registered objects.
/// </summary>
public class GameEvent : UnityEvent<GameEventType, GameEventMessage> {}
