// Stand-in for UnityEngine.EventSystems.BaseEventData (Unity UI): the data passed with every UI event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_eventSystem = eventSystem;
        }

        public GameObject selectedObject => m_eventSystem != null ? m_eventSystem.currentSelectedGameObject : null;
    }
}
