using UnityEngine;

public class DongLoader
{
	// width of one dong in world units
	public const float GridSize = 51200f;

	static string GetMapName(int x, int y)
	{
		string name = string.Format("Map_{0,2:00}_{1,2:00}", x, y);
		if (localized.local != localized.LANGUAGE.L_ENG)
		{
			string localName = AssetLoader.GetLocalMapWWWName(name);
			if (localName != null)
			{
				name = localName;
			}
		}
		return name;
	}

	// allDongs holds x,y pairs: the map of the pair nearest the player that has not been tried yet
	public static string GetBestWWWDownloadDong(int[] allDongs)
	{
		string best = null;
		int bestDistance = int.MaxValue;
		for (int i = 0; i + 1 < allDongs.Length; i += 2)
		{
			string name = DongLoader.GetMapName(allDongs[i], allDongs[i + 1]);
			if (AssetLoader.m_LoadWWWClasses.Contains(name + ".unity3d"))
			{
				continue;
			}
			int dx = allDongs[i] - ResourceLocator.m_CurrentPosX;
			int dy = allDongs[i + 1] - ResourceLocator.m_CurrentPosY;
			if (dx * dx + dy * dy < bestDistance)
			{
				bestDistance = dx * dx + dy * dy;
				best = name;
			}
		}
		return best;
	}

	// the zone of the player's dong is streamed and the dong's own map is loaded
	public static bool IsReadyForPlay()
	{
		int x = ResourceLocator.m_CurrentPosX;
		int y = ResourceLocator.m_CurrentPosY;
		AssetLoader.Mode mode;
		if (CachingManifest.singleton.HasDongInZoneType(x, y, ZoneType.TutorialZone))
		{
			mode = AssetLoader.Mode.Tutorial;
		}
		else if (CachingManifest.singleton.HasDongInZoneType(x, y, ZoneType.FreeZone))
		{
			mode = AssetLoader.Mode.FreeZone;
		}
		else if (CachingManifest.singleton.HasDongInZoneType(x, y, ZoneType.PaidZone))
		{
			mode = AssetLoader.Mode.PaidZone;
		}
		else
		{
			return false;
		}
		return AssetLoader.IsReadyFor(mode) && AssetLoader.m_LoadWWWClasses[DongLoader.GetMapName(x, y) + ".unity3d"] != null;
	}
}
