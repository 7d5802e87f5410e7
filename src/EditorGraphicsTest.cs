/*
 * Draws a flat quad of width by depth at a world position with Graphics.DrawMesh, which renders
 * for one frame only, so Draw must be called every frame. The class is not a MonoBehaviour, so
 * Unity never calls its Update. Draw calls Update first, which rebuilds the quad when the size has
 * changed. The material is loaded from Resources in the constructor.
 */
using UnityEngine;

public class EditorGraphicsTest {
    /// <summary>
    /// Builds a quad on the XZ plane from the origin to (width, 0, depth). It faces up, and its UVs
    /// stretch one copy of the texture across it.
    /// </summary>
    public class FloorQuad {
        public int width=0,depth=0;
        private Vector3[] vertices={ };
        public Mesh mesh=null;

        public FloorQuad(int w, int d) {
            mesh = new Mesh();
            mesh.name = "FloorQuad: "+w.ToString()+" x "+d.ToString();
            width = w;
            depth = d;
            vertices = new Vector3[4];
            vertices[0] = new Vector3(0,0,0);
            vertices[1] = new Vector3(width,0,0);
            vertices[2] = new Vector3(0,0,depth);
            vertices[3] = new Vector3(width,0,depth);

            mesh.vertices = vertices;

            // Both triangles wind clockwise when seen from above, which Unity treats as the front
            // face.
            int[] tris = new int[6]
            {
                // lower left triangle
                0, 2, 1,
                // upper right triangle
                2, 3, 1
            };
            mesh.triangles = tris;

            Vector3[] normals = new Vector3[4];

            for (int i=0;i<4;i++) {
                // The negation of down, which is straight up.
                normals[i] = -Vector3.down;
            }
            mesh.normals = normals;

            Vector2[] uv = new Vector2[4];
            uv[0] = new Vector2(0, 0);
            uv[1] = new Vector2(1, 0);
            uv[2] = new Vector2(0, 1);
            uv[3] = new Vector2(1, 1);
            mesh.uv = uv;
        }
        

    }

    [SerializeField]
    public int width;

    [SerializeField]
    public int depth;

    private FloorQuad floor;

    [SerializeField]
    public Vector3 position;

    [SerializeField]
    public Material material=null;

    private bool m_draw = false;
    private MeshFilter m_meshFilter = null;
    private MeshRenderer m_meshRenderer = null;

    public EditorGraphicsTest() {
        material = Resources.Load<Material>("Materials/FloorHighlight");
    }
    private void Update() {
        // Rebuilds the mesh only when the size changes, and frees the old one.
        if(floor == null || floor.width != width || floor.depth != depth) {
            if(floor != null) Object.Destroy(floor.mesh);

            floor = new FloorQuad(width,depth);
        }
    }
    public void Draw() {
        Update();
        Graphics.DrawMesh(floor.mesh,position,Quaternion.identity,material,0);
    }

    public void Draw(Vector3 position, int width, int depth) {
        this.position = position;
        this.width = width;
        this.depth = depth;
        Draw();
    }
}
