// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI): which button, where, and over what.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public InputButton button { get; set; }

        public Vector2 position { get; set; }

        /// The object the pointer entered.
        public GameObject pointerEnter { get; set; }
    }
}
