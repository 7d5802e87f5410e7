/*
 * Runs breadth-first floods over a 2D cell grid from a start cell and collects every reached cell
 * that a caller-supplied predicate accepts. Both searches reset the shared _closed and _open
 * fields before they begin, because GetNeighbors reads them to skip blocked cells and cells
 * already queued or closed. Search limits the flood by step distance from the start, while
 * SearchArea limits it by how many cells have been dequeued.
 */
using VelmeLio.ExplorationGame;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BFS {
    private Cell[,] _map;
    private HashSet<Cell> _closed;
    private Queue<Cell> _open;

    public BFS(Cell[,] map) {
        _map = map;
    }

    /// <summary>
    /// The visited dictionary maps each cell to its step count, and the start is stored as -1 so
    /// that it comes out at distance 0. Cells leave the queue in nondecreasing distance, so the
    /// first cell beyond depth ends the search. For example, with depth 1 the start (0) and its
    /// open neighbours (1) are tested, and the first cell at distance 2 triggers the break.
    /// </summary>
    public List<Cell> Search(Cell start, int depth, Matcher matcher) {
        var res = new List<Cell>();

        var visited = new Dictionary<Cell, int>() { { start, -1 } };

        _closed = new HashSet<Cell>();
        _closed.Add(start);
        _open = new Queue<Cell>();
        _open.Enqueue(start);

        while (0 < _open.Count) {
            var curr = _open.Dequeue();
            var dist = visited[curr] + 1;
            if (depth < dist)
                break;
            if (matcher(curr))
                res.Add(curr);
            foreach (var n in GetNeighbors(curr)) {
                _open.Enqueue(n);
                // Each neighbour stores the current cell's distance, and the +1 applied when it is
                // dequeued gives its own distance.
                visited[n] = dist;
                _closed.Add(n);
            }
        }
        return res;
    }

    /// <summary>
    /// Every dequeued cell is tested before the counter check, so up to area + 1 cells are tested.
    /// For example, area 0 tests only the start: i becomes 1, and 0 &lt; 1 breaks.
    /// </summary>
    public List<Cell> SearchArea(Cell start, int area, Matcher matcher) {
        var res = new List<Cell>();

        _closed = new HashSet<Cell>();
        _closed.Add(start);
        _open = new Queue<Cell>();
        _open.Enqueue(start);
        var i = 0;
        while (0 < _open.Count) {
            var curr = _open.Dequeue();
            if (matcher(curr))
                res.Add(curr);
            _closed.Add(curr);

            if (area < ++i)
                break;

            foreach (var n in GetNeighbors(curr)) {
                _open.Enqueue(n);
            }
        }
        return res;
    }

    /// <summary>
    /// Returns the up-to-four orthogonal neighbours inside the map, using Position's x and y as
    /// array indices. Checking _open.Contains scans the whole queue.
    /// </summary>
    private List<Cell> GetNeighbors(Cell c) {
        var list = new List<Cell>();
        var x = c.Position.x;
        var y = c.Position.y;

        if (y + 1 < _map.GetLength(1)) {
            var cell = _map[x, y + 1];
            if (!cell.IsBlocked && !(_closed.Contains(cell) || _open.Contains(cell)))
                list.Add(cell);
        }
        if (0 < y) {
            var cell = _map[x, y - 1];
            if (!cell.IsBlocked && !(_closed.Contains(cell) || _open.Contains(cell)))
                list.Add(cell);
        }
        if (x + 1 < _map.GetLength(0)) {
            var cell = _map[x + 1, y];
            if (!cell.IsBlocked && !(_closed.Contains(cell) || _open.Contains(cell)))
                list.Add(cell);
        }
        if (0 < x) {
            var cell = _map[x - 1, y];
            if (!cell.IsBlocked && !(_closed.Contains(cell) || _open.Contains(cell)))
                list.Add(cell);
        }
        return list;
    }

    public delegate bool Matcher(Cell cell);
    static System.Random RAND = new System.Random();
}
