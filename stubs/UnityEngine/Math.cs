// Stand-in for the Unity engine: vectors, rotations (degrees, Z then X then Y) and random numbers.
using System;

namespace UnityEngine;

public struct Vector2
{
	public float x, y;

	public static implicit operator Vector2(Vector3 v)
	{
		return new Vector2 { x = v.x, y = v.y };
	}
}

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }
	public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
	public static Vector3 back { get { return new Vector3(0, 0, -1); } }

	public float magnitude
	{
		get
		{
			return MathF.Sqrt(x * x + y * y + z * z);
		}
	}

	public Vector3 normalized
	{
		get
		{
			// Only an exact zero length gives zero here; Unity already returns zero for lengths
			// below 1e-5.
			return magnitude > 0 ? this / magnitude : zero;
		}
	}

	public void Set(float x, float y, float z)
	{
		this = new Vector3(x, y, z);
	}

	public static float Distance(Vector3 a, Vector3 b)
	{
		return (a - b).magnitude;
	}

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * Mathf.Lerp(0, 1, t);
	}

	public static Vector3 operator +(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3 operator -(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Vector3 operator -(Vector3 a)
	{
		return new Vector3(-a.x, -a.y, -a.z);
	}

	public static Vector3 operator *(Vector3 a, float f)
	{
		return new Vector3(a.x * f, a.y * f, a.z * f);
	}

	public static Vector3 operator *(float f, Vector3 a)
	{
		return a * f;
	}

	public static Vector3 operator /(Vector3 a, float f)
	{
		return new Vector3(a.x / f, a.y / f, a.z / f);
	}

	public static bool operator ==(Vector3 a, Vector3 b)
	{
		// Exact comparison, whereas Unity's Vector3 == counts vectors closer than about 1e-5 as
		// equal.
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}

	public static bool operator !=(Vector3 a, Vector3 b)
	{
		return !(a == b);
	}
}

public struct Quaternion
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

	static Quaternion AngleAxis(float degrees, Vector3 axis)
	{
		float half = degrees * MathF.PI / 360;
		axis = axis * MathF.Sin(half);
		return new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(half));
	}

	public static Quaternion Euler(Vector3 e)
	{
		return AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);
	}

	public static Quaternion LookRotation(Vector3 forward)
	{
		if (forward.magnitude == 0)
		{
			return identity;
		}
		return Euler(new Vector3(-MathF.Asin(forward.y / forward.magnitude) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0));
	}

	internal static Quaternion Inverse(Quaternion q)
	{
		return new Quaternion(-q.x, -q.y, -q.z, q.w);
	}

	// Interpolates along the shorter way and normalises, close to a true slerp.
	public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
	{
		float wb = Mathf.Lerp(0, 1, t) * (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1), wa = 1 - Math.Abs(wb);
		Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		float m = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
	}

	public static Quaternion operator *(Quaternion a, Quaternion b)
	{
		return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x, a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
		return new Vector3(r.x, r.y, r.z);
	}
}

public static class Mathf
{
	public static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public static float InverseLerp(float a, float b, float value)
	{
		return a == b ? 0 : Math.Clamp((value - a) / (b - a), 0, 1);
	}
}

public static class Random
{
	static System.Random random = new System.Random();

	public static int Range(int min, int max)
	{
		return random.Next(min, max);
	}

	public static float Range(float min, float max)
	{
		return min + (float)random.NextDouble() * (max - min);
	}
}
