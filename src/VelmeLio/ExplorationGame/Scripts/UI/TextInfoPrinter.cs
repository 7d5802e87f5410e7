/*
 * Base for components that show a floating text box on screen above their GameObject; subclasses
 * supply the text through RefreshString. Start creates the box from a Resources prefab under the
 * object named _canvas. It hides the box unless developer mode is on or alwaysEnable is set, and
 * schedules the first RefreshString for 0.1 seconds later. Enabling or disabling the component
 * shows or hides the box, and developer mode changes toggle enabled unless alwaysEnable is set.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public abstract class TextInfoPrinter : MonoBehaviour
    {
        private GameObject m_printer;
        public Vector2 offset;
        public bool alwaysEnable = false;

        private TextMeshProUGUI m_text;
        public TextMeshProUGUI Text => m_text;

        public bool developerModeChange = true;

        protected virtual void Start()
        {
            GameObject canvas = GameObject.Find( "_canvas" );
            // Without the canvas no box is created; m_printer stays null and the later members
            // skip their work.
            if ( canvas == null )
            {
                Debug.LogError( "Canvas not found! for TextInfoPrinter" );
                return;
            }

            m_printer = Instantiate<GameObject>( Resources.Load<GameObject>( "Prefabs/SimpleTextBox" ) );

            m_printer.transform.SetParent( canvas.transform );
            m_text = m_printer.GetComponentInChildren<TextMeshProUGUI>();

            if ( developerModeChange )
            {
                Game.OnDeveloperModeChanged += OnDeveloperModeChange;
            }

            if ( !Game.DeveloperMode && !alwaysEnable )
            {
                enabled = false;
                m_printer.SetActive( false );
            }

            m_text.text = string.Empty;

            Invoke( "RefreshString", 0.1f );
        }
        protected abstract void RefreshString();

        private void OnDeveloperModeChange( bool developerMode )
        {
            if ( !alwaysEnable )
            {
                enabled = developerMode;
            }
        }

        protected virtual void Update()
        {
            // Each frame, this object's world position is projected through the main camera, and
            // offset is added in screen pixels.
            if ( m_printer != null )
                m_printer.transform.position = RectTransformUtility.WorldToScreenPoint( Camera.main, transform.position ) + offset;
        }

        public void setVisible( bool visible )
        {
            if ( m_printer != null )
            {
                m_printer.SetActive( visible );
            }
        }

        private void OnEnable()
        {
            if ( m_printer != null )
            {
                m_printer.SetActive( true );
            }
        }
        private void OnDisable()
        {
            if ( m_printer != null )
            {
                m_printer.SetActive( false );
            }
        }

        private void OnDestroy()
        {
            Game.OnDeveloperModeChanged -= OnDeveloperModeChange;
            Destroy( m_printer );
        }
    }


}
