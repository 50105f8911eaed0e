using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// One session of the game on the engine stand-in: the shipped manifest, a bundle for each of its
// files in a temp content folder, and the loading object as the start builds it.
public class Game : IDisposable
{
	/// <summary>
	/// The one asset name written into each listed file's bundle; a manifest file not listed gets a
	/// bundle whose only asset name is empty, since TryGetValue leaves asset null and "UnityRaw\n"
	/// + null is "UnityRaw\n".
	/// </summary>
	static readonly Dictionary<string, string> assets = new Dictionary<string, string>
	{
		{ "LobbyMusic.resourceFile", "bgm/Lobby" },
		{ "PastMusic.resourceFile", "bgm/Past" },
		{ "CharacterCreation.resourceFile", "Avatar" },
		{ "Font_kor.resourceFile", "CharacterCreationAssets/Font/Gulim" },
		{ "CharTexture.resourceFile", "Texture/BlobShadow" },
		{ "NpcTexture.resourceFile", "Texture/Npc" },
		{ "FutureNano.resourceFile", "Buttercup" },
		{ "Freearea_shared.resourceFile", "Tree" },
		{ "World_shared_part3.resourceFile", "Lamp" },
		{ "DongResources_11_01.resourceFile", "Rock" },
	};

	/// <summary>
	/// A new folder for each session; it also becomes Application.dataPath, so relative URLs
	/// resolve inside it.
	/// </summary>
	public string content = Directory.CreateTempSubdirectory().FullName;

	public CachingManifest manifest;

	public AssetLoader loader;

	public StringWriter page = new StringWriter();

	public StringWriter log = new StringWriter();

	public Game()
	{
		Engine.Reset();
		Application.platform = RuntimePlatform.WindowsPlayer;
		Application.isEditor = false;
		Application.isPlaying = true;
		Application.dataPath = this.content;
		localized.local = localized.LANGUAGE.L_ENG;
		AssetLoader.m_LoadWWWClasses.Clear();
		// One flag per mode, all false, so no mode starts out as streamed.
		AssetLoader.m_CurrentStreamCompleted = new bool[(int)AssetLoader.Mode.NumberOfModes];
		AssetLoader.bLoadMainMusic = AssetLoader.bLoadBGM = AssetLoader.bPastBGMLoad = false;
		AssetLoader.ms_LoadPayzone = AssetLoader.bSetLocalState = AssetLoader.bLoadingFromGameframe = false;
		AssetPreloader.sponsorImageList = AssetPreloader.levelImageList = null;
		AssetPreloader.sponsorImage = null;
		AssetPreloader.levelImage = null;
		ResourceLocator.m_CurrentPosX = ResourceLocator.m_CurrentPosY = 0;
		// GetField returns null for a name AssetLoader doesn't declare as a private static, and
		// SetValue then throws, so these names must match its fields exactly.
		Game.SetPrivate("hasBaseUrl_", false);
		Game.SetPrivate("baseUrl_", "");
		Game.SetPrivate("fReadProgress", 0f);
		Game.SetPrivate("bReadProgress", false);
		// The cache is inside the content folder, so Dispose removes cached downloads too and no
		// session reads another's cache.
		WWWCached.cacheFolder = this.content + "/cache";
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CachingManifest.json"));
		this.manifest = JsonSerializer.Deserialize<CachingManifest>(json, new JsonSerializerOptions { IncludeFields = true });
		foreach (string file in this.Files(this.manifest))
		{
			string asset;
			Game.assets.TryGetValue(file, out asset);
			this.Write(file, "UnityRaw\n" + asset);
		}
		// Set after the files are written: from here, ExternalCall output (the hosting page) lands
		// in page and Debug output lands in log.
		Console.SetOut(this.page);
		Console.SetError(this.log);
	}

	public static void SetPrivate(string field, object value)
	{
		typeof(AssetLoader).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	public IEnumerable<string> Files(CachingManifest m)
	{
		// A file listed in more than one group is written again with the same text.
		foreach (CachingManifest.Data[] group in new[] { m.m_CharacterCreation, m.m_CharacterSelection, m.m_Tutorial, m.m_FreeZone, m.m_FreeZoneComplete, m.m_PaidZone, m.m_PaidZoneComplete })
		{
			foreach (CachingManifest.Data d in group)
			{
				yield return d.fileName;
			}
		}
	}

	public void Write(string file, string text)
	{
		// Manifest file names may contain folders, so the folder is created first.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(this.content, file)));
		File.WriteAllText(Path.Combine(this.content, file), text);
	}

	// the loading object, woken with its fields filled; lookup: the game starts the base URL lookup
	public void Start(bool lookup = true)
	{
		GameObject go = new GameObject("LoadingScreen");
		// Inactive, AddComponent sends no Awake; setting active to true afterwards wakes both
		// components in the order they were added, with the manifest and skin already set.
		go.active = false;
		this.loader = (AssetLoader)go.AddComponent(typeof(AssetLoader));
		this.loader.m_AssetBundleManifest = this.manifest;
		this.loader.pMenuSkin = new GUISkin();
		go.AddComponent(typeof(CnGuiLoadingScreenTips));
		go.active = true;
		// Passing false leaves the base URL lookup unstarted, as LoadingTests does.
		if (lookup)
		{
			this.loader.StartCoroutine(AssetLoader.DoBaseUrlLookup());
		}
	}

	// runs frames until the condition holds, at most that many
	public bool Run(Func<bool> until, int frames = 3000)
	{
		// The condition is checked before each frame, so no frame runs if it already holds; the 1
		// ms sleep gives the background reads time to finish.
		for (int i = 0; i < frames && !until(); i++)
		{
			Engine.RunFrame();
			Thread.Sleep(1);
		}
		return until();
	}

	public string Screen
	{
		get { return string.Join(" | ", GUI.drawn); }
	}

	// a content file read into the loaded bundles, as a finished download leaves it
	public AssetBundle Load(string file)
	{
		// The relative name resolves against the content folder. If the read isn't done within
		// Run's 3000 frames, bytes is empty, AssetBundle.Read rejects the missing UnityRaw line,
		// and a null bundle is stored.
		WWW www = new WWW(file);
		this.Run(() => www.isDone);
		// The key is the file name exactly as given, the same key the loaded-bundle checks in
		// localized and DongLoader build.
		AssetLoader.m_LoadWWWClasses[file] = www.assetBundle;
		return www.assetBundle;
	}

	public void Dispose()
	{
		// SetOut and SetError replaced the real streams, so fresh writers on the standard streams
		// are put back, with AutoFlush so nothing is left unwritten.
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		Directory.Delete(this.content, true);
	}
}
