/*
 * Debug tool for a level's map that keeps its state in static fields across calls. HandleStartPath
 * takes the cell under the cursor as the start, computes line of sight from it with a cached
 * FogOfWar, logs how long that took, and tints every cell by what it sees. HandleEndPath takes the
 * cursor cell as the end and draws an A* Manhattan path between the two cells. Both draw on one
 * shared overlay tile set, and each redraw clears it first.
 */
using System.Collections.Generic;
using VelmeLio.ExplorationGame;
using UnityEngine;

public class MoveTest
{
    /// <summary>
    /// Made on first use by Draw or DrawPath and shared by every drawing in this class.
    /// </summary>
    private static OverlayTileDrawing.OverlayTile.Set _tileSet;
    private static List<Cell> _path;
    private static Cell _start;
    private static Cell _end;
    private static int sizeup = 0;
    private static FogOfWar _los;
    /// <summary>
    /// The cells array that _los was built over. The comparison with it is by reference, so any new
    /// array, even for the same level, makes a new FogOfWar.
    /// </summary>
    private static Cell[,] _losCells;

    private Cell[,] Cells()
    {
        return Level.Instance.Map.Cells;
    }
    
    public static void HandleStartPath()
    {
        if (_path == null) _path = new List<Cell>();
        var cell = VelmeLio.ExplorationGame.Scripts.ClayInput.GetCellOnCursor();
        // Over no cell there is no sight to draw, and the start stays as it was.
        if (cell == Cell.NULL) return;
        _start = cell;
        Cell[,] cells = Level.Instance.Map.Cells;
        if (_los == null || _losCells != cells)
        {
            // FogOfWar is built anew for each level's cells, and keeps what it saw on that level.
            _los = new FogOfWar(_losCells = cells, 50);
        }
        var startTime = Time.realtimeSinceStartup;
        var map = _los.CalculateLos(cell.Position.x, cell.Position.y);
        var elapsed = Time.realtimeSinceStartup - startTime;
        // Logs milliseconds: an elapsed time of 0.004 s prints as 4.
        Debug.Log(sizeup + " time " + elapsed*1000);
        Draw();
        _tileSet.ClearAll();
        // The bounds come from the sight map, but cells is indexed with them, so the map must be
        // no larger than the level grid in either dimension.
        for (int x = 0; x < map.GetLength(0); x++)
        {
            for (int y = 0; y < map.GetLength(1); y++)
            {
                // Visible wins over remembered: a remembered wall that is in sight shows green,
                // one out of sight shows blue, and anything else shows red.
                if (_los.IsVisible(x, y))
                {
                    _tileSet.Draw(cells[x, y], new Color(0, 1, 0, 0.5f));
                }
                else
                if (_los.IsWallInMemory(x, y))
                {
                    _tileSet.Draw(cells[x, y], new Color(0, 0, 1, 0.5f));
                }
                else
                {
                    _tileSet.Draw(cells[x, y], new Color(1, 0, 0, 0.5f));
                }
            }
        }
    }

    
    
    public static bool Match(Cell c)
    {
        return true;
    }
    
    public static void HandleEndPath()
    {
        if (_path == null) _path = new List<Cell>();
        var cell = VelmeLio.ExplorationGame.Scripts.ClayInput.GetCellOnCursor();
        _end = cell;
        Path();
    }

    private static void Path()
    {
        Draw();
        // Both ends must be set; until then only the markers from Draw show.
        if (_start != null && _end != null)
        {
            Cell[,] cells = Level.Instance.Map.Cells;
            PathFinding finder = new PathFinding(cells);
        
            List<Cell> startPath = finder.AStarManhattan(_start, _end);
            Debug.Log("result " + ((startPath != null) ? string.Empty + startPath.Count : "null"));
            DrawPath(startPath);
        }
    }

    private static void Draw()
    {
        if (_tileSet == null)
        {
            _tileSet = OverlayTileDrawing.Instance.CreateOverlayTileSet();
        }

        _tileSet.ClearAll();
        if (_start != null)
        {
            _tileSet.Draw(_start, new Color(0, 1, 1, 0.5f));
        }

        if (_end != null)
        {
            _tileSet.Draw(_end, new Color(1, 0, 1, 0.5f));
        }
    }

    public static void DrawPath(List<Cell> cells)
    {
        if (_tileSet == null)
        {
            _tileSet = OverlayTileDrawing.Instance.CreateOverlayTileSet();
        }

        _tileSet.ClearAll();
        // When no path is found only the endpoints are drawn.
        if (cells != null)
            foreach (var c in cells)
            {
                _tileSet.Draw(c, new Color(0, 0, 1, 0.5f));
            }

        if (_start != null)
        {
            _tileSet.Draw(_start, new Color(0, 1, 1, 0.5f));
        }

        if (_end != null)
        {
            _tileSet.Draw(_end, new Color(1, 0, 1, 0.5f));
        }
    }
}
