// Stand-in for UnityEngine.Matrix4x4: column-major 4x4 matrix (index = row + column * 4).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        [InlineArray(16)] struct Cells { float e; }
        Cells m;

        public float this[int i] { get => m[i]; set => m[i] = value; }
        public float this[int row, int column] { get => m[row + column * 4]; set => m[row + column * 4] = value; }

        public static Matrix4x4 identity { get { var r = new Matrix4x4(); r[0] = r[5] = r[10] = r[15] = 1; return r; } }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            var r = identity;
            Vector3[] c = { q * Vector3.right * s.x, q * Vector3.up * s.y, q * Vector3.forward * s.z, pos };
            for (int j = 0; j < 4; j++) { r[0, j] = c[j].x; r[1, j] = c[j].y; r[2, j] = c[j].z; }
            return r;
        }

        // OpenGL-style projection: camera looks down -z, depth maps to -1..1.
        public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
        {
            var r = new Matrix4x4();
            float f = 1 / (float)Math.Tan(fov * Mathf.Deg2Rad / 2);
            r[0, 0] = f / aspect;
            r[1, 1] = f;
            r[2, 2] = (zFar + zNear) / (zNear - zFar);
            r[2, 3] = 2 * zFar * zNear / (zNear - zFar);
            r[3, 2] = -1;
            return r;
        }

        // Gauss-Jordan elimination; a singular matrix gives the zero matrix.
        public Matrix4x4 inverse
        {
            get
            {
                double[,] a = new double[4, 8];
                for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
                for (int c = 0; c < 4; c++)
                {
                    int p = c;
                    for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
                    if (Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
                    for (int j = 0; j < 8; j++) (a[c, j], a[p, j]) = (a[p, j], a[c, j]);
                    double d = a[c, c];
                    for (int j = 0; j < 8; j++) a[c, j] /= d;
                    for (int i = 0; i < 4; i++)
                        if (i != c) { double k = a[i, c]; for (int j = 0; j < 8; j++) a[i, j] -= k * a[c, j]; }
                }
                var r = new Matrix4x4();
                for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = (float)a[i, j + 4];
                return r;
            }
        }

        float Row(int i, Vector3 v, float w) => this[i, 0] * v.x + this[i, 1] * v.y + this[i, 2] * v.z + this[i, 3] * w;
        public Vector3 MultiplyPoint(Vector3 v) { float w = 1 / Row(3, v, 1); return new Vector3(Row(0, v, 1) * w, Row(1, v, 1) * w, Row(2, v, 1) * w); }
    }
}
