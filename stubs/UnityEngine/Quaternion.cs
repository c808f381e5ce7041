// Stand-in for the Unity engine (UnityEngine): Quaternion (Unity's left-handed, ZXY Euler convention).
using System;

namespace UnityEngine
{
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

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Unity: Euler(x, y, z) rotates z degrees around z, then x around x, then y around y (Ry * Rx * Rz).
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n <= 0f)
				return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		// Angles in 0..360, inverse of Euler (matrix R = Ry * Rx * Rz).
		public Vector3 eulerAngles
		{
			get
			{
				double m02 = 2.0 * (x * z + w * y);
				double m22 = 1.0 - 2.0 * (x * x + y * y);
				double m12 = 2.0 * (y * z - w * x);
				double m10 = 2.0 * (x * y + w * z);
				double m11 = 1.0 - 2.0 * (x * x + z * z);
				double m00 = 1.0 - 2.0 * (y * y + z * z);
				double m20 = 2.0 * (x * z - w * y);
				double cx = Math.Sqrt(m10 * m10 + m11 * m11);
				double ex = Math.Atan2(-m12, cx);
				double ey, ez;
				if (cx > 1e-5)
				{
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock (x = +-90): all of the turn goes to y.
					ey = Math.Atan2(-m20, m00);
					ez = 0.0;
				}
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
			set { this = Euler(value); }
		}

		static float Wrap(double radians)
		{
			double d = radians * 180.0 / Math.PI;
			d %= 360.0;
			if (d < 0.0)
				d += 360.0;
			if (d >= 359.9999)
				d = 0.0;
			return (float)(d + 0.0);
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
			// v + 2w(q x v) + 2 q x (q x v)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}
}
