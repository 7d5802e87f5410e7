// Stand-in for UnityEngine.AudioClip (Unity engine): a named sound with a length; no samples (a blank placeholder when loaded by name).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds the clip lasts; a placeholder lasts one second unless set.</summary>
        public float length { get; set; } = 1f;
    }
}
