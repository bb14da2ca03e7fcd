/*
 * Wolf state that walks to investigateTile along an A* path over floor-like tiles; destructible
 * tiles are allowed but cost extra in the estimate. Update breaks off to WolfDash when the player
 * is seen in the wolf's facing direction. When movement stops, the wolf goes idle on arrival, or
 * else tries a jump that resumes the path and goes idle if the jump fails.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.AI.PathFinding;

public class WolfInvestigate : EnemyState<Wolf> {
    private string animation = "Walk";

    public override void Enter() {
        Context.pathToInvestigate = new AStar<Point>().FindPath(Context.Tile,
            Context.investigateTile, AStarGetNeighbours, AStarGetManhattanDistance);

        Context.MoveOnPath(Context.pathToInvestigate, Context.speed, animation);
    }

    public override void Update() {
        if (Context.isJumping) {return;}

        if (Context.IsVisible(Context.Player.Tile, Context.MovementDirection, Context.viewRange)) {
            ChangeState(new WolfDash());
            return;
        }

        if (Context.Movement == Enemy.MovementType.None) {
            // Arrival means the path is down to one point equal to Tile; any other stop is treated
            // as a block ahead.
            if (Context.pathToInvestigate.Count == 1 && Context.pathToInvestigate[0] == Context.Tile) {
                ChangeState(new WolfIdle());
            } else if (!Context.TryJumping(true)) {
                ChangeState(new WolfIdle());
            }
        }
    }

    public override void Exit() {
        
    }

    private List<Point> AStarGetNeighbours(Point node) {
        Point top = new Point(node.x, node.y+1);
        Point right = new Point(node.x+1, node.y);
        Point bottom = new Point(node.x, node.y-1);
        Point left = new Point(node.x-1, node.y);

        List<Point> neighbours = new List<Point>();

        if (IsTraversable(top)) {
            neighbours.Add(top);
        }
        if (IsTraversable(right)) {
            neighbours.Add(right);
        }
        if (IsTraversable(bottom)) {
            neighbours.Add(bottom);
        }
        if (IsTraversable(left)) {
            neighbours.Add(left);
        }
        return neighbours;
    }

    /// <summary>
    /// Manhattan distance plus 10 on destructible tiles: from (2,3) to (5,1) gives 3 + 2 = 5, or 15
    /// if (2,3) is destructible.
    /// </summary>
    private int AStarGetManhattanDistance(Point node, Point target) {
        int manhattan_distance = Mathf.Abs(target.x - node.x) + Mathf.Abs(target.y - node.y);

        if (Context.GetTileType(node) == TileType.DESTRUCTIBLE) {
            manhattan_distance += 10;
        }
        return manhattan_distance;
    }

    /// <summary>
    /// DESTRUCTIBLE and HAZARD count as passable, so a path may run through them; BOMB and BRIDGE
    /// do not.
    /// </summary>
    private bool IsTraversable(Point tile) {
        switch (Context.GetTileType(tile)) {
            case TileType.FLOOR:
            case TileType.ROOM_CONNECTION:
            case TileType.DESTRUCTIBLE:
            case TileType.HAZARD:
            case TileType.PLAYER_SPAWN:
            case TileType.FLOOR_BRIDGE:
                return true;
        }
        return false;
    }
}
