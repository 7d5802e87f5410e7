// Stand-in for Unity's yield instructions (Unity engine): WaitForSeconds and WaitForEndOfFrame.
namespace UnityEngine
{
    /// <summary>Waits for scaled game time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame
    {
    }
}
