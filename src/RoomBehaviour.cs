/*
 * Base class for tile objects placed in a room. Start falls back to the current room and the
 * object's own position if no room was set. Each LateUpdate recomputes the tile from the world
 * position. It updates Tile, and sets ItHasUpdatedTile for that frame only, when the new tile
 * differs and lies inside the room.
 */
using UnityEngine;

public class RoomBehaviour : TileBehaviour
{
    public bool ItHasUpdatedTile { get; private set; }

    protected override void Start()
    {
        base.Start();

        if (this.Room == null)
            this.Initialize(LevelManager.Instance.CurrentRoom, new Point(this.transform.position));
    }

    void LateUpdate()
    {
        Point tile = new Point(this.transform.position);

        // The bounds check keeps Tile inside the room. With Width 10, only x values 0 to 9 are
        // accepted.
        if (tile != this.Tile && (0 <= tile.x && tile.x < this.Room.Width) && (0 <= tile.y && tile.y < this.Room.Height))
        {
            this.Tile = tile;
            this.ItHasUpdatedTile = true;
        }
        else
            this.ItHasUpdatedTile = false;
    }

    public override TileType GetTileType()
    {
        return this.Room.GetTileType(this.Tile.x, this.Tile.y);
    }

    /// <summary>
    /// Unlike the override above, this checks any tile and can skip buildings through the flag
    /// passed on.
    /// </summary>
    public TileType GetTileType(Point tile, bool it_checks_buildings = true)
    {
        return this.Room.GetTileType(tile.x, tile.y, it_checks_buildings);
    }
}
