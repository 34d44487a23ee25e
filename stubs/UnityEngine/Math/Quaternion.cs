// Stand-in for UnityEngine.Quaternion (headless engine stand-in).
using System;

namespace UnityEngine;
[Serializable]
public struct Quaternion {
    public const float kEpsilon = 0.000001f;
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    // Unity order: rotate around z, then x, then y (q = qy * qx * qz). Angles in degrees.
    public static Quaternion Euler(float x, float y, float z) {
        double hx = x * (Math.PI / 360.0), hy = y * (Math.PI / 360.0), hz = z * (Math.PI / 360.0);
        double sx = Math.Sin(hx), cx = Math.Cos(hx), sy = Math.Sin(hy), cy = Math.Cos(hy), sz = Math.Sin(hz), cz = Math.Cos(hz);
        return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz), (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
    }
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public Vector3 eulerAngles { get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); } set { this = Euler(value); } }
    // Decomposes R = Ry * Rx * Rz; returns radians, x in [-pi/2, pi/2].
    static Vector3 ToEulerRad(Quaternion q) {
        double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
        double n = qx * qx + qy * qy + qz * qz + qw * qw;
        double s = n > 0.0 ? 2.0 / n : 0.0;
        double m00 = 1.0 - s * (qy * qy + qz * qz), m01 = s * (qx * qy - qw * qz), m02 = s * (qx * qz + qw * qy);
        double m10 = s * (qx * qy + qw * qz), m11 = 1.0 - s * (qx * qx + qz * qz), m12 = s * (qy * qz - qw * qx);
        double m22 = 1.0 - s * (qx * qx + qy * qy);
        double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
        // At x = +-90 only y -+ z is defined; Unity puts it all in y.
        if (cosX > 1e-5) return new Vector3((float)Math.Atan2(-m12, cosX), (float)Math.Atan2(m02, m22), (float)Math.Atan2(m10, m11));
        if (m12 < 0.0) return new Vector3((float)(Math.PI * 0.5), (float)Math.Atan2(m01, m00), 0f);
        return new Vector3((float)(-Math.PI * 0.5), (float)Math.Atan2(-m01, m00), 0f);
    }
    static Vector3 MakePositive(Vector3 euler) {
        float negativeFlip = -0.0001f * Mathf.Rad2Deg, positiveFlip = 360.0f + negativeFlip;
        for (int i = 0; i < 3; i++) {
            if (euler[i] < negativeFlip) euler[i] += 360.0f;
            else if (euler[i] > positiveFlip) euler[i] -= 360.0f;
            euler[i] += 0f; // turns -0 into +0
        }
        return euler;
    }
    public static Quaternion AngleAxis(float angle, Vector3 axis) {
        double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
        if (mag < 1e-6) return identity;
        double h = angle * (Math.PI / 360.0), s = Math.Sin(h) / mag;
        return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
    }
    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
        float mag = forward.magnitude;
        if (mag < Vector3.kEpsilon) return identity;
        Vector3 zAxis = forward / mag, xAxis = Vector3.Cross(upwards, zAxis);
        float xMag = xAxis.magnitude;
        if (xMag < Vector3.kEpsilon) return FromToRotation(Vector3.forward, zAxis);
        xAxis /= xMag;
        return FromBasis(xAxis, Vector3.Cross(zAxis, xAxis), zAxis);
    }
    // Quaternion of the rotation matrix whose columns are the given axes.
    static Quaternion FromBasis(Vector3 c0, Vector3 c1, Vector3 c2) {
        double m00 = c0.x, m10 = c0.y, m20 = c0.z, m01 = c1.x, m11 = c1.y, m21 = c1.z, m02 = c2.x, m12 = c2.y, m22 = c2.z;
        double trace = m00 + m11 + m22, qx, qy, qz, qw, s;
        int i = m11 > m00 ? 1 : 0;
        if (m22 > (i == 0 ? m00 : m11)) i = 2;
        if (trace > 0.0) {
            s = Math.Sqrt(trace + 1.0) * 2.0;
            qw = 0.25 * s; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
        } else if (i == 0) {
            s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
            qw = (m21 - m12) / s; qx = 0.25 * s; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
        } else if (i == 1) {
            s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
            qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = 0.25 * s; qz = (m12 + m21) / s;
        } else {
            s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
            qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = 0.25 * s;
        }
        return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
    }
    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
        Vector3 a = fromDirection.normalized, b = toDirection.normalized;
        if (a.sqrMagnitude == 0f || b.sqrMagnitude == 0f) return identity;
        float d = Vector3.Dot(a, b);
        if (d >= 1f - kEpsilon) return identity;
        if (d <= -1f + kEpsilon) {
            Vector3 axis = Vector3.Cross(Vector3.right, a);
            return AngleAxis(180f, axis.sqrMagnitude < 1e-6f ? Vector3.Cross(Vector3.up, a) : axis);
        }
        Vector3 c = Vector3.Cross(a, b);
        float s = (float)Math.Sqrt((1f + d) * 2f);
        return Normalize(new Quaternion(c.x / s, c.y / s, c.z / s, s * 0.5f));
    }
    public static Quaternion Inverse(Quaternion rotation) => new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    // Angle in degrees between two rotations.
    public static float Angle(Quaternion a, Quaternion b) {
        float dot = Math.Min(Math.Abs(Dot(a, b)), 1.0f);
        return dot > 1.0f - kEpsilon ? 0.0f : (float)Math.Acos(dot) * 2.0f * Mathf.Rad2Deg;
    }
    static Quaternion Normalize(Quaternion q) {
        float mag = (float)Math.Sqrt(Dot(q, q));
        return mag < Mathf.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
    }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
        float sign = Dot(a, b) < 0f ? -1f : 1f;
        t = Mathf.Clamp01(t);
        return Normalize(new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    public static Vector3 operator *(Quaternion q, Vector3 p) {
        float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
        float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
        float wx = q.w * x, wy = q.w * y, wz = q.w * z;
        return new Vector3(
            (1f - (yy + zz)) * p.x + (xy - wz) * p.y + (xz + wy) * p.z,
            (xy + wz) * p.x + (1f - (xx + zz)) * p.y + (yz - wx) * p.z,
            (xz - wy) * p.x + (yz + wx) * p.y + (1f - (xx + yy)) * p.z);
    }
    // Like Unity: equal when the dot product is ~1 (q and -q compare unequal).
    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 1.0f - kEpsilon;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override bool Equals(object other) => other is Quaternion o && x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
    public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
    public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1}, {w:F1})");
}
