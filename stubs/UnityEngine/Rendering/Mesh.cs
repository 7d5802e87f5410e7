// Stand-in for UnityEngine.Mesh (Unity engine): vertex, triangle, uv and normal arrays with computed normals and bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        int[] m_triangles = new int[0];
        Vector3[] m_normals = new Vector3[0];
        Vector2[] m_uv = new Vector2[0];

        /// <summary>Setting the vertices recalculates the bounds.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])m_vertices.Clone();
            set
            {
                m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone();
                RecalculateBounds();
            }
        }

        public int vertexCount => m_vertices.Length;

        public int[] triangles
        {
            get => (int[])m_triangles.Clone();
            // Out-of-range indices throw here and a count not divisible by three passes; Unity
            // logs an error for both, and it recalculates the bounds on this setter, which this
            // stub does not.
            set
            {
                int[] tris = value ?? new int[0];
                foreach (int index in tris)
                {
                    if (index < 0 || index >= m_vertices.Length)
                    {
                        throw new ArgumentException("Mesh.triangles: index " + index + " is out of bounds of " + m_vertices.Length + " vertices.");
                    }
                }
                m_triangles = (int[])tris.Clone();
            }
        }

        public Vector3[] normals
        {
            get => (Vector3[])m_normals.Clone();
            set => m_normals = (Vector3[])(value ?? new Vector3[0]).Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_uv.Clone();
            set => m_uv = (Vector2[])(value ?? new Vector2[0]).Clone();
        }

        public Bounds bounds { get; set; }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                bounds = default(Bounds);
                return;
            }
            Bounds b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        /// <summary>Each vertex's normal is the normalized sum of its triangles' face normals (clockwise winding faces the viewer).</summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[m_vertices.Length];
            for (int i = 0; i + 2 < m_triangles.Length; i += 3)
            {
                int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
                Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]).normalized;
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            m_normals = sums;
        }
    }
}
