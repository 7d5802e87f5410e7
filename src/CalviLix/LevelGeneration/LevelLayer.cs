namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// One step of level generation, built from its LayerParameters on the map it works on.
    /// </summary>
    public abstract class LevelLayer
    {
        private LevelMap m_map;

        protected LevelLayer(LevelMap levelMap)
        {
            m_map = levelMap;
        }

        protected LevelMap Map => m_map;
    }
}
