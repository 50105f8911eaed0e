/*
 * Maps a resource path to the name of a loaded asset bundle that can supply it, reading bundles
 * from AssetLoader.m_LoadWWWClasses by file name. SetPosition must run first, because
 * CheckSurroundingArea builds bundle names from the grid cell it stores. LocateWWWResource tests
 * fixed path prefixes and named bundles in a set order. When none match, it falls back to the
 * shared free-area bundle, then the paid-zone bundles listed in the manifest, then the 3x3 block
 * of grid-cell bundles around the stored cell.
 */
using System;
using UnityEngine;

public class ResourceLocator
{
	/// <summary>
	/// Grid column of the last position passed to SetPosition; this static state is read by
	/// CheckSurroundingArea.
	/// </summary>
	public static int m_CurrentPosX;

	public static int m_CurrentPosY;

	public static void SetPosition(Vector3 position)
	{
		// Flooring keeps negative coordinates in the cell below. With a grid size of 100, x = -30
		// gives cell -1 and x = 250 gives cell 2. World z becomes the cell's Y.
		ResourceLocator.m_CurrentPosX = Mathf.FloorToInt(position.x / DongLoader.GridSize);
		ResourceLocator.m_CurrentPosY = Mathf.FloorToInt(position.z / DongLoader.GridSize);
	}

	public static bool CheckSurroundingArea(string input, out string wwwName)
	{
		// The {0,2:00} format pads each index to two digits, so cell (3, 12) yields
		// DongResources_03_12.resourceFile.
		wwwName = string.Format("DongResources_{0,2:00}_{1,2:00}.resourceFile", ResourceLocator.m_CurrentPosX, ResourceLocator.m_CurrentPosY);
		// For languages other than English, a localized bundle name replaces the default name when
		// AssetLoader returns one.
		if (localized.local != localized.LANGUAGE.L_ENG)
		{
			string localMapWWWName = AssetLoader.GetLocalMapWWWName(wwwName);
			if (localMapWWWName != null)
			{
				wwwName = localMapWWWName;
			}
		}
		// The current cell is tried before the neighbour scan; the Unity bool test on the bundle
		// treats a null or destroyed bundle as absent.
		AssetBundle assetBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses[wwwName];
		if (assetBundle && assetBundle.Contains(input))
		{
			return true;
		}
		// Scans the 3x3 block of cells centred on the current cell, column by column, and stops at
		// the first bundle holding the resource.
		for (int i = ResourceLocator.m_CurrentPosX - 1; i <= ResourceLocator.m_CurrentPosX + 1; i++)
		{
			for (int j = ResourceLocator.m_CurrentPosY - 1; j <= ResourceLocator.m_CurrentPosY + 1; j++)
			{
				wwwName = string.Format("DongResources_{0,2:00}_{1,2:00}.resourceFile", i, j);
				if (localized.local != localized.LANGUAGE.L_ENG)
				{
					string localMapWWWName = AssetLoader.GetLocalMapWWWName(wwwName);
					if (localMapWWWName != null)
					{
						wwwName = localMapWWWName;
					}
				}
				assetBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses[wwwName];
				if (assetBundle && assetBundle.Contains(input))
				{
					return true;
				}
			}
		}
		// An out parameter must be assigned on every path; null tells the caller that no cell
		// matched.
		wwwName = null;
		return false;
	}

	public static bool CheckWorldShared(string input, out string wwwName)
	{
		Logger.LogWarning("Seeking '" + input + "' from world shared.");
		// Only the singleton manifest's m_PaidZone list is searched, in manifest order, and the
		// first bundle containing the resource wins.
		CachingManifest.Data[] paidZone = AssetLoader.m_Singleton.m_AssetBundleManifest.m_PaidZone;
		for (int i = 0; i < paidZone.Length; i++)
		{
			CachingManifest.Data data = paidZone[i];
			AssetBundle assetBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses[data.fileName];
			if (assetBundle && assetBundle.Contains(input))
			{
				wwwName = data.fileName;
				return true;
			}
		}
		wwwName = null;
		return false;
	}

	public static bool LocateWWWResource(string input, out string wwwName, out string resourceName)
	{
		// All eight lookups run before any branch, so every call reads them even when a prefix
		// alone decides the bundle.
		AssetBundle characterCreationBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["CharacterCreation.resourceFile"];
		AssetBundle characterSelectionBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["CharacterSelection.resourceFile"];
		AssetBundle effectsBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["Effects.resourceFile"];
		AssetBundle nanoBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["Nano.resourceFile"];
		AssetBundle tutorialBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["Tutorial.resourceFile"];
		AssetBundle charTextureBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["CharTexture.resourceFile"];
		AssetBundle npcTextureBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["NpcTexture.resourceFile"];
		AssetBundle futureNanoBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["FutureNano.resourceFile"];
		resourceName = input;
		// Branch order matters because earlier tests win. For example, TutorialAssets/Shaders/x
		// goes to CharacterSelection, since that test runs before the broader TutorialAssets/
		// test.
		if (resourceName.StartsWith("bgm/"))
		{
			AssetBundle lobbyMusicBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["LobbyMusic.resourceFile"];
			AssetBundle futureMusicBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["FutureMusic.resourceFile"];
			AssetBundle pastMusicBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses["PastMusic.resourceFile"];
			if (lobbyMusicBundle && lobbyMusicBundle.Contains(resourceName))
			{
				wwwName = "LobbyMusic.resourceFile";
			}
			else if (futureMusicBundle && futureMusicBundle.Contains(resourceName))
			{
				wwwName = "FutureMusic.resourceFile";
			}
			else if (pastMusicBundle && pastMusicBundle.Contains(resourceName))
			{
				wwwName = "PastMusic.resourceFile";
			}
			else
			{
				// A bgm/ path found in none of the three music bundles fails here instead of
				// falling through to the later rules.
				wwwName = "invalid.resourceFile";
				Logger.Log("Looked like bgm/ but not found");
				return false;
			}
		}
		else if (input.IndexOf("FU Sound/") == 0)
		{
			wwwName = "FUSound.resourceFile";
		}
		else if (input.IndexOf("CharacterCreationAssets/Font/") == 0)
		{
			if (localized.local != localized.LANGUAGE.L_ENG)
			{
				// The font bundle name takes its language suffix from localized.attachStr, indexed
				// by the current language.
				wwwName = "Font" + localized.attachStr[(int)localized.local] + ".resourceFile";
			}
			else
			{
				wwwName = "";
			}
		}
		else if (input.IndexOf("CC Sound/") == 0 || input.IndexOf("ui sound") == 0 || input.IndexOf("CharacterCreationAssets") == 0 || (characterCreationBundle != null && characterCreationBundle.Contains(resourceName)))
		{
			wwwName = "CharacterCreation.resourceFile";
		}
		else if (input.IndexOf("Prefabs/Particle/EffectScripts") == 0 || (effectsBundle != null && effectsBundle.Contains(resourceName)))
		{
			wwwName = "Effects.resourceFile";
		}
		else if (input.IndexOf("TutorialAssets/Shaders/") == 0 || (characterSelectionBundle != null && characterSelectionBundle.Contains(resourceName)))
		{
			wwwName = "CharacterSelection.resourceFile";
		}
		else if (input.IndexOf("TutorialAssets/") == 0 || input.IndexOf("Tut Sound/") == 0 || (tutorialBundle != null && tutorialBundle.Contains(resourceName)))
		{
			wwwName = "Tutorial.resourceFile";
		}
		else if (input.IndexOf("Texture") == 0 || input.IndexOf("texture") == 0 || input.IndexOf(".dds") != -1)
		{
			if (charTextureBundle && charTextureBundle.Contains(resourceName))
			{
				wwwName = "CharTexture.resourceFile";
			}
			else
			{
				wwwName = "NpcTexture.resourceFile";
			}
		}
		else if (input.IndexOf("Nano") == 0 || input.IndexOf("nano") == 0 || (futureNanoBundle != null && (futureNanoBundle.Contains(resourceName) || futureNanoBundle.Contains(resourceName))))
		{
			if (futureNanoBundle != null && (futureNanoBundle.Contains(resourceName) || futureNanoBundle.Contains(resourceName)))
			{
				wwwName = "FutureNano.resourceFile";
			}
			else
			{
				wwwName = "Nano.resourceFile";
			}
		}
		else if (input.IndexOf("Icons") == 0 || input.IndexOf("Help") == 0)
		{
			wwwName = "Icons.resourceFile";
		}
		else if (input.IndexOf("xdtdatas") == 0 || input.IndexOf("all_hnpc") == 0 || input.IndexOf("clientnpc") == 0 || input.IndexOf("worldname") == 0 || input.IndexOf("bullettable.asset") != -1 || input.IndexOf("male.bsd.asset") == 0)
		{
			wwwName = "TableData.resourceFile";
		}
		else
		{
			// Fallback order is the free-area shared bundle, then the paid-zone bundles, then the
			// grid cells around the last SetPosition.
			string freeAreaSharedName = "Freearea_shared.resourceFile";
			AssetBundle freeAreaSharedBundle = (AssetBundle)AssetLoader.m_LoadWWWClasses[freeAreaSharedName];
			if (freeAreaSharedBundle && freeAreaSharedBundle.Contains(resourceName))
			{
				Logger.Log("Using free zone shared file");
				wwwName = freeAreaSharedName;
			}
			else if (ResourceLocator.CheckWorldShared(resourceName, out wwwName))
			{
				Logger.Log("Using world zone shared file");
			}
			else if (ResourceLocator.CheckSurroundingArea(resourceName, out wwwName))
			{
				Logger.Log("Loading from neighbour dong " + wwwName);
			}
			else
			{
				wwwName = "invalid.resourceFile";
				Logger.Log("Not found!. invalid resourcefile");
				return false;
			}
		}
		// Every successful branch reaches this point with wwwName set.
		Logger.Log("Found wwwName " + wwwName);
		return true;
	}
}
