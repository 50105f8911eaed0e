// Stand-in for the Unity engine's maths (no registry serves the engine): vectors and rotations as
// Unity defines them (left-handed, Euler angles applied Z, then X, then Y), on System.Numerics.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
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

		public float sqrMagnitude
		{
			get { return this.x * this.x + this.y * this.y + this.z * this.z; }
		}
	}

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

		private Quaternion(Numerics.Quaternion q) : this(q.X, q.Y, q.Z, q.W)
		{
		}

		private Numerics.Quaternion numerics
		{
			get { return new Numerics.Quaternion(this.x, this.y, this.z, this.w); }
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			float r = (float)Math.PI / 180f;
			return new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(y * r, x * r, z * r));
		}

		// the rotation that turns +Z to forward, keeping +Y up
		public static Quaternion LookRotation(Vector3 forward)
		{
			float r = 180f / (float)Math.PI;
			float pitch = (float)Math.Atan2(-forward.y, Math.Sqrt(forward.x * forward.x + forward.z * forward.z));
			return Quaternion.Euler(pitch * r, (float)Math.Atan2(forward.x, forward.z) * r, 0f);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(lhs.numerics * rhs.numerics);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Numerics.Vector3 v = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.numerics);
			return new Vector3(v.X, v.Y, v.Z);
		}
	}

	public static class Mathf
	{
		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		/// <summary>
		/// A NaN argument gives NaN here, while Unity returns b whenever a &gt; b is false, so
		/// Max(NaN, 1) is 1 there.
		/// </summary>
		public static float Max(float a, float b)
		{
			return Math.Max(a, b);
		}

		public static float Min(float a, float b)
		{
			return Math.Min(a, b);
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		// min included, max excluded
		public static int Range(int min, int max)
		{
			return Random.random.Next(min, max);
		}
	}
}
