/*
 * Adds click actions to one SimpleButton's OnClickEvent and remembers them, so ClearListeners can
 * take them all off again while handlers added to that holder by other code stay.
 */
using System;
using System.Collections.Generic;

namespace VelmeLio.MainMenu
{
    public class SimpleButtonClickHandler
    {
        private SimpleButton m_button;
        private List<Action> m_actions = new List<Action>();
        public SimpleButtonClickHandler(SimpleButton button){
            m_button = button;
        }

        public void AddListener(Action a) {
            m_actions.Add(a);

            m_button.persistentEvents.OnClickEvent.Add(a);
        }

        public void ClearListeners() {
            foreach( var action in m_actions ) {
                m_button.persistentEvents.OnClickEvent.Remove(action);
            }
        }
    }
}
