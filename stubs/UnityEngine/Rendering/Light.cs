// Stand-in for UnityEngine.Light (Unity engine): keeps its colour; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
