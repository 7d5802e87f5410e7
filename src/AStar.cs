/*
 * Finds a path across a grid of per-cell entry costs with A* search over the four orthogonal
 * neighbours. Each AStarSearch call resets the working sets, then repeatedly takes the open point
 * with the lowest estimate from GetClosest and expands it through GetNeighbors, recording costs,
 * predecessors and estimates. Once the goal is selected, ReconstructPath walks the predecessors
 * back to the start. The caller supplies the distance heuristic, and Fun offers two ready-made
 * ones.
 */
using System;
using System.Collections.Generic;

public class AStar
{
    // A* impl:
    // https://en.wikipedia.org/wiki/A*_search_algorithm
    // http://code.activestate.com/recipes/577519-a-star-shortest-path-algorithm/

    private class Point 
    {
        public int x;
        public int y;

        /// <summary>
        /// Cantor pairing of the coordinates, so points with equal x and y hash and compare alike
        /// in the sets and maps; e.g. (1,2) gives 3*4/2+2 = 8.
        /// </summary>
        public override int GetHashCode()
        {
            return (x + y) * (x + y + 1) / 2 + y;
        }

        public override bool Equals(object o)
        {
            Point other = o as Point;

            if (other != null)
            {
                return this.x == other.x && this.y == other.y;
            }
            else
            {
                return false;
            }
        }
    };

    private float[,] _map;
    private HashSet<Point> _open;
    private HashSet<Point> _closed;
    private Dictionary<Point, Point> _from;
    private Dictionary<Point, float> _cost;
    /// <summary>
    /// Holds cost so far plus the heuristic to the goal; it is set together with the cost entry, so
    /// every open point has one.
    /// </summary>
    private Dictionary<Point, float> _dist;

    private Func<int, int, int, int, int> _fun; //startX, startY, endX, endY

    public AStar(float[,] map, Func<int, int, int, int, int> fun)
    {
        _map = map;
        _fun = fun;
    }

    public List<Tuple<int, int>> AStarSearch(int startX, int startY, int endX, int endY)
    {
        Point start = new Point() { x = startX, y = startY };
        Point end = new Point() { x = endX, y = endY };

        _closed = new HashSet<Point>();
        _open = new HashSet<Point>() { start };
        _from = new Dictionary<Point, Point>();
        _cost = new Dictionary<Point, float>() { { start, 0 } };

        // The start's estimate is twice the heuristic, but the start is the only open point at
        // first, so this does not change the first pick.
        _dist = new Dictionary<Point, float>()
        {
            { start, _fun(startX, startY, endX, endY) * 2 }
        };

        while (0 < _open.Count)
        {
            Point current = GetClosest();
            if (current == null)
            {
                return null; /*failed or something*/
            }

            // The goal is accepted when it is selected, not when it is first reached as a
            // neighbour.
            if (end.x == current.x && end.y == current.y)
            {
                /*we found the goal woo*/
                return ReconstructPath(start, end);
            }

            _open.Remove(current);
            _closed.Add(current);

            var neighbors = GetNeighbors(current);
            foreach (var neighbor in neighbors)
            {
                _open.Add(neighbor);
                float tentative_g_score = float.MaxValue;
                // Entering a cell costs that cell's map value, so the start cell is never counted;
                // e.g. a cost of 2 plus a cell of 3 gives 5.
                float tentative_cost = _cost[current] + _map[neighbor.x, neighbor.y];

                Console.WriteLine(tentative_cost + " " + neighbor.x + " " + neighbor.y);

                // The neighbour is updated only when it has no cost yet or the new cost is
                // strictly lower.
                if (!_cost.TryGetValue(neighbor, out tentative_g_score) || tentative_cost < tentative_g_score)
                {
                    _cost[neighbor] = tentative_cost;
                    _from[neighbor] = current;
                    _dist[neighbor] = _fun(neighbor.x, neighbor.y, end.x, end.y) + tentative_cost;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Scans linearly for the lowest estimate; on ties, the first point in the set's iteration
    /// order wins.
    /// </summary>
    private Point GetClosest()
    {
        Point result = null;
        float lowestEstimate = float.MaxValue;

        foreach (var p in _open)
        {
            /*
                 Wondering using dist or cost is better here, because cost is
                 the shortest path, and dist is the cost + estimated trip.
                 So using dist in this case is more immediately concerned with
                 reaching the goal than covering ground.
                 
             */

            float estimate = float.MaxValue;
            if (_dist.TryGetValue(p, out estimate) && estimate < lowestEstimate)
            {
                lowestEstimate = estimate;
                result = p;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns in-bounds neighbours in the order +y, -y, +x, -x, leaving out closed points so they
    /// are never reopened.
    /// </summary>
    private List<Point> GetNeighbors(Point c)
    {
        List<Point> neighbors = new List<Point>();

        int x = c.x;
        int y = c.y;

        Point t;

        if (y + 1 < _map.GetLength(1))
        {
            t = new Point() { x = x, y = y + 1 };
            if (!_closed.Contains(t))
            {
                neighbors.Add(t);
            }
        }

        if (0 < y)
        {
            t = new Point() { x = x, y = (y - 1) };
            if (!_closed.Contains(t))
            {
                neighbors.Add(t);
            }
        }

        if (x + 1 < _map.GetLength(0))
        {
            t = new Point() { x = x + 1, y = y };
            if (!_closed.Contains(t))
            {
                neighbors.Add(t);
            }
        }

        if (0 < x)
        {
            t = new Point() { x = (x - 1), y = y };
            if (!_closed.Contains(t))
            {
                neighbors.Add(t);
            }
        }

        return neighbors;
    }

    /// <summary>
    /// Follows predecessors from the goal back to the start and then reverses, giving coordinates
    /// from start to goal inclusive; a start equal to the goal yields one entry.
    /// </summary>
    private List<Tuple<int, int>> ReconstructPath(Point start, Point end)
    {
        List<Tuple<int,int>> path = new List<Tuple<int,int>>();
        Point current = end;

        while (true)
        {
            path.Add(Tuple.Create(current.x, current.y));
            if (current.x == start.x && current.y == start.y) { break; }
            current = _from[current];
        }

        path.Reverse();
        return path;
    }

    public class Fun
    {
        private delegate int GetDistance(int startX, int startY, int endX, int endY);

        public static int GetManhattanDistance(int startX, int startY, int endX, int endY)
        {
            return Math.Abs(startX - endX) + Math.Abs(startY - endY);
        }

        /// <summary>
        /// Stays in integer math; e.g. (0,0) to (3,4) gives 25, where Manhattan gives 7.
        /// </summary>
        public static int GetEuclidianDistanceSquared(int startX, int startY, int endX, int endY)
        {
            return (startX - endX) * (startX - endX) + (startY - endY) * (startY - endY);
        }
    }
}
