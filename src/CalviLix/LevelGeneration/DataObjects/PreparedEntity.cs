/*
 * Holds a private integer X and Y pair and exposes nothing else.
 */
namespace CalviLix.LevelGeneration.DataObjects {
    public class PreparedEntity
    {
        private int X;
        private int Y;
    }
}
