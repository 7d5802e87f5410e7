/*
 * Runs A* on a four-connected grid where every step costs 1, with a pluggable heuristic and
 * passability test. Search state lives in fields that each AStarSearch call reinitialises, so one
 * instance runs one search at a time. GetClosest picks the open cell with the lowest estimate,
 * GetNeighbors drops closed or rejected cells, and ReconstructPath walks _from back from the end.
 * The result runs from end to start, or is null when the end is unreachable.
 */
using VelmeLio.ExplorationGame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PathFinding {
    private Cell[,] _map;

    private HashSet<Cell> _open;
    private HashSet<Cell> _closed;
    private Dictionary<Cell, Cell> _from;
    private Dictionary<Cell, int> _cost;
    private Dictionary<Cell, int> _dist;
    private Func<Cell, bool> _evalueateCell;

    public PathFinding(Cell[,] map) {
        _map = map;
    }

    public List<Cell> AStarEuclid(Cell start, Cell end, Func<Cell, bool> validateCell = null) {
		return AStarSearch(start, end, Fun.GetEuclidianDistanceSquared, validateCell);
	}

    public List<Cell> AStarManhattan(Cell start, Cell end, Func<Cell, bool> validateCell = null) {
		return AStarSearch(start, end, Fun.GetManhattanDistance, validateCell);
	}

	/// <summary>
	/// When no test is given, blocked cells are rejected. The start cell is never passed to the
	/// test.
	/// </summary>
	public List<Cell> AStarSearch(Cell start, Cell end, Func<Cell, Cell, int> fun, Func<Cell, bool> validateCell = null) {
        if (validateCell == null)
            validateCell = (c) => !c.IsBlocked;

        _closed = new HashSet<Cell>();
        _open = new HashSet<Cell>() { start };
        _from = new Dictionary<Cell, Cell>();
        _cost = new Dictionary<Cell, int>() { { start, 0 } };
        // Only the start's estimate is doubled; later cells are ranked by cost plus estimate.
        _dist = new Dictionary<Cell, int>() { { start, 2 * fun(start, end) } };

        while (0 < _open.Count) {
            var closest = GetClosest();
            //found end!
            if (closest.Equals(end)) {
                return ReconstructPath(start, end);
            }
            _open.Remove(closest);
            _closed.Add(closest);

            foreach (var neighbourCell in GetNeighbors(closest, validateCell)) {
                // Re-adding a cell that is already open has no effect because _open is a set.
                _open.Add(neighbourCell);

                int knownCost = int.MaxValue;
                // Since each step costs 1, cost counts steps: the start is 0 and its neighbours
                // are 1. A cell's cost, parent and estimate change only when a cheaper route is
                // found.
                int newCost = _cost[closest] + 1;
                if (!_cost.TryGetValue(neighbourCell, out knownCost) || newCost < knownCost) {
                    _cost[neighbourCell] = newCost;
                    _from[neighbourCell] = closest;
                    // The estimate is cost plus heuristic. Squared Euclidean distance grows faster
                    // than step count, so a cell 3 steps away scores 9, which weights the
                    // heuristic over the cost.
                    _dist[neighbourCell] = newCost + fun(neighbourCell, end);
                }
            }
        }
        // Reached once the open set empties without the end being picked.
        return null;
    }

    /// <summary>
    /// Computes the same value as Fun.GetManhattanDistance, and the cast truncates the float sum to
    /// int.
    /// </summary>
    private int GetManhattanDistance(Cell start, Cell end) {
        Vector2 s = start.Position; Vector2 e = end.Position;
        return (int) (Math.Abs(s.x - e.x) + Math.Abs(s.y - e.y));
    }

    private int GetEuclidianDistanceSquared(Cell start, Cell end) {
        Vector2 s = start.Position; Vector2 e = end.Position;
        return (int)((s.x - e.x) * (s.x - e.x) + (s.y - e.y) * (s.y - e.y));
    }

    /// <summary>
    /// Scans the open set linearly, and ties keep the first cell met in set iteration order. Every
    /// open cell has an estimate, because a newly reached cell always takes the cost branch.
    /// </summary>
    private Cell GetClosest() {
        Cell res = null;
        var dist = int.MaxValue;
        foreach (var cell in _open) {
            int estimate = int.MaxValue;
            if (_dist.TryGetValue(cell, out estimate) && estimate < dist) {
                dist = estimate;
                res = cell;
            }
        }
        return res;
    }

    private List<Cell> GetNeighbors(Cell c, Func<Cell, bool> validateCell) {
        var list = new List<Cell>();
        var x = c.Position.x;
        var y = c.Position.y;

        if (y + 1 < _map.GetLength(1)) {
            var cell = _map[x, y + 1];
            if (!_closed.Contains(cell) && validateCell(cell))
                list.Add(cell);
        }
        if (0 < y) {
            var cell = _map[x, y - 1];
            if (!_closed.Contains(cell) && validateCell(cell))
                list.Add(cell);
        }
        if (x + 1 < _map.GetLength(0)) {
            var cell = _map[x + 1, y];
            if (!_closed.Contains(cell) && validateCell(cell))
                list.Add(cell);
        }
        if (0 < x) {
            var cell = _map[x - 1, y];
            if (!_closed.Contains(cell) && validateCell(cell))
                list.Add(cell);
        }
        return list;
    }

    /// <summary>
    /// The list begins with end and finishes with start, so start == end gives a single-element
    /// list.
    /// </summary>
    private List<Cell> ReconstructPath(Cell start, Cell end) {
        List<Cell> list = new List<Cell>();

        var curr = end;
        while (true) {
            list.Add(curr);
            if (curr.Equals(start))
                break;
            curr = _from[curr];
        }
        return list;
    }

    /// <summary>
    /// Holds the static heuristics that the AStarEuclid and AStarManhattan wrappers pass to
    /// AStarSearch.
    /// </summary>
    private class Fun {
        public static int GetManhattanDistance(Cell start, Cell end) {
            Vector2 s = start.Position; Vector2 e = end.Position;
            return (int) (Math.Abs(s.x - e.x) + Math.Abs(s.y - e.y));
        }

        public static int GetEuclidianDistanceSquared(Cell start, Cell end) {
            Vector2 s = start.Position; Vector2 e = end.Position;
            return (int)((s.x - e.x) * (s.x - e.x) + (s.y - e.y) * (s.y - e.y));
        }

        private delegate int GetDistance(Cell start, Cell end);
    }
}
