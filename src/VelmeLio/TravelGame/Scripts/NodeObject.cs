using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.ContextMenu;
using TMPro;
using UnityEngine;

namespace VelmeLio.TravelGame.Scripts {
/**
 * A Gameworld Node for the landMap
 */
public class NodeObject : MonoBehaviour {
	public static readonly float CONTEXT_MENU_DISTANCE =2f;

	private World.Node m_node;


	/**
	 * This properties should have a data node, but unless created dynamically,  it does not.
	 * Instead, set the static Id if you want specific locations to always have the same
	 * node
	 */
	public WorldNodeData data;

	[Tooltip("id for static node which always exists in this location. Use to pre-determine certain locations in Editor")]
	public string staticNodeId;


	private TextMeshPro m_text;

	/*
	The context menu for a node object.
	*/
	private ContextMenu.ContextMenu m_contextMenu;

	/*
	When do we start fading the context menu.
	*/
	private float m_fadeTimer;

	/**
	 * Our node representation in the world
	 */
	public World.Node Node {
		get {
			return m_node;
		}
		set {
			m_node = value;
			updateInfo(m_node);
		}
	}

	private void updateInfo(World.Node node) {
		m_text.text = node.ShortDesc;
	}

	/**
	 * Sector coordinates for this node.
	 */
	public Vector2Int SectorCoords {
		get {
			Vector3 pos = transform.position;
			// Adding 0.5 before truncating rounds positive coordinates to the nearest tile: 2.6
			// gives 3.
			return new Vector2Int((int)(pos.x+0.5f),(int)(transform.position.y +0.5f));
		}
	}

	private void Awake() {
		m_text = GetComponentInChildren<TextMeshPro>();
		// this will be static nodes with  staticNodeIds which are in place (or where they need to be) when the game starts.
		if( data == null) {
			if( staticNodeId != null && staticNodeId != string.Empty) {
				Game.Instance.World.RegisterStaticNode(this, staticNodeId);
			}
		}
		// otherwise we can register this
		else {
			Game.Instance.World.RegisterStaticNode(this,data.Id);
		}
	}

	// Start is called before the first frame update
	private void Start() {

	}

	// Update is called once per frame
	private void Update() {
		if( m_contextMenu != null) {
			m_fadeTimer += Time.deltaTime;
			// The menu stays only while the player keeps touching the node; SetPlayerVicinity
			// resets the timer, so half a second with no contact dismisses it.
			if( m_fadeTimer >= 0.5f) {
				m_contextMenu.Dismiss();
				m_contextMenu = null;
			}
		}
	}

	internal void SetPlayerVicinity(Vector3 playerPos) {
		if( Node != null) {
			m_fadeTimer = 0;
			// The small x shift keeps the direction non-zero when the player stands exactly on the
			// node.
			Vector3 dir = playerPos - transform.position + new Vector3(0.01f,0.0f,0.0f) * -1;
			Vector3 diff = dir.normalized * CONTEXT_MENU_DISTANCE;

			if( m_contextMenu == null) {
				m_contextMenu = ContextMenu.ContextMenu.Create(Node.ShortDesc,
				                                               Node.GetActionNames(),
				                                               transform.position + diff);
				m_contextMenu.OnButtonClicked += HandleNodeAction;
			}
			else {
				m_contextMenu.UpdatePosition(transform.position + diff );
			}
		}
	}
	private void HandleNodeAction(int action) {
		if( m_node != null) {
			// The action index must line up with the list from GetActionNames that built the menu.
			m_node.GetActions()[action].Execute();
			// The reference is dropped so the next contact builds a new menu.
			m_contextMenu = null;
		}
	}

	internal void SetVisible(bool v) {
		ULog.Log("NodeObject"+ this.name + " set visible: " + v);
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		foreach( SpriteRenderer r in renderers) {
			r.enabled = v;
		}
		m_text.enabled = v;
	}
}

}
