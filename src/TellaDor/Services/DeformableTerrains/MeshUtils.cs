/*
 * Builds flat grid meshes with vertices laid row-major along X, and computes how high a sphere of
 * a given radius must sit above a grid vertex so that it does not cut into the surrounding
 * triangles. The height search gathers six neighbours of a sample, from either a vertex list or a
 * DeformableTerrain, and moves them so the centre is at the origin. It then takes the largest
 * answer over the fan of triangles and the edges around that centre, never less than the radius.
 * The test methods report mismatches through Debug.LogError instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public static class MeshUtils
    {

        public static Mesh CreateDoubleGrid(List<Vector3> vertices, int sizeX, int sizeZ, float cellSizeX, float cellSizeZ, float offset)
        {
            // The offset must be positive and smaller than both cell sizes; zero, negative or too
            // large values throw before anything is built.
            if (offset <= 0 || cellSizeX <= offset || cellSizeZ <= offset)
                throw new ArgumentException("Offset must be over 0, very small, and less than cell sizes");

            // Interior samples become two vertices each and edge samples one, so 3 samples per row
            // give 2 * 3 - 2 = 4 vertices.
            int totalSizeX = sizeX * 2 - 2;
            int totalSizeZ = sizeZ * 2 - 2;

            Mesh mesh = MeshUtils.CreateGrid(vertices, totalSizeX, totalSizeZ);
            // CreateGrid keeps only the full rows that fit a 16bit mesh.
            totalSizeZ = vertices.Count / totalSizeX;

            float halfOffset = offset / 2;
            int sampleElementIndex = 0;
            bool oddX = false;
            for (int i = 0; i < totalSizeZ; i++)
            {
                int z = (i + 1) / 2;
                bool oddZ = (i + 1) % 2 == 1;

                for (int j = 0; j < totalSizeX; j++)
                {

                    // Vertex j maps to sample (j + 1) / 2: for 3 samples, j = 0..3 gives samples
                    // 0, 1, 1, 2, and the two copies of sample 1 land at cellSizeX - halfOffset
                    // and cellSizeX + halfOffset, one offset apart.
                    int x = (j + 1) / 2;
                    oddX = (j + 1) % 2 == 1;

                    float posX = x * cellSizeX;
                    float posZ = z * cellSizeZ;

                    // The first and last vertex of a row are the grid edges and stay exactly on
                    // their sample.
                    if (j != 0 && j != totalSizeX - 1)
                        posX += oddX ? halfOffset : -halfOffset;

                    if (i != 0 && i != totalSizeZ - 1)
                        posZ += oddZ ? halfOffset : -halfOffset;

                    sampleElementIndex = i * totalSizeX + j;
                    // Only the list is rewritten here; the mesh keeps the positions CreateGrid
                    // gave it until the caller passes the list to it.
                    vertices[sampleElementIndex] = new Vector3(posX, 0, posZ);
                }
            }

            return mesh;
        }

        /// <summary>
        /// Fills vertices with sizeX * sizeZ positions spaced cellSize apart at index z * sizeX +
        /// x, and returns a mesh with two triangles per cell, UVs, normals and tangents; the list
        /// is cleared first, so its old content is lost.
        /// </summary>
        public static Mesh CreateGrid(List<Vector3> vertices, int sizeX, int sizeZ, float cellSize = 1.0f)
        {

            Mesh mesh = new Mesh();

            int sampleSize = sizeX * sizeZ;

            if (vertices != null)
                vertices.Clear();

            // Fix for not having mesh data
            if (sampleSize == 0)
            {
                // An empty request logs and returns a mesh with no vertices, leaving the list
                // cleared.
                Debug.LogError("Mesh has no vertices. Check parameters!");
                return mesh;
            }

            // Clamp mesh vertices to a maximum of a 16bit integer (limitation of Unity)
            if (sampleSize > 65535)
            {
                Debug.LogError("Mesh has " + sampleSize + ", more than the allowed limit for 16bit (65535). It will be truncated and have errors.");
                sampleSize = 65530;
                // Rows that would pass the limit are dropped: 300 by 300 is 90000 vertices, so
                // sizeZ becomes 65530 / 300 = 218 rows, or 65400 vertices, and callers recover the
                // kept rows as vertices.Count / sizeX.
                sizeZ = Mathf.FloorToInt(sampleSize / sizeX);
            }

            int index;

            #region Generation

            //vertex generation
            for (int z = 0; z < sizeZ; z++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    vertices.Add(new Vector3(x * cellSize, 0, z * cellSize));
                }
            }
            //mesh triangles
            int[] triangles = new int[(sizeX - 1) * (sizeZ - 1) * 6];
            Vector2[] UVs = new Vector2[vertices.Count];

            // UVs run from 0 up to (size - 1) / size, for example 0.75 for the last of 4 columns.
            float scaleX = 1f / sizeX;
            float scaleZ = 1f / sizeZ;

            index = -1;

            for (int x = 0; x < sizeX; x++)
            {
                for (int z = 0; z < sizeZ; z++)
                {
                    // The loops run X outer, but i is the row-major index, and each cell's six
                    // indices are written in sequence whatever the visiting order.
                    int i = z * sizeX + x;

                    UVs[i] = new Vector2(x * scaleX, z * scaleZ);
                    if (x < sizeX - 1 && z < sizeZ - 1)
                    {
                        // The cell with corner i is split along its diagonal from i to i + sizeX +
                        // 1 into the triangles (i, i + sizeX + 1, i + 1) and (i, i + sizeX, i +
                        // sizeX + 1).
                        triangles[++index] = i;
                        triangles[++index] = i + sizeX + 1;
                        triangles[++index] = i + 1;

                        triangles[++index] = i;
                        triangles[++index] = i + sizeX;
                        triangles[++index] = i + sizeX + 1;
                    }
                }
            }
            #endregion

            mesh.SetVertices(vertices);
            mesh.triangles = triangles;
            mesh.uv = UVs;

            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
            mesh.RecalculateTangents();

            return mesh;
        }

        /// <summary>
        /// As the terrain overload, over vertices laid row-major along X (index z * sizeX + x).
        /// </summary>
        public static float FindMinParticleHeightWithNoCollision(List<Vector3> vertices, float radius, int vertexIndex, int sampleX, int sampleZ, int sizeX, int sizeZ)
        {
            // Neighbours past the grid edge are replaced by the centre itself; the core method
            // skips their plane and edge tests through the same bounds checks.
            Vector3 p0 = vertices[vertexIndex];
            Vector3 p1 = sampleX < sizeX - 1 ? vertices[vertexIndex + 1] : p0;
            // The +X+Z diagonal is one row up and one column right, hence + sizeX + 1.
            Vector3 p2 = (sampleX < sizeX - 1 && sampleZ < sizeZ - 1) ? vertices[vertexIndex + sizeX + 1] : p0;
            Vector3 p3 = sampleZ < sizeZ - 1 ? vertices[vertexIndex + sizeX] : p0;
            Vector3 p4 = sampleX > 0 ? vertices[vertexIndex - 1] : p0;
            Vector3 p5 = (sampleX > 0 && sampleZ > 0) ? vertices[vertexIndex - sizeX - 1] : p0;
            Vector3 p6 = sampleZ > 0 ? vertices[vertexIndex - sizeX] : p0;

            return FindMinParticleHeightWithNoCollision(radius, sampleX, sampleZ, sizeX, sizeZ, p0, p1, p2, p3, p4, p5, p6);
        }

        public static float FindMinParticleHeightWithNoCollision(DeformableTerrain terrain, float radius, int sampleX, int sampleZ, int sizeX, int sizeZ)
        {
            // Same neighbour pattern as the list overload, read from the terrain's sample
            // positions.
            Vector3 p0 = terrain.GetPositionFromSample(sampleX, sampleZ, true, false);
            Vector3 p1 = sampleX < sizeX - 1 ? terrain.GetPositionFromSample(sampleX + 1, sampleZ, true, false) : p0;
            Vector3 p2 = (sampleX < sizeX - 1 && sampleZ < sizeZ - 1) ? terrain.GetPositionFromSample(sampleX + 1, sampleZ + 1, true, false) : p0;
            Vector3 p3 = sampleZ < sizeZ - 1 ? terrain.GetPositionFromSample(sampleX, sampleZ + 1, true, false) : p0;
            Vector3 p4 = sampleX > 0 ? terrain.GetPositionFromSample(sampleX - 1, sampleZ, true, false) : p0;
            Vector3 p5 = (sampleX > 0 && sampleZ > 0) ? terrain.GetPositionFromSample(sampleX - 1, sampleZ - 1, true, false) : p0;
            Vector3 p6 = sampleZ > 0 ? terrain.GetPositionFromSample(sampleX, sampleZ - 1, true, false) : p0;

            return FindMinParticleHeightWithNoCollision(radius, sampleX, sampleZ, sizeX, sizeZ, p0, p1, p2, p3, p4, p5, p6);
        }

        /// <summary>
        /// The search around the centre p0 from its neighbours at +X, +X+Z, +Z, -X, -X-Z and -Z.
        /// </summary>
        private static float FindMinParticleHeightWithNoCollision(float radius, int sampleX, int sampleZ, int sizeX, int sizeZ, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 p5, Vector3 p6)
        {
            float searchRadius = radius;

            // Working relative to the centre puts p0 at the origin, so every height found is
            // measured above the centre vertex.
            p1 -= p0;
            p2 -= p0;
            p3 -= p0;
            p4 -= p0;
            p5 -= p0;
            p6 -= p0;

            p0 = Vector3.zero;
            Ray r = new Ray(p0, Vector3.up);

            // planes
            float height;

            // The six triangles of the fan pair p0 with (p1, p2), (p2, p3), (p3, p4), (p4, p5),
            // (p5, p6) and (p6, p1); each is tried only when all its corners lie on the grid.
            if (sampleX < sizeX - 1 && sampleZ < sizeZ - 1)
            {
                height = GetHeightOnPlane(p0, p1, p2, radius);
                if (height > searchRadius)
                    searchRadius = height;

                height = GetHeightOnPlane(p0, p2, p3, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }
            if (sampleX > 0 && sampleZ < sizeZ - 1)
            {
                height = GetHeightOnPlane(p0, p3, p4, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }

            if (sampleX > 0 && sampleZ > 0)
            {
                height = GetHeightOnPlane(p0, p4, p5, radius);
                if (height > searchRadius)
                    searchRadius = height;

                height = GetHeightOnPlane(p0, p5, p6, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }
            if (sampleX < sizeX - 1 && sampleZ > 0)
            {
                height = GetHeightOnPlane(p0, p6, p1, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }

            // vectors
            Quaternion rotation = new Quaternion();
            // Edges are tested in the vertical XY plane because GetHeightOnVector reads only x and
            // y; the +X and -X edges already lie there, and the others are turned about Y onto the
            // X axis.
            if (sampleX < sizeX - 1)
            {
                height = GetHeightOnVector(p0, p1, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }
            if (sampleX < sizeX - 1 && sampleZ < sizeZ - 1)
            {
                // A 45 degree turn about Y maps the diagonal (1, y, 1) to (1.414, y, 0), keeping
                // its length and rise.
                rotation.eulerAngles = new Vector3(0, 45f, 0);
                p2 = rotation * p2;
                height = GetHeightOnVector(p0, p2, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }
            if (sampleZ < sizeZ - 1)
            {
                // A 90 degree turn about Y maps +Z onto +X.
                rotation.eulerAngles = new Vector3(0, 90f, 0);
                p3 = rotation * p3;
                height = GetHeightOnVector(p0, p3, radius);
                if (height > searchRadius)
                    searchRadius = height;

            }
            if (sampleX > 0)
            {
                height = GetHeightOnVector(p0, p4, radius);
                if (height > searchRadius)
                    searchRadius = height;

            }
            if (sampleX > 0 && sampleZ > 0)
            {
                // The same 45 degree turn maps (-1, y, -1) to (-1.414, y, 0), on the -X side.
                rotation.eulerAngles = new Vector3(0, 45f, 0);
                p5 = rotation * p5;
                height = GetHeightOnVector(p0, p5, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }
            if (sampleZ > 0)
            {
                rotation.eulerAngles = new Vector3(0, 90f, 0);
                p6 = rotation * p6;
                height = GetHeightOnVector(p0, p6, radius);
                if (height > searchRadius)
                    searchRadius = height;
            }

            // The result is the largest height found, and at least radius.
            return searchRadius;
        }

        public static float GetHeightOnPlane(Vector3 p0, Vector3 p1, Vector3 p2, float radius)
        {
            // When the centre is higher than both other corners, the face slopes away and cannot
            // lift the sphere above radius.
            if (p0.y > p1.y && p0.y > p2.y)
                return radius;

            Ray ray = new Ray(p0, Vector3.up);
            float rayHeight = radius;

            Plane plane = new Plane(p0, p1, p2);
            // The normal is turned up whatever the winding, so the sphere centre lies above the
            // surface.
            Vector3 normal = plane.normal * Mathf.Sign(plane.normal.y);
            // Moving the plane one radius along the upward normal gives the surface the sphere
            // centre slides on, so the upward ray from p0 meets it at the centre's height; for a
            // flat face that is exactly radius.
            plane.Translate(normal * radius);
            float distance;
            if (plane.Raycast(ray, out distance))
            {
                if (distance > 0)
                {
                    // The sphere touches the plane one radius below its centre, against the normal.
                    Vector3 hitPoint = ray.GetPoint(distance) - normal * radius;

                    // The hit counts only if its XZ projection falls inside the triangle's
                    // footprint; PointInTriangle reads x and y, so z is passed as y.
                    if (MathUtils.PointInTriangle(new Vector3(hitPoint.x, hitPoint.z, 0), new Vector3(p0.x, p0.z, 0), new Vector3(p1.x, p1.z, 0), new Vector3(p2.x, p2.z, 0)))
                        rayHeight = distance;
                }
            }
            // With no hit, a hit behind p0, or a contact outside the triangle, the answer stays
            // radius.
            return rayHeight;
        }

        public static float GetHeightOnVector(Vector3 p0, Vector3 p1, float radius)
        {
            // Only a rising edge can lift the sphere; flat and falling ones return radius.
            if (p0.y < p1.y)
            {
                Vector3 perpendicular = GetPerpendicularVector(p1);
                // The sphere touches the edge at -perpendicular.x * radius along X, where the edge
                // is p1.y / p1.x times as high, and the centre is perpendicular.y * radius above
                // that: for p1 = (1, 1, 0) and radius 1, perpendicular is (-0.707, 0.707, 0), so h
                // = 0.707 + 0.707 = 1.414.
                float h = perpendicular.y * radius;

                // A near-vertical edge has no usable slope, so only the perpendicular term counts.
                if (Math.Abs(p1.x) > 0.0001f)
                    h += (p1.y * (-perpendicular.x) * radius) / p1.x;

                if (h > radius)
                    return h;
            }
            return radius;
        }

        /// <summary>
        /// Returns the unit vector in the vertical plane through vector that is perpendicular to it
        /// and points up: the double cross product equals up * |v|^2 - v * v.y, whose y is x^2 +
        /// z^2 and never negative. Straight up spans no such plane, so Vector3.left is returned
        /// instead.
        /// </summary>
        public static Vector3 GetPerpendicularVector(Vector3 vector)
        {
            if (vector == Vector3.up)
                return Vector3.left;

            Vector3 a = Vector3.Cross(Vector3.up, vector);
            return Vector3.Cross(vector, a).normalized;
        }

        #region Tests
        public static void Test_GetHeightOnVector()
        {
            Debug.Log("Testing GetHeightOnVector");

            // Only a rising edge lifts the particle: at 45 degrees to radius * sqrt(2).
            CheckTestResult("GetHeightOnVector flat", GetHeightOnVector(Vector3.zero, new Vector3(1, 0, 0), 1), 1);
            CheckTestResult("GetHeightOnVector falling", GetHeightOnVector(Vector3.zero, new Vector3(1, -1, 0), 1), 1);
            CheckTestResult("GetHeightOnVector rising", GetHeightOnVector(Vector3.zero, new Vector3(1, 1, 0), 1), Mathf.Sqrt(2));
            CheckTestResult("GetHeightOnVector rising backwards", GetHeightOnVector(Vector3.zero, new Vector3(-1, 1, 0), 0.5f), 0.5f * Mathf.Sqrt(2));
        }

        public static void Test_GetPerpendicularVector()
        {
            Debug.Log("Testing GetPerpendicularVector");

            CheckTestResult("GetPerpendicularVector up", GetPerpendicularVector(Vector3.up), Vector3.left);
            CheckTestResult("GetPerpendicularVector right", GetPerpendicularVector(Vector3.right), Vector3.up);
            CheckTestResult("GetPerpendicularVector rising", GetPerpendicularVector(new Vector3(1, 1, 0)), new Vector3(-1, 1, 0).normalized);
        }

        /// <summary>
        /// Each case builds a 3 by 3 grid around vertex 4, which is sample (1, 1), or a single
        /// vertex, and checks the height above the centre with radius 1.
        /// </summary>
        public static void Test_FindMinParticleHeightWithNoCollision()
        {
            Debug.Log("Testing FindMinParticleHeightWithNoCollision");

            float radius = 1f;
            List<Vector3> vertices = new List<Vector3>();

            // validate all 0
            vertices.Clear();
            vertices.Add(new Vector3(-1, 0, -1));
            vertices.Add(new Vector3(0, 0, -1));
            vertices.Add(new Vector3(1, 0, -1));

            vertices.Add(new Vector3(-1, 0, 0));
            vertices.Add(new Vector3(0, 0, 0));
            vertices.Add(new Vector3(1, 0, 0));

            vertices.Add(new Vector3(-1, 0, 1));
            vertices.Add(new Vector3(0, 0, 1));
            vertices.Add(new Vector3(1, 0, 1));

            // On a flat grid, every plane and edge returns the radius.
            CheckTestResult("FindMinParticleHeightWithNoCollision flat", FindMinParticleHeightWithNoCollision(vertices, radius, 4, 1, 1, 3, 3), 1);

            // validate center 1: the particle rests on the raised centre itself
            vertices.Clear();
            vertices.Add(new Vector3(-1, 0, -1));
            vertices.Add(new Vector3(0, 0, -1));
            vertices.Add(new Vector3(1, 0, -1));

            vertices.Add(new Vector3(-1, 0, 0));
            vertices.Add(new Vector3(0, 1, 0));
            vertices.Add(new Vector3(1, 0, 0));

            vertices.Add(new Vector3(-1, 0, 1));
            vertices.Add(new Vector3(0, 0, 1));
            vertices.Add(new Vector3(1, 0, 1));

            CheckTestResult("FindMinParticleHeightWithNoCollision centre raised", FindMinParticleHeightWithNoCollision(vertices, radius, 4, 1, 1, 3, 3), 1);

            // validate all 0
            vertices.Clear();
            vertices.Add(new Vector3(0, 0, 0));

            // With one vertex, every neighbour test is skipped by the bounds checks, which leaves
            // the radius.
            CheckTestResult("FindMinParticleHeightWithNoCollision single vertex", FindMinParticleHeightWithNoCollision(vertices, radius, 0, 0, 0, 1, 1), 1);

            // validate 1s: the walls rise at 45 degrees, so the particle rests radius * sqrt(2) above the centre
            vertices.Clear();
            vertices.Add(new Vector3(-1, 1, -1));
            vertices.Add(new Vector3(0, 1, -1));
            vertices.Add(new Vector3(1, 1, -1));

            vertices.Add(new Vector3(-1, 1, 0));
            vertices.Add(new Vector3(0, 0, 0));
            vertices.Add(new Vector3(1, 1, 0));

            vertices.Add(new Vector3(-1, 1, 1));
            vertices.Add(new Vector3(0, 1, 1));
            vertices.Add(new Vector3(1, 1, 1));

            CheckTestResult("FindMinParticleHeightWithNoCollision centre sunk", FindMinParticleHeightWithNoCollision(vertices, radius, 4, 1, 1, 3, 3), Mathf.Sqrt(2));

            vertices.Clear();
        }

        /// <summary>
        /// Compares within an absolute tolerance of 0.0001 and only logs, so a failing test does
        /// not stop execution.
        /// </summary>
        private static void CheckTestResult(string test, float result, float expected)
        {
            if (Mathf.Abs(result - expected) > 0.0001f)
                Debug.LogError(test + " failed: " + result + " instead of " + expected);
        }

        private static void CheckTestResult(string test, Vector3 result, Vector3 expected)
        {
            if ((result - expected).magnitude > 0.0001f)
                Debug.LogError(test + " failed: " + result + " instead of " + expected);
        }
        #endregion
    }
}
