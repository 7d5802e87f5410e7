// Stand-in for UnityEngine.Light (Unity engine): keeps its colour and range; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float range = 10f;
    }
}
