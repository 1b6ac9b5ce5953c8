// Stand-in for the Unity engine's Matrix4x4 (not served by any registry); System.Numerics does the
// arithmetic, with the engine's column-vector convention.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        N.Matrix4x4 _m;

        Matrix4x4(N.Matrix4x4 m)
        {
            _m = m;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            N.Matrix4x4 m = N.Matrix4x4.CreateScale(s.x, s.y, s.z)
                * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
                * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z);
            return new Matrix4x4(m);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            return new Matrix4x4(b._m * a._m);
        }
    }
}
