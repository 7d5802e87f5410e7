/*
 * Declares an empty class with no fields or methods.
 */
namespace CalviLix.LevelGeneration.DataObjects {
    public class PreparedMarker
    {
    }
}
