/*
 * Tests the MeshUtils and MathUtils helpers. It checks that both
 * FindMinParticleHeightWithNoCollision overloads agree and how a sphere rests on sloped triangles.
 * It covers grid and double-grid meshes, including the 16-bit vertex limit, and the Gaussian
 * blur's spread and sum. It ends with the list, point and vector helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Xunit;

namespace TellaDor.Tests.DeformableTerrains
{
    public class UtilsTests : SceneTest
    {
        [Fact]
        public void TheVertexListGivesTheSameRestHeightsAsTheTerrain()
        {
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, samples: 4);
            TerrainScene.Load();
            // A fixed seed keeps the random heights, each up to 0.1 of the range, the same on
            // every run.
            var random = new System.Random(7);
            var vertices = new List<Vector3>();
            for (int z = 0; z < 4; z++)
            {
                for (int x = 0; x < 4; x++)
                {
                    terrain.SetHeight(x, z, (float)random.NextDouble() * 0.1f);
                    // Vertices are added with z outer and x inner, so list index i is sample x = i
                    // % 4, z = i / 4, as the checks below use.
                    vertices.Add(terrain.GetPositionFromSample(x, z, true));
                }
            }

            for (int i = 0; i < 16; i++)
            {
                float expected = MeshUtils.FindMinParticleHeightWithNoCollision(terrain, 0.25f, i % 4, i / 4, 4, 4);
                Assert.Equal(expected, MeshUtils.FindMinParticleHeightWithNoCollision(vertices, 0.25f, i, i % 4, i / 4, 4, 4), 5);
            }
            // At least one sample needs more than 0.3, so the values compared above are not all
            // flat-ground ones.
            Assert.Contains(Enumerable.Range(0, 16), i => MeshUtils.FindMinParticleHeightWithNoCollision(vertices, 0.25f, i, i % 4, i / 4, 4, 4) > 0.3f);
        }

        [Fact]
        public void ASphereRestsOnTheSlopingTrianglesAroundASampleWhateverTheirWinding()
        {
            Vector3 p0 = Vector3.zero, p1 = new Vector3(2, 2, -1), p2 = new Vector3(2, 2, 1);
            // The plane rises 2 over 2 along X, a 45 degree slope, so a 0.5 sphere touching it
            // sits 0.5 * sqrt(2) above the point; swapping p1 and p2 flips the winding but not the
            // answer.
            Assert.Equal(0.5f * Mathf.Sqrt(2), MeshUtils.GetHeightOnPlane(p0, p1, p2, 0.5f), 4);
            Assert.Equal(0.5f * Mathf.Sqrt(2), MeshUtils.GetHeightOnPlane(p0, p2, p1, 0.5f), 4);

            // In a pit one unit deep the triangle rising along both X and Z holds the sphere
            // higher than any edge: 0.25 * sqrt(9).
            TerrainScene.CreateManager();
            DeformableTerrain terrain = TerrainScene.CreateCustomTerrain("Terrain", Vector3.zero, samples: 3, height: 1f);
            TerrainScene.Load();
            terrain.SetHeight(1, 1, 0f, false);
            // Neighbours 1 unit up across 0.5 spacing give slopes of 2 along both X and Z, and
            // sqrt(1 + 4 + 4) = 3.
            Assert.Equal(0.75f, MeshUtils.FindMinParticleHeightWithNoCollision(terrain, 0.25f, 1, 1, 3, 3), 4);
        }

        [Fact]
        public void GridsHaveAVertexPerSampleAndDoubleGridsSplitTheInnerBoundaries()
        {
            var vertices = new List<Vector3>();
            Mesh grid = MeshUtils.CreateGrid(vertices, 3, 2, 0.5f);
            // Rows run along X, so index 5 of a 3 wide grid is column 2, row 1: x 2 * 0.5, z 1 *
            // 0.5.
            Assert.Equal(new Vector3(1f, 0, 0.5f), vertices[5]);
            // Two quads of two triangles each, with three indices per triangle.
            Assert.Equal(12, grid.triangles.Length);
            // UVs divide by the sample counts, not the gap counts: 2 / 3 and 1 / 2.
            Assert.Equal(new Vector2(2f / 3f, 0.5f), grid.uv[5]);

            MeshUtils.CreateGrid(vertices, 0, 4);
            // The call empties the list passed in; with a width of 0 it builds nothing and logs
            // one error.
            Assert.Empty(vertices);
            Assert.Equal(1, Count(LogType.Error));

            Mesh doubleGrid = MeshUtils.CreateDoubleGrid(vertices, 3, 3, 1f, 1f, 0.2f);
            Assert.Equal(16, doubleGrid.vertexCount);
            // Each inner boundary at 1 splits into two vertices 0.2 apart, at 0.9 and 1.1, giving
            // 4 by 4 vertices; a gap as wide as the sample size throws.
            Assert.Equal(new[] { 0f, 0.9f, 1.1f, 2f }, vertices.Take(4).Select(v => (float)Math.Round(v.x, 4)));
            Assert.Equal(new[] { 0f, 0.9f, 1.1f, 2f }, vertices.Where((v, i) => i % 4 == 0).Select(v => (float)Math.Round(v.z, 4)));
            Assert.Throws<ArgumentException>(() => MeshUtils.CreateDoubleGrid(vertices, 3, 3, 1f, 1f, 1f));

            // 258 by 258 vertices pass the 16bit limit: the 253 full rows that fit are kept.
            MeshUtils.CreateDoubleGrid(vertices, 130, 130, 1f, 1f, 0.2f);
            // 253 rows of 258 vertices make 65274.
            Assert.Equal(253 * 258, vertices.Count);
            Assert.Equal(126f, vertices[vertices.Count - 1].z, 4);
        }

        [Fact]
        public void ABlurredValueKeepsItsSumAwayFromEdgesAndLeansTowardsItsOffset()
        {
            float[,] kernel = MathUtils.CreateGaussianKernel();
            var grid = new float[9, 9];
            Action<int, int, float> add = (x, z, value) => grid[x, z] += value;

            MathUtils.ApplyBlurredValueToGrid(2f, 9, 9, kernel, 7, add, 4, 4);
            // Away from the edges the whole value lands in the grid, spread evenly on both sides
            // of (4, 4).
            Assert.Equal(2f, grid.Cast<float>().Sum(), 4);
            Assert.Equal(grid[3, 4], grid[5, 4]);

            grid = new float[9, 9];
            MathUtils.ApplyBlurredValueToGrid(2f, 9, 9, kernel, 7, add, 4, 4, 0.5f);
            // An offset of 0.5 shifts the weight towards +X.
            Assert.True(grid[5, 4] > grid[3, 4]);

            grid = new float[9, 9];
            MathUtils.ApplyBlurredValueToGrid(2f, 9, 9, kernel, 7, add, 0, 0);
            // At the corner the part of the kernel that falls outside the grid is lost, leaving
            // between a quarter and a half of the 2.
            Assert.InRange(grid.Cast<float>().Sum(), 0.5f, 1f);
            Assert.Throws<ArgumentException>(() => MathUtils.CreateGaussianKernel(3));
        }

        [Fact]
        public void ListsPointsAndVectorsFollowTheMathUtilsRules()
        {
            var list = new List<int> { 3, 1, 3, 2, 1, 3 };
            list.RemoveDuplicatesAndSortList();
            // Duplicates are removed and the list sorted in place.
            Assert.Equal(new[] { 1, 2, 3 }, list);

            Vector3 a = Vector3.zero, b = new Vector3(1, 0, 0), c = new Vector3(0, 1, 0);
            Assert.True(MathUtils.PointInTriangle(new Vector3(0.2f, 0.2f, 0), a, b, c));
            Assert.True(MathUtils.PointInTriangle(new Vector3(0.2f, 0.2f, 0), a, c, b));
            // A point on an edge is outside the triangle, while PointInSquare below counts an edge
            // point as inside.
            Assert.False(MathUtils.PointInTriangle(new Vector3(0.5f, 0, 0), a, b, c));
            Assert.False(MathUtils.PointInTriangle(new Vector3(0.6f, 0.6f, 0), a, b, c));
            // The square is spanned from a by the edges to b and to c.
            Assert.True(MathUtils.PointInSquare(new Vector3(0.5f, 1f, 0), a, b, c));
            Assert.False(MathUtils.PointInSquare(new Vector3(1.5f, 0.5f, 0), a, b, c));
            // A difference of 0.000001 counts as similar, 0.01 does not.
            Assert.True(MathUtils.AreSimilarVectors(new Vector3(1, 2, 3), new Vector3(1, 2, 3.000001f)));
            Assert.False(MathUtils.AreSimilarVectors(new Vector3(1, 2, 3), new Vector3(1, 2.01f, 3)));
        }
    }
}
