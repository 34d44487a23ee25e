// Stand-in for UnityEngine.Matrix4x4 (headless engine stand-in).
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace UnityEngine;
[Serializable]
public struct Matrix4x4 {
    // mRC = row R, column C; storage order is column-major like Unity.
    public float m00, m10, m20, m30;
    public float m01, m11, m21, m31;
    public float m02, m12, m22, m32;
    public float m03, m13, m23, m33;
    public float this[int row, int column] { get { return this[row + column * 4]; } set { this[row + column * 4] = value; } }
    // Column-major index: row + column * 4.
    public float this[int index] { get { return at(index); } set { at(index) = value; } }
    [UnscopedRef] ref float at(int i) {
        if ((uint)i > 15) throw new IndexOutOfRangeException("Invalid matrix index!");
        return ref Unsafe.Add(ref m00, i);
    }
    public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }
    // Translation * Rotation * Scale.
    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
        float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
        float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
        float wx = q.w * x, wy = q.w * y, wz = q.w * z;
        Matrix4x4 m = identity;
        m.m00 = (1f - (yy + zz)) * s.x; m.m10 = (xy + wz) * s.x; m.m20 = (xz - wy) * s.x;
        m.m01 = (xy - wz) * s.y; m.m11 = (1f - (xx + zz)) * s.y; m.m21 = (yz + wx) * s.y;
        m.m02 = (xz + wy) * s.z; m.m12 = (yz - wx) * s.z; m.m22 = (1f - (xx + yy)) * s.z;
        m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
        return m;
    }
    // General inverse (cofactors, in double); a singular matrix gives all zeros like Unity.
    public Matrix4x4 inverse {
        get {
            double[] inv = new double[16];
            for (int i = 0; i < 16; i++) inv[i] = cofactor(i % 4, i / 4);
            double det = m00 * inv[0] + m01 * inv[4] + m02 * inv[8] + m03 * inv[12];
            Matrix4x4 r = new Matrix4x4();
            if (det == 0.0 || !double.IsFinite(det)) return r;
            for (int i = 0; i < 16; i++) r[i / 4, i % 4] = (float)(inv[i] / det);
            return r;
        }
    }
    // Signed minor, expanded in the same term order as the usual explicit 4x4 inverse.
    double cofactor(int row, int col) {
        double[] m = new double[9];
        int k = 0;
        for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) if (i != row && j != col) { m[k] = (k % 3 == 0 && (row + col) % 2 == 1 ? -1.0 : 1.0) * this[i, j]; k++; }
        return m[0] * m[4] * m[8] - m[0] * m[5] * m[7] - m[3] * m[1] * m[8] + m[3] * m[2] * m[7] + m[6] * m[1] * m[5] - m[6] * m[2] * m[4];
    }
    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
        Matrix4x4 r = new Matrix4x4();
        for (int row = 0; row < 4; row++) for (int col = 0; col < 4; col++) r[row, col] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
        return r;
    }
    // Affine transform of a point: the bottom row is ignored, no divide by w.
    public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
    public Vector3 MultiplyVector(Vector3 v) => new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
}
