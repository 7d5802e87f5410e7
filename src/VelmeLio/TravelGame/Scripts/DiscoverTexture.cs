using CalviLix.Util;
using VelmeLio.DataObjects;
using UnityEngine;

namespace VelmeLio.TravelGame.Scripts {
/*
	A texture to handle the visibility of the game world.
*/
public class DiscoverTexture : MonoBehaviour {
	/// <summary>
	/// The texture is size*resolution pixels per side: 64*2 gives 128x128.
	/// </summary>
	public int size = 64; // size in "map coordinates"
	public int resolution = 2; // number of pixels per "map coordinate

	public Vector2Int positionOffset; // if scene position != sector positions.
	public FilterMode textureFilter;

	/*
	 * Colors for sector display
	 */
	public Color COLOR_HIDDEN = new Color(0, 0, 0, 1.0f);
	/// <summary>
	/// Revealed areas keep a quarter-alpha shade, while explored areas are fully clear.
	/// </summary>
	public Color COLOR_REVEALED = new Color(0, 0, 0, 0.25f);
	public Color COLOR_EXPLORED = new Color(0, 0, 0, 0.0f);

	// Real world texture used for this component
	private Texture2D m_texture;
	private Sprite m_sprite;

	private SpriteRenderer m_spriteRender;

	private void Awake() {
		m_spriteRender = GetComponent<SpriteRenderer>();
		// Everything starts hidden, and painting only ever changes single tiles.
		m_texture = CreateTexture(size * resolution, COLOR_HIDDEN);
		m_sprite = CreateSprite(m_texture);

		m_spriteRender.sprite = m_sprite;
		// Registering in Awake lets the world paint tiles from the first Start on.
		Game.Instance.World.ExploreTex = this;
	}

	// Start is called before the first frame update
	private void Start() {

	}

	private Sprite CreateSprite(Texture2D tex) {
		return Sprite.Create(
			tex,
			new Rect(0, 0, tex.width, tex.height),
			new Vector2(0.5f,0.5f),  
			resolution);              
	}

	private Texture2D CreateTexture(int size, Color color) {
		Texture2D tex = new Texture2D(size, size, TextureFormat.RGBA32, false);
		tex.filterMode = textureFilter;
		tex.name = "SectorTexture";
		Color[] pixels = tex.GetPixels();
		for (int i=0; i < pixels.Length; i++) {
			pixels[i] =  color;
		}
		tex.SetPixels(pixels);
		tex.Apply();
		return tex;
	}

	private void log(string s, ULog.Verbose v = ULog.Verbose.Debug) {
		ULog.Log(s,v,"DISCOVER_TEXTURE");
	}

	public void SetExplored(Vector2Int coords) {
		SetExplored(new Vector2Int[]{coords});
	}

	public void SetExplored(Vector2Int[] coordsArray) {
		PaintTiles(coordsArray,COLOR_EXPLORED);
	}

	public void SetVisible(Vector2Int[] coordsArray) {
		PaintTiles(coordsArray, COLOR_REVEALED);
	}

	/**
	 * Set hte texture colors for the given set of points
	 */
	public void PaintTiles(Vector2Int[] coords, Color color) {
		for (int i = 0; i < coords.Length; i++) {
			// The offset moves sector coordinates into texture space, for when the scene origin
			// differs from sector origin.
			paint(coords[i].x + positionOffset.x, coords[i].y + positionOffset.y, color);
		}
		// Apply runs once per batch rather than once per tile, because uploads are costly.
		m_texture.Apply();

		Destroy(m_sprite);
		m_sprite = CreateSprite(m_texture);
		m_spriteRender.sprite = m_sprite;
	}

	/**
	 * paint me pretty
	 */
	private void paint( int x, int y, Color color) {
		// Tile (3,5) at resolution 2 fills the pixels from (6,10) to (7,11).
		int px = x * resolution;
		int py = y * resolution;

		// square each "tile" into n pixels based on the resolution setting (i.e. if resolution = 2,
		// we 2 pixels per tile coordinate.
		for (int dx = 0; dx < resolution; dx++) {
			for (int dy = 0; dy < resolution; dy++) {
				m_texture.SetPixel(px + dx, py + dy, color);
			}
		}
	}

}

}
