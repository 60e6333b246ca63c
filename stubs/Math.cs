// A stand-in for the engine's vectors, rotations and colours, written from what the scripts call.
// Left-handed, Y up; Euler angles in degrees, applied Z, then X, then Y.
using System;
using N = System.Numerics;

namespace UnityEngine {

  public struct Vector2 {

    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) {
      t = Mathf.Clamp01(t);
      return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
    }

  }

  public struct Vector3 {

    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 right { get { return new Vector3(1, 0, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

    public float this[int i] {
      get { return i == 0 ? x : (i == 1 ? y : z); }
      set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }

    public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }

    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }

    /// <summary>
    /// A zero normal divides by zero here and gives NaN, unlike Unity, which returns zero.
    /// </summary>
    public static Vector3 Project(Vector3 v, Vector3 normal) { return normal * (Dot(v, normal) / Dot(normal, normal)); }

    public static Vector3 ProjectOnPlane(Vector3 v, Vector3 normal) { return v - Project(v, normal); }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
    public static Vector3 operator *(float f, Vector3 a) { return a * f; }
    public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
    public static bool operator ==(Vector3 a, Vector3 b) { return Dot(a - b, a - b) < 1e-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

    public override bool Equals(object o) { return o is Vector3 v && this == v; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

    internal N.Vector3 N { get { return new N.Vector3(x, y, z); } }
    internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

  }

  public struct Quaternion {

    internal N.Quaternion q;

    Quaternion(N.Quaternion q) { this.q = q; }

    public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

    public static Quaternion Euler(float x, float y, float z) {
      return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
    }

    public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      return new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.N, angle * Mathf.Deg2Rad));
    }

    /// <summary>
    /// Read back in 0..360, from where the rotation takes forward, right and up.
    /// </summary>
    public Vector3 eulerAngles {
      get {
        Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
        float x = MathF.Asin(Mathf.Clamp(-f.y, -1, 1)), y = MathF.Atan2(f.x, f.z), z = MathF.Atan2(r.y, u.y);
        return new Vector3(Degrees(x), Degrees(y), Degrees(z));
      }
    }

    static float Degrees(float radians) { return ((radians * Mathf.Rad2Deg) % 360 + 360) % 360; }

    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
      // A zero forward normalizes to NaN here, unlike Unity, which logs a message and returns the
      // identity.
      N.Vector3 z = N.Vector3.Normalize(forward.N), x = N.Vector3.Cross(up.N, z);
      if (x.LengthSquared() < 1e-10f) {
        x = N.Vector3.Cross(N.Vector3.UnitZ, z);
      }
      x = N.Vector3.Normalize(x);
      N.Vector3 y = N.Vector3.Cross(z, x);
      N.Matrix4x4 m = new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
      return new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(m)));
    }

    public static Quaternion Inverse(Quaternion a) { return new Quaternion(N.Quaternion.Inverse(a.q)); }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      return new Quaternion(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      return new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));
    }

    public static float Angle(Quaternion a, Quaternion b) {
      return 2f * MathF.Acos(Mathf.Clamp(MathF.Abs(N.Quaternion.Dot(a.q, b.q)), 0, 1)) * Mathf.Rad2Deg;
    }

    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta) {
      float angle = Angle(from, to);
      // A negative maxDegreesDelta is clamped to no turn here, unlike Unity, which rotates away
      // from the target.
      return angle < 1e-3f ? to : Slerp(from, to, maxDegreesDelta / angle);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.q * b.q); }

    public static Vector3 operator *(Quaternion a, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.N, a.q)); }

  }

  public static class Mathf {

    public const float PI = MathF.PI;
    public const float Infinity = float.PositiveInfinity;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;

    public static float Abs(float f) { return MathF.Abs(f); }
    public static float Floor(float f) { return MathF.Floor(f); }
    public static float Ceil(float f) { return MathF.Ceiling(f); }
    public static int CeilToInt(float f) { return (int)MathF.Ceiling(f); }
    public static float Max(float a, float b) { return MathF.Max(a, b); }
    public static int Max(int a, int b) { return Math.Max(a, b); }
    public static float Clamp(float value, float min, float max) { return MathF.Min(MathF.Max(value, min), max); }
    public static float Clamp01(float value) { return Clamp(value, 0, 1); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

  }

  public struct Color {

    public float r, g, b, a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color green { get { return new Color(0, 1, 0, 1); } }
    public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    public static Color red { get { return new Color(1, 0, 0, 1); } }

    public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }

  }

}
