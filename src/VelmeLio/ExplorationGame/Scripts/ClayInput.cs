/*
 * Turns raw Unity keyboard and mouse input into game events during exploration. While GeneralInput
 * is in Game mode, each frame it raycasts the mouse onto the cursor layer to find the map cell
 * under it. It then highlights that cell through an overlay tile set and raises OnCellClicked with
 * a button code, and maps Space and the number keys to Button values raised through OnButtonDown.
 * Cancel is raised in any input mode, and developer mode adds debug keys. The events and the
 * cursor mask are static, so the latest instance to wake sets them and OnDestroy clears the
 * events.
 */
using VelmeLio.DataObjects;
using VelmeLio.Scripts;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.UI;
using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    public class ClayInput : MonoBehaviour
    {
        public enum Button
        {
            Cancel,
            Wait,
            Ability1, Ability2, Ability3, Ability4, Ability5, Ability6, Ability7, Ability8, Ability9, Ability10,
        }
        /// <summary>
        /// Click codes passed to OnCellClicked for the main and secondary mouse buttons; each _ALT
        /// variant is 10 higher and is sent when either Shift key is held.
        /// </summary>
        public const int BUTTON_MAIN = 100;
        public const int BUTTON_MAIN_ALT = 110;
        public const int BUTTON_SEC = 200;
        public const int BUTTON_SEC_ALT = 210;
        public Color RedOverlay = new Color(1, 0, 0, .5f);
        public Color GreenOverlay = new Color(0, 1, 0, .5f);
        private OverlayTileDrawing.OverlayTile.Set m_overlay;
        /// <summary>
        /// Raycast mask for GetCellOnCursor; the value 1 selects only layer 0 until Awake copies
        /// CursorLayerMask in.
        /// </summary>
        static int m_cursorLayer = 1;
        public LayerMask CursorLayerMask;
        public static event System.Action<int, Cell> OnCellClicked;
        static ClayInput m_instance;
        public static event System.Action<Button> OnButtonDown;
        void Awake()
        {
            m_instance = this;
            // The overlay set is drawn on the "cursor" layer, and DrawCursor clears and redraws it
            // each frame.
            m_overlay = OverlayTileDrawing.Instance.CreateOverlayTileSet();
            m_overlay.setLayer(LayerMask.NameToLayer("cursor"));
            // LayerMask converts implicitly to its bit mask int, which is the form Physics.Raycast
            // takes.
            m_cursorLayer = CursorLayerMask;
        }
        void Update()
        {
            switch (GeneralInput.InputMode)
            {
                case GeneralInput.Mode.Game:
                    // Cell.NULL means the ray hit nothing, so no highlight is drawn and no clicks
                    // are handled that frame.
                    var cell = GetCellOnCursor();
                    if (cell != Cell.NULL)
                    {
                        DrawCursor(cell);
                        HandleMouseClicks(cell);
                    }
                    if (Input.GetKeyDown(KeyCode.C))
                    {
                        // C toggles the camera's follow component on and off.
                        ClayCamera.Instance.FollowTarget.enabled = !ClayCamera.Instance.FollowTarget.enabled;
                    }
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        triggerButtonDown(Button.Wait);
                    }


                    // Alpha0 comes before Alpha1 in KeyCode, so the loop below cannot reach it;
                    // the 0 key is mapped separately to Ability10.
                    if (Input.GetKeyDown(KeyCode.Alpha0))
                    {
                        triggerButtonDown(Button.Ability10);
                    }
                    for (int i = (int)Button.Ability1; i <= (int)Button.Ability9; i++)
                    {
                        // Relies on KeyCode.Alpha1 to Alpha9 being consecutive: for Ability3, i -
                        // Ability1 is 2, which gives Alpha3.
                        var keyCode = (int)KeyCode.Alpha1 + (i - (int)Button.Ability1);
                        if (Input.GetKeyDown((KeyCode)keyCode))
                        {
                            triggerButtonDown((Button)i);
                        }
                    }
                    break;
                default:
                    // Outside Game mode the highlight is removed, so no stale cursor tile stays on
                    // screen.
                    m_overlay.ClearAll();
                    break;
            }
            // Checked after the switch, so Cancel fires in every input mode.
            if (Input.GetButtonDown("Cancel"))
            {
                triggerButtonDown(Button.Cancel);
            }
            if (Game.DeveloperMode)
            {
                // Developer mode turns cell info on only if the printer was off. Leaving developer
                // mode turns it off only if it is still CellInfo, so other info modes are kept.
                if(CursorInfoPrinter.Instance.Mode == CursorInfoPrinter.InfoMode.None)
                {
                    CursorInfoPrinter.Instance.Mode = CursorInfoPrinter.InfoMode.CellInfo;
                }
                // F11 and F10 exclude each other within one frame, and so do F9 and F8.
                if (Input.GetKeyDown(KeyCode.F11))
                {
                    MoveTest.HandleStartPath();
                }
                else if (Input.GetKeyDown(KeyCode.F10))
                {
                    MoveTest.HandleEndPath();
                }
                if (Input.GetKeyDown(KeyCode.F9))
                {
                    DrawFogOfWarBlocks(true);
                }
                else if(Input.GetKeyDown(KeyCode.F8))
                {
                    DrawFogOfWarBlocks(false);
                }
            }else if(CursorInfoPrinter.Instance.Mode == CursorInfoPrinter.InfoMode.CellInfo)
            {
                CursorInfoPrinter.Instance.Mode = CursorInfoPrinter.InfoMode.None;
            }
        }
        /// <summary>
        /// Debug helper that spawns a dark or light fog prefab at every cell within 3 BFS steps of
        /// the cursor cell; the search accepts all cells. Both prefabs are loaded from Resources on
        /// each call.
        /// </summary>
        void DrawFogOfWarBlocks(bool spawnDark)
        {
            var darkPrefab = Resources.Load<GameObject>("Prefabs/FogBlockDark");
            var lightPrefab = Resources.Load<GameObject>("Prefabs/FogBlockLight");
            var cell = GetCellOnCursor();
            var range = 3;
            var cells = new BFS(Level.Instance.Map.Cells).Search(cell, range, c => true);

            foreach (var c in cells)
            {
                if (spawnDark)
                {
                    Instantiate(darkPrefab, c.WorldPosition, default(Quaternion));
                }
                else
                {
                    Instantiate(lightPrefab, c.WorldPosition, default(Quaternion));
                }
            }
        }
        void triggerButtonDown(Button btn)
        {
            // The null check is needed because invoking an event with no subscribers would throw.
            if (OnButtonDown != null)
                OnButtonDown.Invoke(btn);
        }
        void HandleMouseClicks(Cell cell)
        {
            var withShift = false;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                withShift = true;
            }
            // Main is checked first, so if both buttons go down in the same frame only the main
            // click is sent.
            if (Input.GetMouseButtonDown((int)MouseButton.Main))
            {
                // Shift adds 10: a Shift plus main click sends 110 instead of 100.
                var button = withShift ? BUTTON_MAIN_ALT : BUTTON_MAIN;
                if (OnCellClicked != null)
                    OnCellClicked(button, cell);
            }
            else if (Input.GetMouseButtonDown((int)MouseButton.Alt))
            {
                var button = withShift ? BUTTON_SEC_ALT : BUTTON_SEC;
                if (OnCellClicked != null)
                    OnCellClicked(button, cell);
            }
        }
        Color GetOverlayColor(Cell cell)
        {
            // Red marks cells that are blocked or occupied, and green marks all others.
            if (cell.IsBlocked || cell.IsOccupied)
                return RedOverlay;
            else return GreenOverlay;
        }
        void DrawCursor(Cell cell)
        {
            var color = GetOverlayColor(cell);
            // Clearing first keeps only the current cell highlighted.
            m_overlay.ClearAll();
            m_overlay.Draw(cell, color);
        }
        public static Vector3 MousePosition { get { return Input.mousePosition; } }
        public static Cell GetCellOnCursor()
        {
            var cam = Camera.main;
            RaycastHit hit;
            if (Physics.Raycast(cam.ScreenPointToRay(MousePosition), out hit, Mathf.Infinity, m_cursorLayer))
            {
                // Adding 0.5 before truncating rounds non-negative coordinates to the nearest
                // cell: a hit at x 2.6 becomes 3, and one at 2.4 becomes 2. World x maps to grid
                // x, and world z maps to grid y.
                return Level.Instance.Map.GetCell(new Vector2Int((int)(hit.point.x + .5f), (int)(hit.point.z + .5f)));
            }
            return Cell.NULL;
        }
        /// <summary>
        /// Only Cancel is mapped here, to Escape, read directly rather than through the "Cancel"
        /// input button used in Update. Any other button logs an error and returns false.
        /// </summary>
        internal static bool GetButtonDown(Button button)
        {
            switch (button)
            {
                case Button.Cancel:
                    return Input.GetKeyDown(KeyCode.Escape);

            }
            Debug.LogError("Unhandled Clay Input " + button);
            return false;
        }

        /// <summary>
        /// The events are static, so they are nulled here to drop handlers from this scene;
        /// m_cursorLayer keeps its last value.
        /// </summary>
        void OnDestroy()
        {
            OnCellClicked = null;
            m_instance = null;
            OnButtonDown = null;
        }
    }
}
