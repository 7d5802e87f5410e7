namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Mouse buttons by the numbers Input.GetMouseButton takes.
    /// </summary>
    public enum MouseButton
    {
        Main = 0,
        Alt = 1,
    }
}
