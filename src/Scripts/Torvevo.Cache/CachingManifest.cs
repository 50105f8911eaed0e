/*
 * A Unity asset that lists versioned bundle files per group and tells which zone type a grid cell
 * belongs to. Version lookup searches the groups in a fixed order and returns the first nonzero
 * match, with 0 meaning not found. The zone tests read flat coordinate arrays as consecutive x,y
 * pairs. The free-zone table is built in code and excluded from serialization, while the paid-zone
 * table has no default here.
 */
using System;
using UnityEngine;

public class CachingManifest : ScriptableObject
{
	[Serializable]
	public class Data
	{
		public int version;

		public string fileName;
	}

	public static CachingManifest singleton;

	public CachingManifest.Data[] m_CharacterCreation;

	public CachingManifest.Data[] m_Tutorial;

	public CachingManifest.Data[] m_CharacterSelection;

	public CachingManifest.Data[] m_FreeZone;

	public CachingManifest.Data[] m_FreeZoneComplete;

	public CachingManifest.Data[] m_PaidZone;

	public CachingManifest.Data[] m_PaidZoneComplete;

	/// <summary>
	/// Flat pairs: entries 0 and 1 are the first cell's x and y, so (10, 0) is the first free cell.
	/// </summary>
	[NonSerialized]
	public int[] m_FreeZoneCoordinates = new int[]
	{
		10,
		0,
		10,
		1,
		10,
		2,
		11,
		0,
		11,
		1,
		11,
		2,
		11,
		3,
		11,
		4,
		12,
		0,
		12,
		1,
		12,
		2,
		12,
		3,
		12,
		4,
		13,
		0,
		13,
		1,
		13,
		2,
		13,
		3,
		13,
		4,
		14,
		0,
		14,
		1,
		14,
		2,
		14,
		3,
		15,
		0,
		15,
		1,
		15,
		2,
		15,
		3,
		14,
		14,
		14,
		12,
		15,
		12
	};

	public int[] m_PaidZoneCoordinates;

	public bool HasDongInZoneType(int x, int y, ZoneType type)
	{
		if (type == ZoneType.TutorialZone)
		{
			return this.IsTutorialZone(x, y);
		}
		if (type == ZoneType.FreeZone)
		{
			return this.IsFreeZone(x, y);
		}
		// Any other zone type returns false.
		return type == ZoneType.PaidZone && this.IsPaidZone(x, y);
	}

	public bool IsPaidZone(int x, int y)
	{
		// The loop steps by two to compare each pair's x and y, so the array length must be even.
		for (int i = 0; i < this.m_PaidZoneCoordinates.Length; i += 2)
		{
			if (this.m_PaidZoneCoordinates[i + 0] == x && this.m_PaidZoneCoordinates[i + 1] == y)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsFreeZone(int x, int y)
	{
		for (int i = 0; i < this.m_FreeZoneCoordinates.Length; i += 2)
		{
			if (this.m_FreeZoneCoordinates[i + 0] == x && this.m_FreeZoneCoordinates[i + 1] == y)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsTutorialZone(int x, int y)
	{
		// Covers every cell with x and y both at most 2, negative coordinates included.
		return x <= 2 && y <= 2;
	}

	public int GetVersion(string fileName)
	{
		// A file listed in several groups gets the version from the first group in this order. A
		// stored version of 0 looks the same as absence and falls through to the next group.
		int version = this.GetVersionInternal(this.m_CharacterCreation, fileName);
		if (version != 0)
		{
			return version;
		}
		version = this.GetVersionInternal(this.m_Tutorial, fileName);
		if (version != 0)
		{
			return version;
		}
		version = this.GetVersionInternal(this.m_CharacterSelection, fileName);
		if (version != 0)
		{
			return version;
		}
		version = this.GetVersionInternal(this.m_FreeZone, fileName);
		if (version != 0)
		{
			return version;
		}
		version = this.GetVersionInternal(this.m_FreeZoneComplete, fileName);
		if (version != 0)
		{
			return version;
		}
		version = this.GetVersionInternal(this.m_PaidZone, fileName);
		if (version != 0)
		{
			return version;
		}
		return this.GetVersionInternal(this.m_PaidZoneComplete, fileName);
	}

	private int GetVersionInternal(CachingManifest.Data[] manifests, string fileName)
	{
		for (int i = 0; i < manifests.Length; i++)
		{
			// Names must match exactly, including case.
			if (manifests[i].fileName == fileName)
			{
				return manifests[i].version;
			}
		}
		return 0;
	}
}
