// Stand-in for Unity's math types: Vector2, Vector3, Quaternion, Matrix4x4, Mathf, Color, Rect,
// with Unity's conventions (left-handed, degrees, Euler order Z then X then Y).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds Unity's plain float value types: vector arithmetic, quaternions built from an axis
	/// angle, Euler angles, an orthonormal basis or a pair of directions and applied to vectors, a
	/// translation-rotation-scale matrix, and clamping, colours and rectangles.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")";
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
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		/// <summary>
		/// Vector3.right and forward, and Dot and Scale below, are internal here, so game scripts
		/// cannot call them, unlike the public members of the same names in Unity.
		/// </summary>
		internal static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		internal static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		/// <summary>
		/// The vector scaled to length 1; a vector of length 1e-5 or less gives zero, as in Unity.
		/// </summary>
		public Vector3 normalized
		{
			get
			{
				float fLength = magnitude;
				return fLength > 1e-5f ? this / fLength : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		internal static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		/// <summary>
		/// The angle in degrees (0..180) between two vectors.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float fDenominator = from.magnitude * to.magnitude;
			if (fDenominator < 1e-15f)
			{
				return 0f;
			}
			float fCos = Math.Clamp(Dot(from, to) / fDenominator, -1f, 1f);
			return (float)(Math.Acos(fCos) * 180.0 / Math.PI);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		/// <summary>
		/// Equal when closer than 1e-5, as in Unity.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			return other is Vector3 && x == ((Vector3)other).x && y == ((Vector3)other).y && z == ((Vector3)other).z;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z);
		}

		public override string ToString()
		{
			return ToString("F1");
		}

		public string ToString(string format)
		{
			return "(" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + ")";
		}
	}

	/// <summary>
	/// Unlike Unity's Quaternion, this struct has no == operator, and Inverse below is internal
	/// rather than public, so script code using either does not compile against this stub.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>
		/// Rotation of angle degrees around axis.
		/// </summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 v3Axis = axis.normalized;
			double dHalf = angle * Math.PI / 360.0;
			float fSin = (float)Math.Sin(dHalf);
			return new Quaternion(v3Axis.x * fSin, v3Axis.y * fSin, v3Axis.z * fSin, (float)Math.Cos(dHalf));
		}

		/// <summary>
		/// Unity's Euler rotation: z degrees around z, then x around x, then y around y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		/// <summary>
		/// The rotation whose forward axis is forward and whose up axis leans toward upwards.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 v3F = forward.normalized;
			Vector3 v3R = Vector3.Cross(upwards, v3F).normalized;
			if (v3R == Vector3.zero)
			{
				return FromToRotation(Vector3.forward, v3F);
			}
			Vector3 v3U = Vector3.Cross(v3F, v3R);
			return FromBasis(v3R, v3U, v3F);
		}

		private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			// Matrix columns are r, u, f: m00 = r.x, m01 = u.x, m02 = f.x, and so on.
			float fTrace = r.x + u.y + f.z;
			Quaternion q;
			if (fTrace > 0f)
			{
				float s = (float)Math.Sqrt(fTrace + 1f) * 2f;
				q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			else if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
			}
			return q;
		}

		/// <summary>
		/// The shortest rotation that turns fromDirection onto toDirection.
		/// </summary>
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 v3Axis = Vector3.Cross(fromDirection, toDirection);
			float fAngle = Vector3.Angle(fromDirection, toDirection);
			if (v3Axis.magnitude < 1e-6f)
			{
				if (fAngle < 90f)
				{
					return identity;
				}
				v3Axis = Vector3.Cross(fromDirection, Vector3.right);
				if (v3Axis.magnitude < 1e-6f)
				{
					v3Axis = Vector3.Cross(fromDirection, Vector3.up);
				}
			}
			return AngleAxis(fAngle, v3Axis);
		}

		/// <summary>
		/// Spherical interpolation along the shorter arc; t is clamped to 0..1.
		/// </summary>
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float fCos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (fCos < 0f)
			{
				fCos = -fCos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			float fA, fB;
			if (fCos > 0.9995f)
			{
				fA = 1f - t;
				fB = t;
			}
			else
			{
				double dTheta = Math.Acos(fCos);
				double dSin = Math.Sin(dTheta);
				fA = (float)(Math.Sin((1 - t) * dTheta) / dSin);
				fB = (float)(Math.Sin(t * dTheta) / dSin);
			}
			Quaternion q = new Quaternion(a.x * fA + b.x * fB, a.y * fA + b.y * fB, a.z * fA + b.z * fB, a.w * fA + b.w * fB);
			float fLength = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / fLength, q.y / fLength, q.z / fLength, q.w / fLength);
		}

		/// <summary>
		/// The rotation as an angle in degrees (0..360) around a unit axis (x axis when none).
		/// </summary>
		public void ToAngleAxis(out float angle, out Vector3 axis)
		{
			float fW = Math.Clamp(w, -1f, 1f);
			angle = (float)(2.0 * Math.Acos(fW) * 180.0 / Math.PI);
			float fSin = (float)Math.Sqrt(1f - fW * fW);
			axis = fSin < 1e-6f ? Vector3.right : new Vector3(x / fSin, y / fSin, z / fSin);
		}

		internal static Quaternion Inverse(Quaternion q)
		{
			float fNorm = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / fNorm, -q.y / fNorm, -q.z / fNorm, q.w / fNorm);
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
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public override string ToString()
		{
			return ToString("F1");
		}

		public string ToString(string format)
		{
			return "(" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + ", " + w.ToString(format) + ")";
		}
	}

	/// <summary>
	/// A 4x4 matrix, here only built by TRS (for GUI.matrix).
	/// </summary>
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// Internal here, while Unity's Matrix4x4.identity is public; this stub also has no matrix
		/// multiplication or inverse, which Unity's Matrix4x4 has.
		/// </summary>
		internal static Matrix4x4 identity
		{
			get { return TRS(Vector3.zero, Quaternion.identity, Vector3.one); }
		}

		/// <summary>
		/// Translation, rotation and scale: M = T * R * S.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 r = q * Vector3.right;
			Vector3 u = q * Vector3.up;
			Vector3 f = q * Vector3.forward;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = r.x * s.x; m.m01 = u.x * s.y; m.m02 = f.x * s.z; m.m03 = pos.x;
			m.m10 = r.y * s.x; m.m11 = u.y * s.y; m.m12 = f.y * s.z; m.m13 = pos.y;
			m.m20 = r.z * s.x; m.m21 = u.z * s.y; m.m22 = f.z * s.z; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}
	}

	/// <summary>
	/// Only Abs and the float Clamp and Clamp01 exist here; Unity's Mathf has many more members,
	/// including an int overload of Clamp.
	/// </summary>
	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp01(float value)
		{
			return Math.Clamp(value, 0f, 1f);
		}
	}

	/// <summary>
	/// Unity's Color also has a three-argument constructor that sets alpha to 1, which this stub
	/// lacks.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }

		public override string ToString()
		{
			return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
		}
	}

	/// <summary>
	/// Here x, y, width and height are plain fields with nothing else; Unity's Rect has them as
	/// properties and adds members such as Contains.
	/// </summary>
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
