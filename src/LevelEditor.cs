using System.Collections.Generic;

/// <summary>
/// Level editing: a level's rooms are laid out as proxies that record on which side each room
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

		/// <summary>
		/// Joins other on the given side of this room, and this room on the opposite side of other.
		/// </summary>
		public void Connect(Location location, RoomProxy other)
		{
			this.connectionTable[location] = other;
			other.connectionTable[LocationHelper.GetOpposite(location)] = this;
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
