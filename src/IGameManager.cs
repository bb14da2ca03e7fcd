/*
 * Game manager contract for starting and ending a game, routing game events, and supplying initial
 * property values and default passive items.
 */
using System.Collections.Generic;

public interface IGameManager
{
    string Start();

    void End();

    /// <summary>
    /// sender defaults to null, so callers may raise an event without a message.
    /// </summary>
    bool HandleGameEvent(GameEventType type, GameEventMessage sender = null);

    bool TryGetPropertyInitialValue(PropertyType property_type, out int value);

    List<EquipableItem> GetDefaultPassiveItemTable();
}
