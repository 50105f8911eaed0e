// The start: does the Unity player's and the loading scene's part on the engine stand-in. It builds the
// loading object as the scene holds it, fills its serialized fields, starts the base URL lookup as the
// game's frame does, then runs frames and prints what the loading screen and the hosting page get.
// dotnet run --project player -- CONTENT [kor]   (CONTENT: a folder or a URL on this machine)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public static class Program
{
	const int kFrameLimit = 20000;

	public static int Main(string[] args)
	{
		Application.platform = RuntimePlatform.WindowsPlayer;
		Application.isEditor = false;
		Application.isPlaying = true;
		Application.dataPath = args.Length > 0 ? args[0] : "stubs/content";
		if (args.Length > 1 && args[1] == "kor")
		{
			localized.local = localized.LANGUAGE.L_KOR;
		}
		AssetLoader.bSetLocalState = true;
		// the game sets this once the player may enter the past: the whole run streams
		AssetLoader.ms_LoadPayzone = true;

		GameObject loading = new GameObject("LoadingScreen");
		loading.active = false;
		AssetLoader loader = (AssetLoader)loading.AddComponent(typeof(AssetLoader));
		string manifest = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CachingManifest.json"));
		loader.m_AssetBundleManifest = JsonSerializer.Deserialize<CachingManifest>(manifest, new JsonSerializerOptions { IncludeFields = true });
		loader.pMenuSkin = new GUISkin();
		loading.AddComponent(typeof(CnGuiLoadingScreenTips));
		loading.AddComponent(typeof(AssetPreloader));
		loading.active = true;
		loader.StartCoroutine(AssetLoader.DoBaseUrlLookup());

		string shown = null;
		for (int frame = 1; frame <= kFrameLimit; frame++)
		{
			Engine.RunFrame();
			string screen = string.Join(" | ", GUI.drawn);
			if (screen != shown)
			{
				Console.WriteLine("screen: " + screen);
				shown = screen;
			}
			int popup = GUI.drawn.IndexOf("Could not load all assets.");
			if (popup >= 0)
			{
				Console.WriteLine("Could not load all assets: " + GUI.drawn[popup + 1]);
				return 1;
			}
			if (Program.AllReady())
			{
				Program.PrintLoaded();
				return 0;
			}
			Thread.Sleep(1);
		}
		Console.WriteLine("Still streaming after " + kFrameLimit + " frames.");
		return 2;
	}

	static bool AllReady()
	{
		for (int mode = 0; mode < (int)AssetLoader.Mode.NumberOfModes; mode++)
		{
			if (!AssetLoader.IsReadyFor((AssetLoader.Mode)mode))
			{
				return false;
			}
		}
		return true;
	}

	static void PrintLoaded()
	{
		List<string> loaded = new List<string>();
		foreach (DictionaryEntry e in AssetLoader.m_LoadWWWClasses)
		{
			if (e.Value != null)
			{
				loaded.Add((string)e.Key);
			}
		}
		loaded.Sort();
		Console.WriteLine("loaded: " + string.Join(", ", loaded));
		Console.WriteLine(loaded.Count + " bundles loaded, all streamed.");
		Texture2D sponsor = AssetPreloader.sponsorImage;
		Console.WriteLine(sponsor ? "sponsor image: " + sponsor.width + "x" + sponsor.height : "no sponsor image");
		Console.WriteLine("level images: " + (AssetPreloader.levelImage == null ? 0 : AssetPreloader.levelImage.Length));
	}
}
