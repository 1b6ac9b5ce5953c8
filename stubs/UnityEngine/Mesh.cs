// Stand-in for the Unity engine's Mesh (not served by any registry): it keeps vertices, triangles,
// uv, normals and bounds; nothing renders it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            // Unlike Unity, which logs an error and leaves the triangles unset, this stub does not
            // check that every index is below vertexCount.
            set { _triangles = (int[])value.Clone(); }
        }

        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; }
        public int vertexCount => _vertices.Length;

        public void SetVertices(List<Vector3> inVertices)
        {
            _vertices = inVertices.ToArray();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices)
                b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>
        /// Each vertex gets the normalised sum of the normals of the triangles around it.
        /// </summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length)
                    continue;
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
                n[i] = n[i].normalized;
            normals = n;
        }

        /// <summary>
        /// The body is empty, so tangents are never computed here, whereas Unity fills the mesh's
        /// tangents from its normals and uv.
        /// </summary>
        public void RecalculateTangents()
        {
        }
    }
}
