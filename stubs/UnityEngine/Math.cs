// Stand-ins for Unity's value types and math helpers: Vector2, Vector3, Quaternion (which keeps its Euler
// angles), Color, Mathf, the seeded Random and the frame-based Time.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public void Normalize()
		{
			float length = magnitude;
			if (length > 1E-05f)
			{
				x /= length;
				y /= length;
			}
			else
			{
				x = y = 0f;
			}
		}

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		/// <summary>Equal when closer than 1e-5, as in Unity.</summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1E-05f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>A rotation kept as its Euler angles in degrees, applied Z, then X, then Y, as Unity does.</summary>
	public struct Quaternion
	{
		/// <summary>
		/// Kept exactly as set, so Euler(-90, 0, 0).eulerAngles gives x = -90, where Unity's
		/// eulerAngles reads back as angles from 0 to 360 (x = 270).
		/// </summary>
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			return Euler(new Vector3(x, y, z));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			Quaternion rotation = new Quaternion();
			rotation.eulerAngles = euler;
			return rotation;
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 v)
		{
			float x = rotation.eulerAngles.x * Mathf.Deg2Rad, y = rotation.eulerAngles.y * Mathf.Deg2Rad, z = rotation.eulerAngles.z * Mathf.Deg2Rad;
			Vector3 r = new Vector3(v.x * Mathf.Cos(z) - v.y * Mathf.Sin(z), v.x * Mathf.Sin(z) + v.y * Mathf.Cos(z), v.z);
			r = new Vector3(r.x, r.y * Mathf.Cos(x) - r.z * Mathf.Sin(x), r.y * Mathf.Sin(x) + r.z * Mathf.Cos(x));
			return new Vector3(r.x * Mathf.Cos(y) + r.z * Mathf.Sin(y), r.y, -r.x * Mathf.Sin(y) + r.z * Mathf.Cos(y));
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1f, 0f, 0f); } }
		public static Color green { get { return new Color(0f, 1f, 0f); } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = 0.017453292f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static int Max(int a, int b) { return Math.Max(a, b); }

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0f, 1f);
		}
	}

	/// <summary>Seeded with a fixed seed, so every run is the same.</summary>
	public static class Random
	{
		static System.Random random = new System.Random(EngineLoop.RandomSeed);

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static float Range(float min, float max)
		{
			// NextDouble is below 1, so max itself never comes back, whereas Unity's float Range
			// includes max.
			return min + (float)random.NextDouble() * (max - min);
		}

		/// <summary>max is excluded, as in Unity.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;

		/// <summary>1/60 s a frame, scaled.</summary>
		public static float deltaTime { get { return timeScale / EngineLoop.FramesPerSecond; } }

		public static float time { get; private set; }

		public static int frameCount { get; private set; }

		internal static void NextFrame()
		{
			frameCount++;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			time = 0f;
			frameCount = 0;
		}
	}
}
