// Stand-in for UnityEngine.Quaternion (Unity engine, not available outside Unity): only the members the game uses.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 0.000001F;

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

		public static Quaternion identity { get { return new Quaternion(0F, 0F, 0F, 1F); } }

		public Vector3 eulerAngles
		{
			get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
			set { this = Euler(value); }
		}

		// Unity's order: rotate about Z, then X, then Y (q = qy * qx * qz).
		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5F;
			float hy = y * Mathf.Deg2Rad * 0.5F;
			float hz = z * Mathf.Deg2Rad * 0.5F;
			Quaternion qx = new Quaternion(MathF.Sin(hx), 0F, 0F, MathF.Cos(hx));
			Quaternion qy = new Quaternion(0F, MathF.Sin(hy), 0F, MathF.Cos(hy));
			Quaternion qz = new Quaternion(0F, 0F, MathF.Sin(hz), MathF.Cos(hz));
			return qy * qx * qz;
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float mag = axis.magnitude;
			if (mag < 0.000001F)
			{
				return identity;
			}
			float half = angle * Mathf.Deg2Rad * 0.5F;
			float s = MathF.Sin(half) / mag;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			float fromMag = fromDirection.magnitude;
			float toMag = toDirection.magnitude;
			if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon)
			{
				return identity;
			}
			Vector3 f = fromDirection / fromMag;
			Vector3 t = toDirection / toMag;
			float d = Vector3.Dot(f, t);
			if (d > 1F - kEpsilon)
			{
				return identity;
			}
			if (d < -1F + kEpsilon)
			{
				// Opposite: half turn about an axis perpendicular to f (axis choice as Moller-Hughes, used by Unity).
				Vector3 ax = MathF.Abs(f.x) < MathF.Abs(f.y)
					? (MathF.Abs(f.x) < MathF.Abs(f.z) ? Vector3.right : Vector3.forward)
					: (MathF.Abs(f.y) < MathF.Abs(f.z) ? Vector3.up : Vector3.forward);
				Vector3 axis = Vector3.Normalize(Vector3.Cross(ax, f));
				return new Quaternion(axis.x, axis.y, axis.z, 0F);
			}
			Vector3 c = Vector3.Cross(f, t);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1F + d));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			float mag = forward.magnitude;
			if (mag < Vector3.kEpsilon)
			{
				// A zero forward vector gives identity silently here, whereas Unity also returns
				// identity but logs that the look rotation viewing vector is zero.
				return identity;
			}
			Vector3 z = forward / mag;
			Vector3 x = Vector3.Cross(upwards, z);
			float xMag = x.magnitude;
			if (xMag < Vector3.kEpsilon)
			{
				return FromToRotation(Vector3.forward, z);
			}
			x /= xMag;
			Vector3 y = Vector3.Cross(z, x);
			return FromBasis(x, y, z);
		}

		// Unity's MatrixToQuaternion for the rotation matrix with columns x, y, z.
		static Quaternion FromBasis(Vector3 x, Vector3 y, Vector3 z)
		{
			float[,] m = { { x.x, y.x, z.x }, { x.y, y.y, z.y }, { x.z, y.z, z.z } };
			float trace = m[0, 0] + m[1, 1] + m[2, 2];
			Quaternion q;
			if (trace > 0F)
			{
				float root = MathF.Sqrt(trace + 1F);
				q.w = 0.5F * root;
				root = 0.5F / root;
				q.x = (m[2, 1] - m[1, 2]) * root;
				q.y = (m[0, 2] - m[2, 0]) * root;
				q.z = (m[1, 0] - m[0, 1]) * root;
			}
			else
			{
				int i = 0;
				if (m[1, 1] > m[0, 0])
				{
					i = 1;
				}
				if (m[2, 2] > m[i, i])
				{
					i = 2;
				}
				int j = (i + 1) % 3;
				int k = (j + 1) % 3;
				float root = MathF.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1F);
				float[] v = new float[3];
				v[i] = 0.5F * root;
				root = 0.5F / root;
				q.w = (m[k, j] - m[j, k]) * root;
				v[j] = (m[j, i] + m[i, j]) * root;
				v[k] = (m[k, i] + m[i, k]) * root;
				q.x = v[0];
				q.y = v[1];
				q.z = v[2];
			}
			return Normalize(q);
		}

		// Unity's MatrixToEuler (Y-X-Z matrix decomposition), in radians; double inside so angles near the X = +-90 gimbal stay exact.
		static Vector3 ToEulerRad(Quaternion q)
		{
			double x = q.x, y = q.y, z = q.z, w = q.w;
			double s = 2.0 / (x * x + y * y + z * z + w * w);
			double m00 = 1.0 - s * (y * y + z * z);
			double m01 = s * (x * y - w * z);
			double m02 = s * (x * z + w * y);
			double m10 = s * (x * y + w * z);
			double m11 = 1.0 - s * (x * x + z * z);
			double m12 = s * (y * z - w * x);
			double m22 = 1.0 - s * (x * x + y * y);
			double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
			if (cosX > 1e-9)
			{
				return new Vector3((float)Math.Atan2(-m12, cosX), (float)Math.Atan2(m02, m22), (float)Math.Atan2(m10, m11));
			}
			if (m12 < 0.0)
			{
				return new Vector3(MathF.PI * 0.5F, (float)Math.Atan2(m01, m00), 0F);
			}
			return new Vector3(-MathF.PI * 0.5F, (float)Math.Atan2(-m01, m00), 0F);
		}

		static Vector3 MakePositive(Vector3 euler)
		{
			const float negativeFlip = -0.0001F * Mathf.Rad2Deg;
			const float positiveFlip = 360.0F + negativeFlip;
			for (int i = 0; i < 3; i++)
			{
				if (euler[i] < negativeFlip)
				{
					euler[i] += 360.0F;
				}
				else if (euler[i] > positiveFlip)
				{
					euler[i] -= 360.0F;
				}
			}
			return euler;
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Inverse(Quaternion rotation) { return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w); }

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = MathF.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = MathF.Min(MathF.Abs(Dot(a, b)), 1.0F);
			return dot > 1.0F - kEpsilon ? 0.0F : MathF.Acos(dot) * 2.0F * Mathf.Rad2Deg;
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			float s = Dot(a, b) < 0F ? -t : t;
			float r = 1F - t;
			return Normalize(new Quaternion(a.x * r + b.x * s, a.y * r + b.y * s, a.z * r + b.z * s, a.w * r + b.w * s));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float dot = Dot(a, b);
			if (dot < 0F)
			{
				dot = -dot;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			if (dot < 0.95F)
			{
				float angle = MathF.Acos(dot);
				float inv = 1F / MathF.Sin(angle);
				float sa = MathF.Sin(angle * (1F - t)) * inv;
				float sb = MathF.Sin(angle * t) * inv;
				return new Quaternion(a.x * sa + b.x * sb, a.y * sa + b.y * sb, a.z * sa + b.z * sb, a.w * sa + b.w * sb);
			}
			float r = 1F - t;
			return Normalize(new Quaternion(a.x * r + b.x * t, a.y * r + b.y * t, a.z * r + b.z * t, a.w * r + b.w * t));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0.0F)
			{
				return to;
			}
			return SlerpUnclamped(from, to, MathF.Min(1.0F, maxDegreesDelta / angle));
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x = rotation.x * 2F;
			float y = rotation.y * 2F;
			float z = rotation.z * 2F;
			float xx = rotation.x * x;
			float yy = rotation.y * y;
			float zz = rotation.z * z;
			float xy = rotation.x * y;
			float xz = rotation.x * z;
			float yz = rotation.y * z;
			float wx = rotation.w * x;
			float wy = rotation.w * y;
			float wz = rotation.w * z;
			Vector3 res;
			res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
			return res;
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1.0F - kEpsilon; }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Quaternion q && Equals(q); }
		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
