/*
 * Debug panel, drawn with immediate-mode GUI, for testing grid path finding and enemy movement in
 * the current room. When testPath is set, pressing the button runs an AStar<Point> search.
 * GetNeighbours supplies the four-way moves over passable tiles and CalculateCost gives the
 * Manhattan distance. On success the previous marker cubes are replaced with one cube per path
 * point. When testEnemy is set and enemies are registered, the panel picks the first registered
 * enemy and offers a button that sends it to the player's tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utility.AI.PathFinding
{
    public class AStarTester : MonoBehaviour
    {
        public bool testPath;
        public bool testEnemy;

        /// <summary>
        /// Created on the first Calculate Path press and reused for every later search.
        /// </summary>
        AStar<Point> aStar;

        /// <summary>
        /// Marker cubes from the last successful search, kept so the next successful search can
        /// destroy them. A null path leaves the old markers in place.
        /// </summary>
        List<GameObject> nodes;

        /// <summary>
        /// IMGUI text fields return the edited text each frame, so these strings carry the typed
        /// coordinates between OnGUI calls.
        /// </summary>
        string start_x = "0";
        string start_y = "0";
        string goal_x = "0";
        string goal_y = "0";

        Enemy currentEnemy;
        // Use this for initialization
        void Start()
        {

        }

        void OnGUI()
        {
            if (testPath)
            {
                OnPathGUI();
            }

            // OnEnemyGUI reads index 0, so the panel is only shown while at least one enemy is
            // registered.
            if (testEnemy && LevelManager.Instance.RegisteredEnemyTable != null && LevelManager.Instance.RegisteredEnemyTable.Count > 0)
            {
                OnEnemyGUI();
            }
        }

        void OnPathGUI()
        {
            GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 200, 200, 200));
            GUILayout.BeginVertical();


            GUILayout.BeginHorizontal();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Start: X");
            start_x = GUILayout.TextField(start_x);
            GUILayout.Label("Y");
            start_y = GUILayout.TextField(start_y);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Goal: X");
            goal_x = GUILayout.TextField(goal_x);
            GUILayout.Label("Y");
            goal_y = GUILayout.TextField(goal_y);
            GUILayout.EndHorizontal();

            if (GUILayout.Button("Calculate Path"))
            {
                // int.Parse throws on text that is not a whole number, so the fields must hold
                // integers when the button is pressed.
                Point start = new Point(int.Parse(start_x), int.Parse(start_y));
                Point goal = new Point(int.Parse(goal_x), int.Parse(goal_y));

                if (aStar == null)
                {
                    aStar = new AStar<Point>();
                }
                List<Point> path = aStar.FindPath(start, goal, GetNeighbours, CalculateCost);

                if (path != null)
                {
                    if (nodes != null)
                    {
                        foreach(var node in nodes)
                        {
                            Destroy(node);
                        }
                    }
                    nodes = new List<GameObject>();

                    foreach (Point point in path)
                    {
                        GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Cube); ;
                        // Grid x maps to world x and grid y maps to world z. The 0.5 height puts a
                        // unit cube's base at height 0.
                        gameObject.transform.position = new Vector3(point.x, 0.5f, point.y);
                        nodes.Add(gameObject);
                    }
                }
            }

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        void OnEnemyGUI()
        {
            if (currentEnemy == null)
            {
                // If the entry is not an Enemy, the cast gives null and the selection is retried
                // next frame. The panel is drawn only once an enemy is held.
                currentEnemy = LevelManager.Instance.RegisteredEnemyTable[0] as Enemy;
            }
            else
            {
                currentEnemy.GetComponentInChildren<SpriteRenderer>().color = new Color(0.5f, 1, 1);

                GUILayout.BeginArea(new Rect(Screen.width - 200, Screen.height - 200, 200, 200));
                GUILayout.BeginVertical();

                if (GUILayout.Button("Move to player"))
                {
                    currentEnemy.MoveToTile(LevelManager.Instance.Player.Tile, 10, "Walk");
                }

                GUILayout.EndVertical();
                GUILayout.EndArea();
            }
        }

        /// <summary>
        /// Tests the four orthogonal cells in the order up, right, down, left against the current
        /// room and returns the passable ones, so paths never move diagonally.
        /// </summary>
        public List<Point> GetNeighbours(Point node)
        {
            var room = LevelManager.Instance.CurrentRoom;

            Point up = new Point(node.x, node.y + 1);
            Point right = new Point(node.x + 1, node.y);
            Point down = new Point(node.x, node.y - 1);
            Point left = new Point(node.x - 1, node.y);

            List<Point> neighbours = new List<Point>();

            if (ItIsNeighbour(room, up))
            {
                neighbours.Add(up);
            }
            if (ItIsNeighbour(room, right))
            {
                neighbours.Add(right);
            }
            if (ItIsNeighbour(room, down))
            {
                neighbours.Add(down);
            }
            if (ItIsNeighbour(room, left))
            {
                neighbours.Add(left);
            }

            return neighbours;
        }

        bool ItIsNeighbour(Room room, Point potential_neighbour)
        {
            // Empty and solid tile types block movement. Any other tile type counts as walkable.
            switch (room.GetTileType(potential_neighbour.x, potential_neighbour.y, true))
            {
                case TileType.NONE:
                case TileType.WALL:
                case TileType.INDESTRUCTIBLE:
                case TileType.DESTRUCTIBLE:
                case TileType.BLOCKED:
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Manhattan distance, matching four-way movement: from (1, 2) to (4, 6) it gives 3 + 4 =
        /// 7.
        /// </summary>
        public int CalculateCost(Point node, Point goal)
        {
            return Mathf.Abs(node.x - goal.x) + Mathf.Abs(node.y - goal.y);
        }
    }
}
