// Stand-in of the Unity engine: vectors, rotations, colours, rects, matrices, Mathf and Random. Not the engine.
using System;

namespace UnityEngine
{
	public partial struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public partial struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0)
		{
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public partial struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
	}

	public partial struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			float h = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return Euler(new Vector3(x, y, z));
		}

		// The engine's order: z, then x, then y.
		public static Quaternion Euler(Vector3 e)
		{
			return AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);
		}

		public Vector3 eulerAngles
		{
			get
			{
				float sx = Mathf.Clamp(2 * (w * x - y * z), -1f, 1f);
				float ex = (float)Math.Asin(sx);
				float ey = (float)Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				float ez = (float)Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
			}
		}

		static float Wrap(float a)
		{
			a %= 360f;
			return a < 0 ? a + 360f : a;
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			if (forward.magnitude < 1e-5f)
				return identity;
			forward.Normalize();
			float yaw = (float)Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
			float pitch = -(float)Math.Asin(forward.y) * Mathf.Rad2Deg;
			return Euler(new Vector3(pitch, yaw, 0));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}
	}

	public partial struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public partial struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rect(Rect r) : this(r.x, r.y, r.width, r.height)
		{
		}

		public bool Contains(Vector2 p)
		{
			return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
		}

		public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
	}

	public partial struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1;
				return m;
			}
		}

		float Get(int r, int c)
		{
			switch (r * 4 + c)
			{
				case 0: return m00; case 1: return m01; case 2: return m02; case 3: return m03;
				case 4: return m10; case 5: return m11; case 6: return m12; case 7: return m13;
				case 8: return m20; case 9: return m21; case 10: return m22; case 11: return m23;
				case 12: return m30; case 13: return m31; case 14: return m32; default: return m33;
			}
		}

		void Set(int r, int c, float v)
		{
			switch (r * 4 + c)
			{
				case 0: m00 = v; break; case 1: m01 = v; break; case 2: m02 = v; break; case 3: m03 = v; break;
				case 4: m10 = v; break; case 5: m11 = v; break; case 6: m12 = v; break; case 7: m13 = v; break;
				case 8: m20 = v; break; case 9: m21 = v; break; case 10: m22 = v; break; case 11: m23 = v; break;
				case 12: m30 = v; break; case 13: m31 = v; break; case 14: m32 = v; break; default: m33 = v; break;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++)
						s += a.Get(r, k) * b.Get(k, c);
					m.Set(r, c, s);
				}
			return m;
		}

		public static Matrix4x4 Scale(Vector3 s)
		{
			Matrix4x4 m = identity;
			m.m00 = s.x;
			m.m11 = s.y;
			m.m22 = s.z;
			return m;
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
			Matrix4x4 m = identity;
			m.m00 = cx.x; m.m10 = cx.y; m.m20 = cx.z;
			m.m01 = cy.x; m.m11 = cy.y; m.m21 = cy.z;
			m.m02 = cz.x; m.m12 = cz.y; m.m22 = cz.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
	}

	public static partial class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Clamp01(float f)
		{
			return f < 0 ? 0 : (f > 1 ? 1 : f);
		}

		// As in the engine: below min gives min, else above max gives max; never throws when max < min.
		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}
	}

	public static partial class Random
	{
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		// max excluded
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		/// <summary>
		/// The result stays below max, because NextDouble stays below 1. Unity's float Range can
		/// return max itself.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}

		/// <summary>
		/// Lies in [0, 1) here, because NextDouble never returns 1. Unity's Random.value can also
		/// return 1.
		/// </summary>
		public static float value { get { return (float)rng.NextDouble(); } }
	}
}
