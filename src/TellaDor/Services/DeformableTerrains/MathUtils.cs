/*
 * Stateless grid and geometry helpers for the deformable terrain. CreateGaussianKernel returns a 7
 * by 7 array with a zero outer ring, the layout ApplyBlurredValueToGrid expects when given
 * kernelSize 7, and that routine spreads a value over the grid cells around a point with a
 * sub-cell offset. The other methods are independent: a sort-and-deduplicate for integer lists,
 * point-in-triangle and point-in-rectangle tests, and a per-axis near-equality check for vectors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public static class MathUtils
    {
        /// <summary>
        /// Applies the value to a grid drawing or fading it depending on the kernel's size
        /// </summary>
        public static void ApplyBlurredValueToGrid(float val, int gridSizeX, int gridSizeZ, float[,] kernel, int kernelSize, Action<int, int, float> action, int x, int z, float xOff = 0, float zOff = 0)
        {
            // kernelSize includes the zero border. Example: 7 gives 2, so i from 0 to 6 gives
            // offsets -3 to 3 around (x, z).
            int halfKernelSize = (kernelSize - 2) / 2;
            // The offset magnitudes are lerp weights toward a neighbouring kernel entry, and their
            // signs pick that neighbour. With xOff and zOff both 0, each cell gets kernel[i, j] ×
            // val, so the centre entry i = j = 3 of a 7-sized kernel lands on (x, z).
            float horizontalLerpToNeighbor = Mathf.Abs(xOff);
            float verticalLerpToNeighbor = Mathf.Abs(zOff);
            // The borders are iterated too, since an offset shifts weight into them; reads outside
            // the kernel count as zero.
            Func<int, int, float> kernelAt = (a, b) => a < 0 || b < 0 || a >= kernelSize || b >= kernelSize ? 0 : kernel[a, b];
            for (int i = 0; i < kernelSize; i++)
            {
                for (int j = 0; j < kernelSize; j++)
                {
                    int xPos = i - halfKernelSize - 1;
                    int zPos = j - halfKernelSize - 1;
                    // Kernel cells that fall off the grid are skipped, so near an edge part of the
                    // value is lost rather than folded back; at x = 0 the offsets -3 to -1 are
                    // dropped.
                    int offsetedX = x + xPos;
                    int offsetedZ = z + zPos;
                    if (offsetedX >= gridSizeX || offsetedZ >= gridSizeZ || offsetedX < 0 || offsetedZ < 0)
                    {
                        continue;
                    }
                    // A positive or zero xOff reads the entry at i - 1, so each cell takes weight
                    // from the kernel cell one step toward -x, which shifts the footprint toward
                    // +x. For example, xOff = 0.5 gives each cell the mean of kernel[i, j] and
                    // kernel[i - 1, j].
                    int neighborX = xOff < 0 ? -1 : 1;
                    int neighborZ = zOff < 0 ? -1 : 1;
                    float bilinearValX = kernelAt(i, j) + horizontalLerpToNeighbor * (kernelAt(i - neighborX, j) - kernelAt(i, j));
                    float bilinearValZ = kernelAt(i, j - neighborZ) + horizontalLerpToNeighbor * (kernelAt(i - neighborX, j - neighborZ) - kernelAt(i, j - neighborZ));
                    // The two row values are blended by the zOff weight and scaled by val, and
                    // action receives the grid coordinates and this weighted amount.
                    float val2 = (bilinearValX + verticalLerpToNeighbor * (bilinearValZ - bilinearValX)) * val;
                    // Border cells that the offset shifts no weight into are left untouched.
                    if (val2 == 0)
                        continue;
                    action(offsetedX, offsetedZ, val2);
                }
            }
        }
        /// <summary>
        /// Removes duplicates and sorts just the list in an optimized manner
        /// </summary>
        public static void RemoveDuplicatesAndSortList(this List<int> list)
        {
            // An empty list returns at once.
            if (list.Count <= 0)
            {
                return;
            }
            // Sorting first puts equal values next to each other, so a duplicate is found by
            // comparing with the last distinct value seen while walking backwards.
            list.Sort();

            int size = list.Count;
            int previous = list[size - 1];
            int current = -1;
            int endIndex = size - 1;
            // Each duplicate is overwritten by the current tail element and the tail shrinks, so
            // nothing needs shifting until a single RemoveRange at the end. The swap breaks the
            // order, which the final Sort restores. Example: [3, 1, 3, 2] sorts to [1, 2, 3, 3];
            // at i = 2 the 3 matches, takes list[3] and endIndex becomes 2; RemoveRange drops
            // index 3, giving [1, 2, 3].
            for (int i = endIndex - 1; i >= 0; i--)
            {
                current = list[i];
                if (current == previous)
                {
                    list[i] = list[endIndex];
                    endIndex--;
                }
                else
                {
                    previous = current;
                }
            }
            list.RemoveRange(endIndex + 1, size - endIndex - 1);
            list.Sort();
        }

        /// <summary>
        /// Tests if a point is inside a triangle
        /// </summary>
        public static bool PointInTriangle(Vector3 p, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            // Only x and y are read, so the test works in the XY plane and ignores z. s and t are
            // the point's two barycentric weights scaled by 2A, and A is the signed triangle area.
            float s = p0.y * p2.x - p0.x * p2.y + (p2.y - p0.y) * p.x + (p0.x - p2.x) * p.y;
            float t = p0.x * p1.y - p0.y * p1.x + (p0.y - p1.y) * p.x + (p1.x - p0.x) * p.y;

            float A = 0.5f * (-p1.y * p2.x + p0.y * (-p1.x + p2.x) + p0.x * (p1.y - p2.y) + p1.x * p2.y);

            int sign = A < 0 ? -1 : 1;
            // Multiplying by the sign of A makes the test work for either winding. The
            // inequalities are strict, so points on an edge or vertex count as outside, and a
            // degenerate triangle with A = 0 always returns false. Example: the triangle (0,0),
            // (1,0), (0,1) with p = (0.25, 0.25) gives s = t = 0.25 and A = 0.5, and 0.5 < 1, so p
            // is inside.
            return s * sign > 0 && t * sign > 0 && (s + t) * sign < 2 * A * sign;
        }

        /// <summary>
        /// Tests if a point is inside of a square
        /// </summary>
        public static bool PointInSquare(Vector3 M, Vector3 A, Vector3 B, Vector3 C)
        {
            // M passes when its projection onto AB falls between A and B and its projection onto
            // AC falls between A and C, bounds included. This matches containment when AB and AC
            // are perpendicular edges from corner A, and points off the plane also pass when their
            // projections fit. Example: A at the origin, B = (2,0,0), C = (0,0,1) and M =
            // (1,0,0.5) give 2 ≤ 4 and 0.5 ≤ 1, so true.
            Vector3 AM = M - A;
            Vector3 AB = B - A;
            Vector3 AC = C - A;
            float AMAB = Vector3.Dot(AM, AB);
            float AMAC = Vector3.Dot(AM, AC);
            if ((0 > AMAB || AMAB > Vector3.Dot(AB, AB)))
            {
                return false;
            }
            if ((0 > AMAC || AMAC > Vector3.Dot(AC, AC)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies Mathf.Approximately to each component separately, so the vectors may differ
        /// slightly on every axis and still match.
        /// </summary>
        public static bool AreSimilarVectors(Vector3 a, Vector3 b)
        {
            return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y) && Mathf.Approximately(a.z, b.z);
        }

        /// <summary>
        /// Creates a squared grid, just generalized if wanted in the future, for the convolution of gaussian shape
        /// </summary>
        public static float[,] CreateGaussianKernel(int kernelSize = 5)
        {
            // The two added rows and columns form the zero border, so only an input of 5 is
            // accepted and yields a 7 by 7 array; any other size throws ArgumentException. The
            // nonzero core sits at indices 1 to 5.
            kernelSize += 2;

            if (kernelSize != 7)
            {
                throw new ArgumentException("Kernel size must be 5. Not implemented with other options");
            }
            float[,] kernel = new float[kernelSize, kernelSize];
            kernel[0, 0] = 0; kernel[1, 0] = 0;              kernel[2, 0] = 0;                 kernel[3, 0] = 0;              kernel[4, 0] = 0;              kernel[5, 0] = 0;              kernel[6, 0] = 0;
            kernel[0, 1] = 0; kernel[1, 1] = 0.0036630037f;  kernel[2, 1] = 0.014652015f;      kernel[3, 1] = 0.025641026f;   kernel[4, 1] = 0.014652015f;   kernel[5, 1] = 0.0036630037f;  kernel[6, 1] = 0;
            kernel[0, 2] = 0; kernel[1, 2] = 0.014652015f;   kernel[2, 2] = 0.05860806f;       kernel[3, 2] = 0.0952381f;     kernel[4, 2] = 0.05860806f;    kernel[5, 2] = 0.014652015f;   kernel[6, 2] = 0;
            kernel[0, 3] = 0; kernel[1, 3] = 0.025641026f;   kernel[2, 3] = 0.0952381f;        kernel[3, 3] = 0.15018316f;    kernel[4, 3] = 0.0952381f;     kernel[5, 3] = 0.025641026f;   kernel[6, 3] = 0;
            kernel[0, 4] = 0; kernel[1, 4] = 0.014652015f;   kernel[2, 4] = 0.05860806f;       kernel[3, 4] = 0.0952381f;     kernel[4, 4] = 0.05860806f;    kernel[5, 4] = 0.014652015f;   kernel[6, 4] = 0;
            kernel[0, 5] = 0; kernel[1, 5] = 0.0036630037f;  kernel[2, 5] = 0.014652015f;      kernel[3, 5] = 0.025641026f;   kernel[4, 5] = 0.014652015f;   kernel[5, 5] = 0.0036630037f;  kernel[6, 5] = 0;
            kernel[0, 6] = 0; kernel[1, 6] = 0;              kernel[2, 6] = 0;                 kernel[3, 6] = 0;              kernel[4, 6] = 0;              kernel[5, 6] = 0;              kernel[6, 6] = 0;
            return kernel;
        }
    }
}
