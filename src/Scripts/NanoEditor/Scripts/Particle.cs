/*
 * Holds one particle definition. Structs carrying marshalling attributes describe fixed binary
 * layouts for animation, material, texture and generation data. The class stores key counts beside
 * untyped ArrayLists of keys. These structs can be filled from raw bytes with
 * ImportUtilities.ConvertToType, whose size and copy come from these layouts.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class Particle
{
	public struct sAnimationKey
	{
		[MarshalAs(UnmanagedType.R4)]
		public float rotation;

		[MarshalAs(UnmanagedType.R4)]
		public float scaleX;

		[MarshalAs(UnmanagedType.R4)]
		public float scaleY;

		[MarshalAs(UnmanagedType.R4)]
		public float time;
	}

	public struct sGenerateProperty
	{
		[MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]
		public Vector3 initVelocity;

		[MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]
		public Vector3 gravityForce;

		[MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]
		public Vector3 plane;

		[MarshalAs(UnmanagedType.R4)]
		public float randomPosition;

		[MarshalAs(UnmanagedType.R4)]
		public float randomAngle;

		[MarshalAs(UnmanagedType.R4)]
		public float randomVelocity;

		[MarshalAs(UnmanagedType.R4)]
		public float randomTime;

		[MarshalAs(UnmanagedType.I4)]
		public int genType;

		[MarshalAs(UnmanagedType.I4)]
		public int billboardType;

		[MarshalAs(UnmanagedType.R4)]
		public float lifeTime;

		[MarshalAs(UnmanagedType.I4)]
		public int genPerSec;

		[MarshalAs(UnmanagedType.I4)]
		public int NumPerGen;
	}

	public struct sMaterialKey
	{
		[MarshalAs(UnmanagedType.R4)]
		public float r;

		[MarshalAs(UnmanagedType.R4)]
		public float g;

		[MarshalAs(UnmanagedType.R4)]
		public float b;

		[MarshalAs(UnmanagedType.R4)]
		public float a;

		[MarshalAs(UnmanagedType.R4)]
		public float time;
	}

	public struct sTextureKey
	{
		[MarshalAs(UnmanagedType.R4)]
		public float posX;

		[MarshalAs(UnmanagedType.R4)]
		public float posY;

		[MarshalAs(UnmanagedType.R4)]
		public float scaleX;

		[MarshalAs(UnmanagedType.R4)]
		public float scaleY;

		[MarshalAs(UnmanagedType.R4)]
		public float time;
	}

	public struct sTextureProperty
	{
		[MarshalAs(UnmanagedType.I4)]
		public int blendOP;

		[MarshalAs(UnmanagedType.I4)]
		public int srcBlendType;

		[MarshalAs(UnmanagedType.I4)]
		public int destBlendType;

		/// <summary>
		/// UnmanagedType.Bool marshals as a 4-byte integer, not a single byte.
		/// </summary>
		[MarshalAs(UnmanagedType.Bool)]
		public bool uvScroll;

		/// <summary>
		/// ByValTStr stores the name inline as a fixed 128-character buffer inside the struct.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
		public string textureName;
	}

	public int index;

	public string particleName;

	/// <summary>
	/// The counts are kept separately from the lists, which start empty.
	/// </summary>
	public int materialKeyCount;

	public int textureKeyCount;

	public Particle.sTextureProperty textureProperty;

	public int animationKeyCount;

	public Particle.sGenerateProperty generateProperty;

	/// <summary>
	/// The lists are untyped, so entries must be cast back to their struct type when read.
	/// </summary>
	public ArrayList materialKeys = new ArrayList();

	public ArrayList textureKeys = new ArrayList();

	public ArrayList animationKeys = new ArrayList();
}
