/*
 * A full-screen narrative panel that is shown and hidden through a CanvasGroup and starts hidden
 * at Awake. Init either shows it at once or, with fade, blackens the Fungus camera, fills the
 * title from currentObject_, shows the panel behind the black, and then fades back in. The sprite
 * properties set an image, hide it when given null, and record in usingHalfImage_ which image is
 * in use.
 */
using VelmeLio.DataObjects;
using VelmeLio.Scripts;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.Narrative
{
    public class FullScreenNarrativePanel : MonoBehaviour
    {
        [SerializeField] private Image FullScreenImage_;
        [SerializeField] private Image HalfScreenImage_;
        [SerializeField] private TextMeshProUGUI TitleOfEncounter_;
        [SerializeField] private CanvasGroup Background_;
        [SerializeField] private NarrativeData currentObject_;

        public SayDialog RightSay_Description;
        public SayDialog MiddleSay_Description;
        public SayDialog BottomSay_Dialog;

        /// <summary>
        /// Holds whatever the last sprite setter decided: setting fullScreenSprite to null and then
        /// halfScreenSprite to null leaves it false.
        /// </summary>
        public bool usingHalfImage_;

        private Texture2D m_fadeTexture;

        #region initialization

        private void Awake()
        {
            SetActive(false);
        }

        public void Init(bool fade = true)
        {
            if (fade)
            {
                CameraManager cameraManager = FungusManager.Instance.CameraManager;
                // One black texture, made on the first faded Init, makes the fade go to black.
                if (m_fadeTexture == null) m_fadeTexture = CameraManager.CreateColorTexture(Color.black, 32, 32);
                cameraManager.ScreenFadeTexture = m_fadeTexture;
                // Fades to opaque over half a second and builds the panel only once the screen is
                // black.
                FungusManager.Instance.CameraManager.Fade(1,.5f, () => { Initializer(true); } );
            }
            else
            {
                Initializer();
            }
        }

        private void Initializer(bool fade = false)
        {
            // Without a data object the title keeps its last text.
            if (currentObject_ != null)
            {
                TitleOfEncounter_.text = currentObject_.Title;
            }
            SetActive(true);
            if (fade)
            {
                // Fades back out of black over half a second; the panel is already shown by then.
                FungusManager.Instance.CameraManager.Fade(0, .5f, () => { SetActive(true); });
            }
        }

        #endregion

        #region Properties

        public Sprite fullScreenSprite
        {
            get { return FullScreenImage_.sprite; }
            set
            {
                FullScreenImage_.sprite = value;
                if (value == null)
                {
                    // A null sprite hides the image rather than leaving an empty Image enabled.
                    FullScreenImage_.enabled = false;
                    usingHalfImage_ = true;
                }
                else
                {
                    FullScreenImage_.enabled = true;
                    usingHalfImage_ = false;
                }
            }
        }
        public Sprite halfScreenSprite
        {
            get { return HalfScreenImage_.sprite; }
            set
            {
                HalfScreenImage_.sprite = value;
                if (value == null)
                {
                    HalfScreenImage_.enabled = false;
                    usingHalfImage_ = false;
                    
                }
                else
                {
                    HalfScreenImage_.enabled = true;
                    usingHalfImage_ = true;
                    
                }
            }
        }
        
        public string encounterName
        {
            get { return TitleOfEncounter_.text; }
            set { TitleOfEncounter_.text = value; }
        }

        public NarrativeData narrativeObject
        {
            get { return currentObject_; }
            set { currentObject_ = value; }
        }
        
        #endregion

        #region Canvas

        /// <summary>
        /// Defaults to showing. Hidden means transparent and also not taking clicks or raycasts, so
        /// widgets underneath stay usable.
        /// </summary>
        public void SetActive(bool active = true)
        {
            // use a flat set
            Background_.alpha = (active) ? 1 : 0;
            Background_.interactable = active;
            Background_.blocksRaycasts = active;
            
        }
        
        #endregion
    }
}
