/*
 * Computes field of view on a cell grid with recursive shadowcasting over eight octants, keeping a
 * per-cell stamp of the last pass that saw each cell. Each CalculateLos call increments _flag and
 * writes it into the cells it sees, so the array never needs clearing. IsVisible compares a cell
 * against the current flag, while IsSeen and IsWallInMemory treat any nonzero stamp as seen
 * earlier. ShowLos reads these queries to paint a colour overlay.
 */
using VelmeLio.ExplorationGame;
using static VelmeLio.ExplorationGame.OverlayTileDrawing;
using System;
using UnityEngine;

public class FogOfWar {
    private int _fov;
    private int _width;
    private int _height;
    /// <summary>
    /// Holds the _flag value of the last pass that saw each cell, where 0 means the cell was never
    /// seen.
    /// </summary>
    private int[,] _vis;
    private int _flag;

    private Cell[,] _map;

    /// <summary>
    /// Holds the squared radius, since cells are lit only when dx*dx + dy*dy &lt; _r2. With
    /// distance 5, offsets up to a squared length of 24 are lit.
    /// </summary>
    private int _r2;

    private static OverlayTile.Set _tileSet;

    public FogOfWar(Cell[,] map, int distance) {
        _fov = distance;
        _r2 = _fov * _fov;
        _width = map.GetLength(0);
        _height = map.GetLength(1);
        _vis = new int[_width, _height];
        _flag = 0;
        _map = map;
    }

    private Cell GetCell(int x, int y) {
        return _map[x, y];
    }

    /// <summary>
    /// Coordinates outside the map count as blocking, so scans stop at the edges.
    /// </summary>
    private bool IsBlocked(int x, int y) {
        return x < 0 || y < 0 || _width <= x || _height <= y || _map[x, y].IsBlockingLOS;
    }

    /// <summary>
    /// Out-of-range indices throw, and the exception is logged with false returned.
    /// </summary>
    public bool IsVisible(int x, int y) {
        try {
            return _vis[x, y] == _flag;
        }catch(Exception e) {
			Debug.LogException(e);
			return false;
		}
    }

    public bool IsWallInMemory(int x, int y) {
        return _map[x, y].IsBlocked && 0 < _vis[x, y];
    }

    public bool IsSeen(int x, int y) {
        return 0 < _vis[x, y];
    }

    public int[,] GetVisibilityMap() {
        return this._vis;
    }

    private void SetVisible(int x, int y) {
        if (x < 0 || y < 0 || x >= _vis.GetLength(0) || y >= _vis.GetLength(1)) {
            return;
        }
        _vis[x, y] = _flag;
    }

    /// <summary>
    /// Scans rows outward from row, visiting cells whose slopes fall between start and end. When a
    /// blocking cell follows open cells, it recurses into the next row with end narrowed to that
    /// cell's leftSlope, then skips the run of blockers and resumes with start set to newStart. A
    /// row that ends blocked stops the loop, because the recursive call already covered the rows
    /// beyond it.
    /// </summary>
    private void CalculateOct(int cx, int cy, int row, double start, double end, int xx, int xy, int yx, int yy, int id) {
        if (start < end)
            return;

        bool blocked = false;

        double newStart = 0;
        for (int i = row; i < _fov + 1; ++i) {
            int dx = -i - 1;
            int dy = -i;
            blocked = false;
            // Since dx begins at -i-1 and is incremented first, each row covers dx from -i up to
            // 0.
            while (dx <= 0) {
                dx = dx + 1;
                int X = cx + dx * xx + dy * xy;
                int Y = cy + dx * yx + dy * yy;

                var leftSlope = (dx - .3) / (dy + .7);
                var rightSlope = (dx + .7) / (dy - .3);

                // Cells still before the wedge's start slope are skipped, and the first cell past
                // its end slope ends the row.
                if (start < rightSlope)
                    continue;
                else if (end > leftSlope)
                    break;

                var radius2 = dx * dx + dy * dy;
                if (radius2 < _r2)
                    SetVisible(X, Y);

                if (blocked) {
                    if (IsBlocked(X, Y)) {
                        newStart = rightSlope;
                        continue;
                    } else {
                        blocked = false;
                        start = newStart;
                    }
                } else {
                    // Only spawns a recursive scan while rows remain within the radius.
                    if (IsBlocked(X, Y) && i < _fov) {
                        blocked = true;
                        CalculateOct(cx, cy, i + 1, start, leftSlope, xx, xy, yx, yy, id);
                        newStart = rightSlope;
                    }
                }
            }
            if (blocked) break;
        }
    }

    /// <summary>
    /// Each column holds the xx, xy, yx, yy multipliers that map octant-local (dx, dy) to grid
    /// offsets, one column per octant.
    /// </summary>
    private static int[,] _m = {
    { 1, 0, 0, -1, -1, 0, 0, 1 },
    { 0, 1, -1, 0, 0, -1, 1, 0 },
    { 0, 1, 1, 0, 0, -1, -1, 0 },
    { 1, 0, 0, 1, -1, 0, 0, -1 }
  };

    /// <summary>
    /// The origin is stamped separately because octant scans start at row 1. The method returns the
    /// live _vis array, not a copy.
    /// </summary>
    public int[,] CalculateLos(int x, int y) {
        _flag++;
        for (int i = 0; i < 8; ++i) {
            CalculateOct(x, y, 1, 1.0, 0.0, _m[0, i], _m[1, i], _m[2, i], _m[3, i], _flag);
        }
        _vis[x, y] = _flag;

        return _vis;
    }

    /// <summary>
    /// The tile set is static and created once, then shared by all instances. Cells are indexed by
    /// the visibility map's size, so Level's cell grid must be at least that large.
    /// </summary>
    public static void ShowLos(FogOfWar fow) {
        if (_tileSet == null) {
            _tileSet = OverlayTileDrawing.Instance.CreateOverlayTileSet();
        }

        var cells = Level.Instance.Map.Cells;
        var vis = fow.GetVisibilityMap();
        _tileSet.ClearAll();
        for (var x = 0; x < vis.GetLength(0); ++x) {
            for (var y = 0; y < vis.GetLength(1); ++y) {
                if (fow.IsVisible(x, y))
                    _tileSet.Draw(cells[x, y], new Color(0, 1, 0, .5f));
                else if (fow.IsWallInMemory(x, y))
                    _tileSet.Draw(cells[x, y], new Color(0, 0, 1, .5f));
                else
                    _tileSet.Draw(cells[x, y], new Color(1, 0, 0, .5f));
            }
        }
    }
}
