using UnityEngine.Events;

/// <summary>
/// Custom tile event used to broadcast events to registered tiles.
/// </summary>
public class TileEvent : UnityEvent<TileEventType, TileBehaviour> {}
