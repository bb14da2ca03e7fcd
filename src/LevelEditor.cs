using System.Collections.Generic;

/// <summary>
/// Level editing: a level's rooms are laid out as proxies that know on which side each room
/// joins another. RoomConnectionDialog picks that side for two proxies.
/// </summary>
public class LevelEditor
{
	public class RoomProxy
	{
		public Room Room { get; private set; }

		private Dictionary<Location, RoomProxy> connectionTable;

		public RoomProxy(Room room)
		{
			this.Room = room;
			this.connectionTable = new Dictionary<Location, RoomProxy>();
		}

		public bool HasConnection(RoomProxy other)
		{
			return this.connectionTable.ContainsValue(other);
		}

		public bool HasConnection(Location location)
		{
			return this.connectionTable.ContainsKey(location);
		}
	}
}
