// Stand-in for Unity's math types: Vector2, Vector3, Color, Rect, Bounds, Mathf and Random.
using System;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public void Normalize() {
			float length = magnitude;
			if (length > 0) this = this * (1 / length);
		}

		public static float Distance(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds {
		public Vector3 size;
	}

	public static class Mathf {
		// Halves round to even, as in Unity.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Round(float f) { return (float)Math.Round(f); }

		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		public static int Min(int a, int b) { return Math.Min(a, b); }

		public static float Abs(float f) { return Math.Abs(f); }

		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }

		public static float Cos(float f) { return (float)Math.Cos(f); }

		public static float Sin(float f) { return (float)Math.Sin(f); }
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		/// <summary>From 0 to 1, both included.</summary>
		public static float value { get { return generator.Next(int.MaxValue) / (float)(int.MaxValue - 1); } }

		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max) { return min + value * (max - min); }
	}
}
