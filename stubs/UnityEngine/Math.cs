// Stand-in for UnityEngine's value types (Vector2/3, Quaternion, Matrix4x4, Color, Rect, Mathf,
// Random): only the members Kink uses.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public static Vector2 zero = new Vector2(0, 0);
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 zero = new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
	}

	// Kink's GUI rotates nothing: rotations are not kept.
	public struct Quaternion
	{
		/// <summary>
		/// Ignores both arguments and returns a default value, unlike Unity, which builds a
		/// rotation of angle degrees about axis.
		/// </summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis) { return new Quaternion(); }
	}

	// GUI matrices: translation and scale.
	public struct Matrix4x4
	{
		public Vector3 translation, scale;
		public static Matrix4x4 identity = new Matrix4x4 { scale = new Vector3(1, 1, 1) };
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { translation = pos, scale = s }; }
		public Rect Apply(Rect r) { return new Rect(translation.x + r.x * scale.x, translation.y + r.y * scale.y, r.width * scale.x, r.height * scale.y); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white = new Color(1, 1, 1, 1);
		public static Color clear = new Color(0, 0, 0, 0);
		public static bool operator ==(Color p, Color q) { return p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a; }
		public static bool operator !=(Color p, Color q) { return !(p == q); }
		public override bool Equals(object o) { return o is Color c && c == this; }
		public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Clamp01(float t) { return t < 0 ? 0 : t > 1 ? 1 : t; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static int seed { set { generator = new System.Random(value); } }
		/// <summary>
		/// NextDouble never returns 1, so this gives values from 0 up to but not including 1, while
		/// Unity's Random.value can return 1.
		/// </summary>
		public static float value { get { return (float)generator.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
