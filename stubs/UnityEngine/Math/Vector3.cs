// Stand-in for UnityEngine.Vector3 (Unity engine, not available outside Unity): only the members the game uses.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 0.00001F;
		public const float kEpsilonNormalSqrt = 1e-15F;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0F;
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0F, 0F, 0F); } }
		public static Vector3 one { get { return new Vector3(1F, 1F, 1F); } }
		public static Vector3 up { get { return new Vector3(0F, 1F, 0F); } }
		public static Vector3 down { get { return new Vector3(0F, -1F, 0F); } }
		public static Vector3 left { get { return new Vector3(-1F, 0F, 0F); } }
		public static Vector3 right { get { return new Vector3(1F, 0F, 0F); } }
		public static Vector3 forward { get { return new Vector3(0F, 0F, 1F); } }
		public static Vector3 back { get { return new Vector3(0F, 0F, -1F); } }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public void Normalize()
		{
			this = Normalize(this);
		}

		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			return mag > kEpsilon ? value / mag : zero;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z)); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 to = target - current;
			float sqdist = to.sqrMagnitude;
			if (sqdist == 0 || (maxDistanceDelta >= 0 && sqdist <= maxDistanceDelta * maxDistanceDelta))
			{
				return target;
			}
			return current + to / MathF.Sqrt(sqdist) * maxDistanceDelta;
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			float sqrmag = vector.sqrMagnitude;
			if (sqrmag > maxLength * maxLength)
			{
				return vector / MathF.Sqrt(sqrmag) * maxLength;
			}
			return vector;
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt)
			{
				return 0F;
			}
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1F, 1F);
			return MathF.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float sqrMag = Dot(onNormal, onNormal);
			if (sqrMag < Mathf.Epsilon)
			{
				return zero;
			}
			return onNormal * Dot(vector, onNormal) / sqrMag;
		}

		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			float aMag = a.magnitude;
			float bMag = b.magnitude;
			if (aMag < kEpsilon || bMag < kEpsilon)
			{
				return Lerp(a, b, t);
			}
			float mag = aMag + (bMag - aMag) * t;
			float dot = Dot(a, b) / (aMag * bMag);
			if (dot > 1.0F - kEpsilon)
			{
				return Lerp(a, b, t);
			}
			Vector3 aNorm = a / aMag;
			if (dot < -1.0F + kEpsilon)
			{
				return RotateAround(aNorm, OrthoNormal(aNorm), MathF.PI * t) * mag;
			}
			return RotateAround(aNorm, Normalize(Cross(a, b)), MathF.Acos(dot) * t) * mag;
		}

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float aMag = current.magnitude;
			float bMag = target.magnitude;
			if (aMag > kEpsilon && bMag > kEpsilon)
			{
				Vector3 aNorm = current / aMag;
				Vector3 bNorm = target / bMag;
				float dot = Dot(aNorm, bNorm);
				if (dot > 1.0F - kEpsilon)
				{
					return MoveTowards(current, target, maxMagnitudeDelta);
				}
				float delta = bMag - aMag;
				float mag = delta > 0F ? aMag + MathF.Min(delta, maxMagnitudeDelta) : aMag - MathF.Min(-delta, maxMagnitudeDelta);
				if (dot < -1.0F + kEpsilon)
				{
					return RotateAround(aNorm, OrthoNormal(aNorm), maxRadiansDelta) * mag;
				}
				float angle = MathF.Acos(dot);
				return RotateAround(aNorm, Normalize(Cross(aNorm, bNorm)), MathF.Min(maxRadiansDelta, angle)) * mag;
			}
			return MoveTowards(current, target, maxMagnitudeDelta);
		}

		// Rotation of v by angle radians about the unit axis (Rodrigues), as Unity's Matrix3x3f::SetAxisAngle.
		static Vector3 RotateAround(Vector3 v, Vector3 axis, float angle)
		{
			float c = MathF.Cos(angle);
			float s = MathF.Sin(angle);
			return v * c + Cross(axis, v) * s + axis * (Dot(axis, v) * (1F - c));
		}

		// Unity's OrthoNormalVectorFast: some unit vector perpendicular to n.
		static Vector3 OrthoNormal(Vector3 n)
		{
			if (MathF.Abs(n.z) > 0.70710678F)
			{
				float k = 1.0F / MathF.Sqrt(n.y * n.y + n.z * n.z);
				return new Vector3(0F, -n.z * k, n.y * k);
			}
			float k2 = 1.0F / MathF.Sqrt(n.x * n.x + n.y * n.y);
			return new Vector3(-n.y * k2, n.x * k2, 0F);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float dx = lhs.x - rhs.x;
			float dy = lhs.y - rhs.y;
			float dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Vector3 v && Equals(v); }
		public bool Equals(Vector3 other) { return x == other.x && y == other.y && z == other.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}
}
