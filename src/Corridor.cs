/*
 * Connects two rooms on a grid cost map. Generate takes each room's door nearest the other room,
 * or makes one from their relative position, and steps one cell outside each door. It runs an A*
 * search with a Manhattan heuristic between points three cells further out. It returns a 3×3 block
 * per path cell plus one rectangle at each door. xof and yof turn room coordinates into map
 * indices, and each claimed cell is written as cost 2 into the shared costMap, where later calls
 * see it.
 */
using System.Collections.Generic;

using CalviLix.LevelGeneration.DataObjects;
using CalviLix.Util;
public class Corridor {
    /// <summary>
    /// A rectangle in cost-map cells, with X and Y at its lowest corner.
    /// </summary>
    public int X;
    public int Y;

    public int Width;
    public int Heigth;

    public Corridor(int x, int y, int w, int h) {
        X = x;
        Y = y;
        Width = w;
        Heigth = h;
    }
    /// <summary>
    /// Links two rooms. Each side uses the door nearest the other room, or a generated one when it
    /// has none. The rooms must be apart on at least one axis, or no door and no corridor is made.
    /// </summary>
    public static List<Corridor> Generate(Room r1, Room r2, float[,] costMap,int xof,int yof) {
        List<Corridor> corridors = new List<Corridor>();

        Door d1=null,d2=null;

        if(r1.GetDoors() == null) {
            d1 = generateDoor(r1,r2);
        } else { 
            d1 = getClosest(r1,r2);
        }

        if(r2.GetDoors() == null) {
            d2 = generateDoor(r2,r1);
        } else {
            d2 = getClosest(r2,r1);
        }
        if(d1 == null || d2 == null) {
            return corridors;
        }

        // Unit step out of each door along its facing: West and South step negative, East and
        // North positive.
        int dx =d1.D== Direction.West?-1:d1.D== Direction.East?1:0;
        int dy =d1.D== Direction.South?-1:d1.D== Direction.North?1:0;
        int dx1=d2.D== Direction.West?-1:d2.D== Direction.East?1:0;
        int dy1=d2.D== Direction.South?-1:d2.D== Direction.North?1:0;

        // The cell just outside the door, in map indices. A room at (20,10) with xof 5, yof 0 and
        // an East door at local (9,4) gives (25,14).
        int firstX=r1.X-xof+d1.X+dx;
        int firstY=r1.Y-yof+d1.Y+dy;
        int secondX = r2.X-xof + d2.X+dx1;
        int secondY = r2.Y-yof + d2.Y+dy1;
       
        costMap[firstX,firstY] = 2f; costMap[secondX,secondY] = 2f;

        AStar astar = new AStar(costMap,AStar.Fun.GetManhattanDistance);
        // The search runs between points three cells past each outside cell, along that door's
        // facing.
        List<System.Tuple<int, int>> path = astar.AStarSearch(firstX+dx*3, firstY+dy*3, secondX+dx1*3, secondY+dy1*3);
        if(path == null) { 
            ULog.Log("points null",ULog.Verbose.Info);
        }
        // A null path adds no blocks, but both door rectangles are still added and returned.
        if(path != null)
            foreach (System.Tuple<int,int>x in path) {
                corridors.Add(new Corridor(x.Item1-1,x.Item2-1,3,3));
                costMap[x.Item1,x.Item2] = 2f;
            }
        // Spans the door's width and reaches two cells outward from the wall. The East door above,
        // with W 1 and H 3, gives Corridor(25,14,2,3), covering x 25–26 and y 14–16.
        corridors.Add(new Corridor(firstX+(dx>=0?0:-1),firstY+(dy>=0?0:-1),d1.W+(dx==0?0:1),d1.H+(dy==0?0:1))); //start of connection into level
        corridors.Add(new Corridor(secondX+(dx1>=0?0:-1),secondY+(dy1>=0?0:-1),d2.W+(dx1==0?0:1),d2.H+(dy1==0?0:1))); // end of connection into level

        return corridors;
    } 

    public static int WIDTH = 3;

    /// <summary>
    /// Makes a door on r1 facing r2. The flags tell which side of r1 r2 lies on, using strict
    /// comparisons, so touching edges do not count as apart. One flag gives a door centred on that
    /// wall: r1 at (0,0) sized 10×8 with r2 at (15,2) sets only east, giving a door at local (9,4).
    /// Two flags put a door near the corner toward r2, on the wall facing the larger gap; ties go
    /// to the East or West wall. With no flag the boxes overlap or touch on both axes, and null is
    /// returned.
    /// </summary>
    private static Door generateDoor(Room r1, Room r2) {
        int width = Door.DefaultWidth;
        if(r1.GetDoors() != null)
            width = r1.GetDoors()[0].W;
        bool north = r1.Y+r1.Heigth < r2.Y;
        bool south = r1.Y > r2.Y + r2.Heigth;
        bool west = (r1.X) > (r2.X + r2.Width);
        bool east = (r1.X+r1.Width) < (r2.X);
        if(north && !south && !west && !east) {
            Door f = new Door();
            f.D = Direction.North;
            f.X = r1.Width/2;
            f.Y = r1.Heigth-1;
            f.W = width;
            f.H = 1;
            return f;
        }
        if(!north && south && !west && !east) {
            Door f = new Door();
            f.D = Direction.South;
            f.X = r1.Width/2;
            f.Y = 0;
            f.W = width;
            f.H = 1;
            return f;
        }
        if(!north && !south && west && !east) {
            Door f = new Door();
            f.D = Direction.West;
            f.X = 0;
            f.Y = r1.Heigth/2;
            f.W = 1;
            f.H = width;
            return f;
        }
        if(!north && !south && !west && east) {
            Door f = new Door();
            f.D = Direction.East;
            f.X = r1.Width-1;
            f.Y = r1.Heigth/2;
            f.W = 1;
            f.H = width;
            return f;
        }
        if(north && !south && west && !east) {
            if(r1.X - r2.X - r2.Width < r2.Y-r1.Y - r1.Heigth) {
                Door f = new Door();
                f.D = Direction.North;
                f.X = 1;
                f.Y = r1.Heigth - 1;
                f.W = width;
                f.H = 1;
                return f;
            } else {
                Door f = new Door();
                f.D = Direction.West;
                f.X = 0;
                f.Y = r1.Heigth-(width)-2;
                f.W = 1;
                f.H = width;
                return f;
            }
        }
        if(north && !south && !west && east) {
            if(r2.X-r1.X - r1.Width < r2.Y-r1.Y-r1.Heigth) {
                Door f = new Door();
                f.D = Direction.North;
                f.X = r1.Width-(width)-2;
                f.Y = r1.Heigth-1;
                f.W = width;
                f.H = 1;
                return f;
            } else {
                Door f = new Door();
                f.D = Direction.East;
                f.X = r1.Width-1;
                f.Y = r1.Heigth-(width)-2;
                f.W = 1;
                f.H = width;
                return f;
            }
        }
        if(!north && south && west && !east) {
            if(r1.X-r2.X-r2.Width < r1.Y-r2.Y-r2.Heigth) {
                Door f = new Door();
                f.D = Direction.South;
                f.X = 1;
                f.Y = 0;
                f.W = width;
                f.H = 1;
                return f;
            } else {
                Door f = new Door();
                f.D = Direction.West;
                f.X = 0;
                f.Y = 1;
                f.W = 1;
                f.H = width;
                return f;
            }
        }
        if(!north && south && !west && east) {
            if(r2.X - r1.X - r1.Width < r1.Y -r2.Y-r2.Heigth) {
                Door f = new Door();
                f.D = Direction.South;
                f.X = r1.Width-(width)-2;
                f.Y = 0;
                f.W = width;
                f.H = 1;
                return f;
            } else {
                Door f = new Door();
                f.D = Direction.East;
                f.X = r1.Width-1;
                f.Y = 0;
                f.W = 1;
                f.H = width;
                return f;
            }
        }
        ULog.Log("errror",ULog.Verbose.Error);
        return null;
    }

    /// <summary>
    /// Squared distances avoid a square root. Strict &lt; keeps the first door on ties, and an
    /// empty array returns null. With r2's centre at (25,5) relative to r1, a door at (9,5) scores
    /// 256 and beats one at (5,0), which scores 425.
    /// </summary>
    private static Door getClosest(Room r1, Room r2) {

        
        Door door=null;
        Door[] doors = r1.GetDoors();
        // The doors are room-relative, so the other room's centre is taken relative to r1 too.
        int centerX = r2.X+r2.Width/2-r1.X;
        int centerY = r2.Y+r2.Heigth/2-r1.Y;
        int dist = int.MaxValue;
        foreach(Door d in doors) {
            int distanceSquared = (d.X-centerX)*(d.X-centerX)+(d.Y-centerY)*(d.Y-centerY);
            if(distanceSquared<dist) {
                dist=distanceSquared;
                door = d;
            }
        }
        return door;
    }
    /// <summary>
    /// Renders the map as one text row per first index. Each row is prepended, so the highest index
    /// ends on top: '#' for cost 3 or more, '&amp;' for 2 or more, '=' for 0 or more, '+' for
    /// negative.
    /// </summary>
    private static void print(float[,] costMap) {
        string s = string.Empty;
        for(int i=0;i<costMap.GetLength(0);i++) {
            string row = string.Empty;
            for(int j=0;j<costMap.GetLength(1);j++) {
                row += !(costMap[i,j]<3f)?'#':!(costMap[i,j]<2f)?'&':!(costMap[i,j]<0f)?'=':'+';
            }
            s = row +"\n"+s;
        }
    }
}
