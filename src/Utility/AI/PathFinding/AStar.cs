/*
 * Finds a path between two nodes of any type with A*, using callbacks for neighbours and for the
 * heuristic. Every edge costs 1, so pathScore counts steps from start. costScore adds the
 * heuristic estimate to goal. Nodes are keyed in dictionaries, so T needs consistent Equals and
 * GetHashCode. Each NodeData's cameFrom links back toward start, and ReconstructPath follows those
 * links once the goal becomes the cheapest open node.
 */
using System.Collections.Generic;

namespace Utility.AI.PathFinding
{
    /// <summary>
    /// A* Implementation
    /// </summary>
    public class AStar<T>
    {
        public delegate int CalculateCost(T node, T goal);
        public delegate List<T> GetNodeNeighbours(T node);

        private class NodeData
        {
            public T cameFrom;
            public int pathScore;
            public int costScore;
        }

        public AStar()
        {

        }

        /// <summary>
        /// Returns the nodes from start to goal, both included, or null if the open set runs out.
        /// It also returns null when start equals goal, because no search is run in that case.
        /// </summary>
        public List<T> FindPath(T start, T goal, GetNodeNeighbours neighbour_callback, CalculateCost cost_callback)
        {
            // Quit if the start is the same as the goal
            if (!start.Equals(goal))
            {
                var closed_set = new Dictionary<T, NodeData>();         // Set of explored nodes
                var open_set = new Dictionary<T, NodeData>();           // Set of unexplored nodes

                // The start's NodeData has zero scores, so it is picked first whatever the
                // heuristic says.
                open_set.Add(start, new NodeData());

                while (open_set.Count > 0)
                {
                    // Get cheapest node from open set
                    T cheapest;
                    NodeData node_data;
                    FindCheapestNode(open_set, out cheapest, out node_data);
                    
                    if (cheapest.Equals(goal))
                    {
                        return ReconstructPath(closed_set, start, cheapest, node_data);
                    }
                    else
                    {
                        // Remove from open set
                        open_set.Remove(cheapest);

                        // Add to closed set
                        closed_set.Add(cheapest, node_data);
                    }

                    // Iterate all available neighbours
                    foreach (var neighbour in neighbour_callback(cheapest))
                    {
                        // Already discovered
                        if (closed_set.ContainsKey(neighbour)) continue;

                        // Each step costs exactly one. For example, a node 3 steps out proposes 4
                        // for each neighbour it discovers.
                        var tentative_g_score = node_data.pathScore + 1;
                        NodeData neighbour_data;	

                        // Check open set
                        if (!open_set.TryGetValue(neighbour, out neighbour_data))
                        {
                            // Add to open set if it doesn't exist	
                            neighbour_data = new NodeData();
                            open_set.Add(neighbour, neighbour_data);

                        } else if (neighbour_data.pathScore < tentative_g_score)
                        {
                            // Already has a cheaper cost
                            continue;
                        }

                        // Store new Values
                        neighbour_data.cameFrom = cheapest;
                        neighbour_data.pathScore = tentative_g_score;
                        // For example, a score of 4 and a heuristic of 6 give costScore 10, which
                        // FindCheapestNode compares against the other open nodes.
                        neighbour_data.costScore = tentative_g_score + cost_callback(neighbour, goal);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the whole open set, so each pick is linear in its size. Strict &lt; keeps the
        /// first of several equal scores in enumeration order. If every score were int.MaxValue,
        /// the defaults would be returned.
        /// </summary>
        private void FindCheapestNode(Dictionary<T, NodeData> node_table, out T node, out NodeData node_data)
        {
            var node_enum = node_table.GetEnumerator();
            
            // Find node with the lowest cost score	
            var min_score = int.MaxValue;
            node = default(T);
            node_data = new NodeData();

            while (node_enum.MoveNext())
            {
                if (node_enum.Current.Value.costScore < min_score)
                {
                    min_score = node_enum.Current.Value.costScore;
                    node = node_enum.Current.Key;
                    node_data = node_enum.Current.Value;
                }
            }
        }

        /// <summary>
        /// Walks cameFrom links from the goal back to start through the closed set, then reverses
        /// the list. Any node on the chain other than start that is missing from closed_set raises
        /// an exception.
        /// </summary>
        private List<T> ReconstructPath(Dictionary<T, NodeData> closed_set, T start, T goal, NodeData goal_data)
        {
            var path = new List<T>();
            // The goal is never moved into closed_set, so the walk begins from its stored
            // predecessor rather than from the goal's own entry.
            var node = goal_data.cameFrom;
            path.Add(goal);
            
            while (!node.Equals(start))
            {
                path.Add(node);
                NodeData data;

                if (closed_set.TryGetValue(node, out data))
                {
                    node = data.cameFrom;
                }
                else
                {
                    throw new System.Exception();
                }
            }

            path.Add(start);
            path.Reverse();

            return path;
        }

    }
}
