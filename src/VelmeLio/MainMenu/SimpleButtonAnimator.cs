/*
 * Scales the game object that holds a SimpleButton as the button's events fire. It grows to 1.25
 * on select and returns to 1 on deselect, each over 0.25 s. On click it shrinks to half size in
 * 0.05 s and then returns to 1 over 0.1 s. Handlers are hooked in Start, so the button must sit on
 * the same object.
 */
using UnityEngine;

namespace VelmeLio.MainMenu
{
    public class SimpleButtonAnimator : MonoBehaviour
    {
        // required to animate things
        private SimpleButton m_button;

        #region editorsettings

        #endregion

        #region monobehaviour


        private void Start() {

            m_button = GetComponent<SimpleButton>();
            m_button.persistentEvents.OnSelectEvent.Add(onButtonSelect);

            m_button.persistentEvents.OnDeselectEvent.Add(onButtonDeselect);

            m_button.persistentEvents.OnClickEvent.Add(onButtonClick);
        }

        private void onButtonClick() {
            LeanTween.scale(gameObject, Vector3.one * .5f, 0.05f).setOnComplete(() => { LeanTween.scale(gameObject, Vector3.one, 0.1f); });
        }

        private void onButtonDeselect() {
            LeanTween.scale(gameObject, Vector3.one, 0.25f);
        }

        private void onButtonSelect() {
            LeanTween.scale(gameObject, Vector3.one * 1.25f, 0.25f);
        }

        #endregion
    }
}
