namespace CalviLix.LevelGeneration.DataObjects {
    /// <summary>
    /// An opening in a room's edge: X and Y are local to the room, W by H cells, facing D.
    /// </summary>
    public class Door {
        public const int DefaultWidth = 3;

        public int X;
        public int Y;
        public int W;
        public int H;
        public Direction D;
    }
}
