/*
 * Tests AStarImproved on 5 x 5 grids. Grid builds the nodes, and Search gives the search a
 * four-way neighbour callback and a distance estimate. After each Find, AssertClean checks that
 * every node's Parent is null and its Cost is zero, which is the state the second test needs to
 * run the same search again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AStarTests
{
	// A 5 x 5 grid of AStarNode, walked in four directions; '#' marks a blocking node.
	static AStarNode[,] Grid(params string[] rows)
	{
		var grid = new AStarNode[5, 5];
		for (int y = 0; y < 5; y++)
			for (int x = 0; x < 5; x++)
				grid[x, y] = new AStarNode { x = x, y = y, blocking = rows[y][x] == '#' };
		return grid;
	}

	static AStarImproved<AStarNode> Search(AStarNode[,] grid)
	{
		return new AStarImproved<AStarNode>(
			(node, neighbours, flag) =>
			{
				int count = 0;
				for (int d = 0; d < 4; d++)
				{
					// d picks the step: 0 is +x, 1 is -x, 2 is +y and 3 is -y. Cells off the grid
					// or blocking are skipped, and count is how many neighbours were written.
					int x = node.x + (d == 0 ? 1 : d == 1 ? -1 : 0), y = node.y + (d == 2 ? 1 : d == 3 ? -1 : 0);
					if (x >= 0 && y >= 0 && x < 5 && y < 5 && !grid[x, y].blocking)
						neighbours[count++] = grid[x, y];
				}
				return count;
			},
			(a, b) => 10f * (Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y)));
	}

	static void AssertClean(AStarNode[,] grid)
	{
		foreach (var n in grid)
		{
			Assert.Null(n.Parent);
			Assert.Equal(0f, n.Cost);
		}
	}

	[Fact]
	public void FindsAPathAroundAWallFromGoalBackToStart()
	{
		var grid = Grid(
			".....",
			"####.",
			".....",
			".####",
			".....");
		var path = new List<AStarNode>();

		Assert.True(Search(grid).Find(grid[0, 0], grid[0, 4], path, eActorFlag.Player));

		Assert.Same(grid[0, 4], path[0]);
		Assert.Same(grid[0, 0], path[path.Count - 1]);
		// The only way is right along row 0, down x = 4, left along row 2, then down x = 0: 12
		// steps, so 13 nodes with both ends.
		Assert.Equal(13, path.Count);
		for (int i = 1; i < path.Count; i++)
		{
			Assert.False(path[i].blocking);
			Assert.Equal(1, Mathf.Abs(path[i].x - path[i - 1].x) + Mathf.Abs(path[i].y - path[i - 1].y));
		}
		AssertClean(grid);
	}

	[Fact]
	public void WalledOffGoalIsNotFoundAndTheSearchCanRunAgain()
	{
		var grid = Grid(
			".....",
			".....",
			"#####",
			".....",
			".....");
		var astar = Search(grid);

		Assert.False(astar.Find(grid[0, 0], grid[4, 4], new List<AStarNode>(), eActorFlag.Player));
		AssertClean(grid);

		// The callback reads grid itself, so opening this one wall cell also opens the way for the
		// reused search.
		grid[2, 2].blocking = false;
		var path = new List<AStarNode>();
		Assert.True(astar.Find(grid[0, 0], grid[4, 4], path, eActorFlag.Player));
		Assert.Same(grid[4, 4], path[0]);
		Assert.Same(grid[0, 0], path[path.Count - 1]);
		Assert.DoesNotContain(path, n => n.blocking);
	}
}
