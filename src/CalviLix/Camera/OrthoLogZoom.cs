/*
 * Zooms an orthographic camera on an exponential scale: a zoom level L maps to orthographic size
 * powBase^(L*zoomLevelMultiplier), and the camera's size moves toward that target at a fixed rate.
 * Start needs a Camera on the same GameObject. It reads that camera's current size and turns it
 * back into a level, so the first frames hold still. Each Update may apply scroll input to the
 * level and clamp it, then recomputes the target size and steps the camera toward it.
 */
using UnityEngine;

namespace CalviLix.Camera {
    public class OrthoLogZoom : MonoBehaviour
    {
        private UnityEngine.Camera m_camera;
        public float powBase = 2;
        private float m_zoomLevel = 0;
        private float m_zoomTarget = 0;
        [SerializeField]
        private bool m_enableInput = false;
        public bool EnableInput {
            get { return m_enableInput; }
            set { m_enableInput = value; }
        }
        public float zoomLevelMultiplier = 1;

        public float minZoomLevel = 1;
        public float maxZoomLevel = 4;
        public float zoomSpeed = 1;
        // Start is called before the first frame update
        void Start()
        {
            m_camera = GetComponent<UnityEngine.Camera>();
            m_zoomTarget= m_camera.orthographicSize;
            m_zoomLevel = GetZoomLevel(m_zoomTarget);
        }
        
        private float GetZoomLevel(float size) {
            // Inverse of GetTargetOrthoSize: with powBase 2 and multiplier 1, size 8 gives level
            // 3. The size must be positive for the logarithm.
            return Mathf.Log(size,powBase) / zoomLevelMultiplier;
        }
        
        // Update is called once per frame
        void Update() {
            if(EnableInput) {
                // Scrolling up lowers the level and so the target size, which zooms in. Clamping
                // happens only here, so levels from Start or SetZoomLevel are used as given.
                m_zoomLevel -= Input.mouseScrollDelta.y;
                m_zoomLevel = Mathf.Max(minZoomLevel,Mathf.Min(maxZoomLevel,m_zoomLevel));
            }
            updateZoomTarget();
            handleZoom();
        }

        private void handleZoom() { 
            float distanceToTarget = (m_zoomTarget - m_camera.orthographicSize);
            float deltaZoom = zoomSpeed * Time.deltaTime;
            // Snaps onto the target once it is within one step, so the size does not overshoot and
            // jitter around it; e.g. a gap of 0.05 with a step of 0.1 lands exactly.
            if(Mathf.Abs(distanceToTarget) < deltaZoom) {
                m_camera.orthographicSize += distanceToTarget;
            } else {
                m_camera.orthographicSize += Mathf.Sign(distanceToTarget) * deltaZoom;
            }
            
            
        }
        private void updateZoomTarget() {
            DebugExtensions.Param("ZoomLevel",m_zoomLevel);
            m_zoomTarget = GetTargetOrthoSize(m_zoomLevel);
        }

        public float GetTargetOrthoSize(float zoomLevel) {
            return Mathf.Pow(powBase,zoomLevel*zoomLevelMultiplier);
        }

        public void SetZoomLevel(float level) {
            m_zoomLevel = level;
        }   
    }
}
