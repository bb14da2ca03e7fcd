/*
 * Checks the generic AStar on a 5 by 3 grid of Points, whose neighbours come from a closure over a
 * wall set and whose cost comes from AStarTester. One test walls two of the three cells in column
 * 2 and expects a 9-node route over the free top cell; the other walls the whole column and
 * expects null.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.AI.PathFinding;
using Xunit;

// A11: shortest path with A* on a 5x3 grid, with the tester's Manhattan heuristic.
public class PathFindingTests
{
	private static AStar<Point>.GetNodeNeighbours Grid(params Point[] walls)
	{
		var wall_set = new HashSet<Point>(walls);
		return node =>
		{
			var result = new List<Point>();
			foreach (var step in new[] { new Point(0, 1), new Point(1, 0), new Point(0, -1), new Point(-1, 0) })
			{
				var next = new Point(node.x + step.x, node.y + step.y);
				// Only up, right, down and left neighbours count, kept inside x 0 to 4 and y 0 to
				// 2 and outside the walls.
				if (next.x >= 0 && next.x < 5 && next.y >= 0 && next.y < 3 && !wall_set.Contains(next))
				{
					result.Add(next);
				}
			}
			return result;
		};
	}

	[Fact]
	public void FindsTheShortestRouteAroundAWall()
	{
		var tester = new GameObject("AStar").AddComponent<AStarTester>();
		var path = new AStar<Point>().FindPath(new Point(0, 0), new Point(4, 0), Grid(new Point(2, 0), new Point(2, 1)), tester.CalculateCost);

		// Over the wall at y = 2 and back: 4 steps right, 2 up, 2 down = 9 nodes.
		Assert.Equal(9, path.Count);
		Assert.Equal(new Point(0, 0), path[0]);
		Assert.Equal(new Point(4, 0), path[path.Count - 1]);
		for (int i = 1; i < path.Count; i++)
		{
			Assert.Equal(1, Mathf.Abs(path[i].x - path[i - 1].x) + Mathf.Abs(path[i].y - path[i - 1].y));
			// Column 2 may be crossed only at y = 2: for any other row, x is compared and must not
			// be 2.
			Assert.NotEqual(2, path[i].y == 2 ? 0 : path[i].x);
		}
	}

	[Fact]
	public void ReturnsNullWhenAWallCutsTheGrid()
	{
		var tester = new GameObject("AStar").AddComponent<AStarTester>();
		Assert.Null(new AStar<Point>().FindPath(new Point(0, 0), new Point(4, 0), Grid(new Point(2, 0), new Point(2, 1), new Point(2, 2)), tester.CalculateCost));
	}
}
