/*
 * Exercises asset streaming through the Game harness: the order in which groups become ready, the
 * nearest-dong priority, the ready-for-play rules, the retry limits and error popup, Korean twin
 * files, the versioned cache, the base URL lookup, progress fractions and manifest queries. Most
 * of the state checked lives in static fields of AssetLoader, DongLoader, ResourceLocator and
 * localized. Tests that call Start(false) mark files as loaded by hand with Load. Each test gets a
 * fresh Game, and Dispose tears it down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Mode = AssetLoader.Mode;

public class StreamingTests : IDisposable
{
	Game game = new Game();

	public void Dispose()
	{
		this.game.Dispose();
	}

	/// <summary>
	/// The error dialog counts as showing when its message is among this frame's drawn strings.
	/// </summary>
	bool Popup
	{
		get { return GUI.drawn.Contains("Could not load all assets."); }
	}

	[Fact]
	public void StreamsTheGroupsInOrderAndHoldsThePastUntilTheGameOpensIt()
	{
		List<Mode> order = new List<Mode>();
		// Records each mode the first frame it becomes ready, so order ends up in readiness order,
		// then reports whether last is ready.
		Func<Mode, bool> until = last =>
		{
			for (Mode m = Mode.CharacterCreation; m < Mode.NumberOfModes; m++)
			{
				if (AssetLoader.IsReadyFor(m) && !order.Contains(m))
				{
					order.Add(m);
				}
			}
			return AssetLoader.IsReadyFor(last);
		};
		this.game.Start();
		Assert.True(this.game.Run(() => until(Mode.FreeZoneComplete)));
		Assert.True(AssetLoader.bLoadMainMusic && AssetLoader.bLoadBGM);
		// Without ms_LoadPayzone the paid zone stays not ready for 50 frames (Run returns false
		// when its frame limit runs out), and the past music is not loaded.
		Assert.False(this.game.Run(() => AssetLoader.IsReadyFor(Mode.PaidZone), 50));
		Assert.False(AssetLoader.bPastBGMLoad);
		AssetLoader.ms_LoadPayzone = true;
		Assert.True(this.game.Run(() => until(Mode.PaidZoneComplete)));
		Assert.True(AssetLoader.bPastBGMLoad);
		Assert.Equal(new[] { Mode.CharacterCreation, Mode.CharacterSelection, Mode.Tutorial, Mode.FreeZone, Mode.FreeZoneComplete, Mode.PaidZone, Mode.PaidZoneComplete }, order);
		Assert.Equal(96, AssetLoader.m_LoadWWWClasses.Count);
		Assert.Equal("Texture/BlobShadow", ActorShadowCaster.ms_ShadowTexture.name);
		// page holds the external calls the loader made to the host page.
		Assert.Contains("ExternalCall MarkProgress(1)", this.game.page.ToString());
		Assert.Matches(@"ExternalCall sendDownloadProgress\(0, [0-9.]+, LobbyMusic.resourceFile, 1\)", this.game.page.ToString());
	}

	[Fact]
	public void StreamsTheDongsNearestThePlayerFirst()
	{
		this.game.Start();
		Assert.True(this.game.Run(() => AssetLoader.IsReadyFor(Mode.FreeZoneComplete)));
		// Dong bundle names appear in page in the order they were requested: 29 in all, starting
		// with these four.
		MatchCollection dongs = Regex.Matches(this.game.page.ToString(), @"DongResources_\d\d_\d\d");
		Assert.Equal(29, dongs.Count);
		Assert.Equal(new[] { "DongResources_10_00", "DongResources_10_01", "DongResources_10_02", "DongResources_11_00" }, new[] { dongs[0].Value, dongs[1].Value, dongs[2].Value, dongs[3].Value });
	}

	[Fact]
	public void NearestUntriedDongFirstThenNullAndTheLocalizedNameInKorean()
	{
		this.game.Start(false);
		// The player stands at grid (12.5, 2.5). Taking each dong's centre, the candidates lie at
		// distances 0, 1, about 2.83 and about 3.16, which matches the expected order. The array
		// holds x, y pairs.
		ResourceLocator.SetPosition(new Vector3(12.5f * DongLoader.GridSize, 0f, 2.5f * DongLoader.GridSize));
		int[] dongs = { 10, 0, 12, 3, 12, 2, 15, 3 };
		foreach (string expected in new[] { "Map_12_02", "Map_12_03", "Map_10_00", "Map_15_03" })
		{
			Assert.Equal(expected, DongLoader.GetBestWWWDownloadDong(dongs));
			AssetLoader.m_LoadWWWClasses[expected + ".unity3d"] = null; // tried, even if it failed
		}
		// Once every candidate is marked as tried, none is left.
		Assert.Null(DongLoader.GetBestWWWDownloadDong(dongs));
		localized.local = localized.LANGUAGE.L_KOR;
		Assert.Equal("Map_2kor_11_01", DongLoader.GetBestWWWDownloadDong(new[] { 11, 1 }));
	}

	[Fact]
	public void ReadyForPlayOnceTheZoneOfThePlayersDongAndItsMapAreLoaded()
	{
		this.game.Start(false);
		// Each triple is x, y and the mode whose completed flag makes that dong's zone count as
		// loaded. Readiness needs both the zone flag and the dong's map, so it comes only after
		// the flag is set and goes again once the map is removed.
		foreach (int[] dong in new[] { new[] { 0, 0, (int)Mode.Tutorial }, new[] { 12, 3, (int)Mode.FreeZone }, new[] { 4, 4, (int)Mode.PaidZone } })
		{
			ResourceLocator.m_CurrentPosX = dong[0];
			ResourceLocator.m_CurrentPosY = dong[1];
			string map = string.Format("Map_{0:00}_{1:00}.unity3d", dong[0], dong[1]);
			this.game.Load(map);
			Assert.False(DongLoader.IsReadyForPlay());
			AssetLoader.m_CurrentStreamCompleted[dong[2]] = true;
			Assert.True(DongLoader.IsReadyForPlay());
			AssetLoader.m_LoadWWWClasses.Remove(map);
			Assert.False(DongLoader.IsReadyForPlay());
		}
		// Dong 7,7 lies in no zone, so even all completed flags together do not make it ready.
		ResourceLocator.m_CurrentPosX = ResourceLocator.m_CurrentPosY = 7;
		this.game.Load("Map_07_07.unity3d");
		AssetLoader.m_CurrentStreamCompleted = new[] { true, true, true, true, true, true, true };
		Assert.False(DongLoader.IsReadyForPlay());
	}

	[Fact]
	public void GivesUpAfterTwentyFailedTriesShowsTheErrorAndHoldsTheFollowingGroups()
	{
		// With Icons missing, every fetch of it fails. The log should show 21 tries before the
		// popup appears, and the next group is never requested while the popup stands.
		File.Delete(Path.Combine(this.game.content, "Icons.resourceFile"));
		this.game.Start();
		Assert.True(this.game.Run(() => this.Popup));
		Assert.Contains("Icons.resourceFile'., please retry in a few minutes.", this.game.Screen);
		Assert.Equal(21, Regex.Matches(this.game.log.ToString(), @"Try:\d+ .*Icons").Count);
		Assert.False(this.game.Run(() => AssetLoader.m_LoadWWWClasses.Contains("CharacterSelection.resourceFile"), 50));
		// Pressing OK clears the popup within two frames and sends the page to HomePage.
		GUI.press = "OK";
		this.game.Run(() => false, 2);
		Assert.False(this.Popup);
		Assert.Contains("ExternalCall HomePage(", this.game.page.ToString());
	}

	[Fact]
	public void MusicAndMissingLocalizedTwinsGiveUpQuietly()
	{
		this.game.Start();
		// A missing music file is tried only once. A missing Korean map twin is retried 21 times,
		// yet neither raises the popup and Tutorial still becomes ready.
		AssetLoader.RequestLoadWWW("bgm/Missing.ogg", 1);
		File.Delete(Path.Combine(this.game.content, "Map_2kor_01_01.unity3d"));
		localized.local = localized.LANGUAGE.L_KOR;
		Assert.True(this.game.Run(() => AssetLoader.IsReadyFor(Mode.Tutorial)));
		Assert.False(this.Popup);
		Assert.Single(Regex.Matches(this.game.log.ToString(), @"Try:\d+ bgm/Missing.ogg"));
		Assert.Equal(21, Regex.Matches(this.game.log.ToString(), @"Try:\d+ Map_2kor_01_01").Count);
	}

	[Fact]
	public void ZoneCheckReportsAManifestFileThatNeverCame()
	{
		CachingManifest.Data never = new CachingManifest.Data();
		never.fileName = "DongResources_09_09.resourceFile";
		// Appends a manifest entry with no matching file, so the zone check after download fails,
		// reports that name and leaves FreeZoneComplete not ready.
		this.game.manifest.m_FreeZoneComplete = new List<CachingManifest.Data>(this.game.manifest.m_FreeZoneComplete) { never }.ToArray();
		this.game.Start();
		Assert.True(this.game.Run(() => this.Popup));
		Assert.Contains("Streaming failed: zone didn't complete download correctly DongResources_09_09.resourceFile", this.game.Screen);
		Assert.False(AssetLoader.IsReadyFor(Mode.FreeZoneComplete));
	}

	[Fact]
	public void KoreanStreamsTheLocalizedTwinsAndTheFontInsteadOfTheEnglishFiles()
	{
		localized.local = localized.LANGUAGE.L_KOR;
		AssetLoader.ms_LoadPayzone = true;
		this.game.Start();
		Assert.True(this.game.Run(() => AssetLoader.IsReadyFor(Mode.PaidZoneComplete)));
		// In Korean the twin files and the Korean font must be loaded, and their English
		// counterparts must never be requested.
		foreach (string file in new[] { "Font_kor.resourceFile", "Map_2kor_01_01.unity3d", "DongResources_2kor_11_01.resourceFile", "Map_2kor_11_01.unity3d" })
		{
			Assert.NotNull(AssetLoader.m_LoadWWWClasses[file]);
		}
		foreach (string file in new[] { "Map_01_01.unity3d", "DongResources_11_01.resourceFile", "Map_11_01.unity3d" })
		{
			Assert.False(AssetLoader.m_LoadWWWClasses.Contains(file));
		}
		Assert.Equal(97, AssetLoader.m_LoadWWWClasses.Count);
	}

	[Fact]
	public void CacheKeepsOneVersionOfAFileAndNeverAFailedDownload()
	{
		// Pumps frames until the cached request finishes and returns its bundle, which is null
		// when the download failed.
		Func<int, AssetBundle> fetch = version =>
		{
			WWWCached www = new WWWCached("Cached.resourceFile", version);
			this.game.Run(() => www.isDone);
			return www.assetBundle;
		};
		this.game.Write("Cached.resourceFile", "UnityRaw\nfirst");
		Assert.True(fetch(1).Contains("first"));
		this.game.Write("Cached.resourceFile", "UnityRaw\nsecond");
		// Version 1 is served from the cache despite the new file, while version 2 fetches afresh.
		// Asking for version 1 afterwards downloads again, which shows that only one version of
		// the file is kept.
		Assert.True(fetch(1).Contains("first"));
		Assert.True(fetch(2).Contains("second"));
		this.game.Write("Cached.resourceFile", "UnityRaw\nthird");
		Assert.True(fetch(1).Contains("third"));
		File.Delete(Path.Combine(this.game.content, "Cached.resourceFile"));
		// The failed version 3 is not cached, so the next version 3 request downloads "fourth".
		Assert.Null(fetch(3));
		this.game.Write("Cached.resourceFile", "UnityRaw\nfourth");
		Assert.True(fetch(3).Contains("fourth"));
	}

	[Fact]
	public void BaseUrlStandaloneGoesWithoutAWebPlayerReadsAssetInfoAndAnEmptyOneFallsBackToDataPath()
	{
		this.game.Start();
		// On the default platform the base URL is set at once and is empty.
		Assert.True(AssetLoader.HasBaseUrl);
		Assert.Equal("", AssetLoader.BaseUrl);
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		foreach (string answer in new[] { "http://localhost/unity/", "" })
		{
			// Resetting hasBaseUrl_ makes each pass run the lookup again. A non-empty assetInfo
			// answer is used as given, and an empty one falls back to dataPath plus "/".
			Game.SetPrivate("hasBaseUrl_", false);
			this.game.Write("assetInfo.php", answer);
			this.game.loader.StartCoroutine(AssetLoader.DoBaseUrlLookup());
			Assert.True(this.game.Run(() => AssetLoader.HasBaseUrl));
			Assert.Equal(answer == "" ? Application.dataPath + "/" : answer, AssetLoader.BaseUrl);
		}
	}

	[Fact]
	public void BaseUrlLookupWaitsForARetryThatTakesLongerThanItsPause()
	{
		// Binding port 0 and stopping at once yields a free local port for the HTTP server.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// The server answers the first request with status 500 and the second after one second.
		// The lookup must retry and then wait out the slow reply.
		Task.Run(() =>
		{
			HttpListenerResponse failed = server.GetContext().Response;
			failed.StatusCode = 500;
			failed.Close();
			HttpListenerResponse slow = server.GetContext().Response;
			Thread.Sleep(1000);
			slow.Close(Encoding.UTF8.GetBytes(this.game.content + "/"), false);
		});
		Application.platform = RuntimePlatform.WindowsWebPlayer;
		// dataPath points at the local server, where the lookup's requests land in this test.
		Application.dataPath = url;
		this.game.Start();
		Assert.True(this.game.Run(() => AssetLoader.HasBaseUrl));
		Assert.Equal(this.game.content + "/", AssetLoader.BaseUrl);
		server.Stop();
	}

	[Fact]
	public void ProgressCountsTheLoadedFilesOfEachGroupAndStep()
	{
		this.game.Start(false);
		// Four CharacterCreation files give 0.5, so that group holds eight. Five loaded files then
		// give 5/9 for Preload (8 + 1 files), 5/20 for Tutorial, 5/84 for Future and 5/100 for
		// Past.
		CachingManifest.Data[] cc = this.game.manifest.m_CharacterCreation;
		for (int i = 0; i < 4; i++)
		{
			this.game.Load(cc[i].fileName);
		}
		this.game.Load("CharacterSelection.resourceFile");
		Assert.Equal(0.5f, AssetLoader.GetProgressFor(Mode.CharacterCreation));
		Assert.Equal(1f, AssetLoader.GetProgressFor(Mode.CharacterSelection));
		Assert.Equal(0f, AssetLoader.GetProgressFor(Mode.Tutorial));
		Assert.Equal(5f / 9, AssetLoader.GetProgress(AssetLoader.eStep.Preload));
		Assert.Equal(5f / 20, AssetLoader.GetProgress(AssetLoader.eStep.Tutorial));
		Assert.Equal(5f / 84, AssetLoader.GetProgress(AssetLoader.eStep.Future));
		Assert.Equal(5f / 100, AssetLoader.GetProgress(AssetLoader.eStep.Past));
		Assert.True(AssetLoader.IsWWWLoaded(cc[0].fileName));
		Assert.False(AssetLoader.IsWWWLoaded(cc[4].fileName));
		// A group's completed flag forces its progress to 1 and makes it ready, even though not
		// all of its files are loaded.
		AssetLoader.m_CurrentStreamCompleted[(int)Mode.CharacterCreation] = true;
		Assert.Equal(1f, AssetLoader.GetProgressFor(Mode.CharacterCreation));
		Assert.True(AssetLoader.IsReadyFor(Mode.CharacterCreation));
		Assert.False(AssetLoader.IsReadyFor(Mode.Tutorial));
		// In the editor, every group reports full progress and readiness.
		Application.isEditor = true;
		Assert.Equal(1f, AssetLoader.GetProgressFor(Mode.Tutorial));
		Assert.Equal(1f, AssetLoader.GetProgress(AssetLoader.eStep.Past));
		Assert.True(AssetLoader.IsReadyFor(Mode.Tutorial));
	}

	[Fact]
	public void ManifestGivesVersionsAndZonesOfDongs()
	{
		CachingManifest m = this.game.manifest;
		// An unlisted file's version is 0. Tutorial membership holds for 2,1 but not for 3,1 or
		// 1,3.
		Assert.Equal(3, m.GetVersion("CharacterCreation.resourceFile"));
		Assert.Equal(1, m.GetVersion("Map_04_04.unity3d"));
		Assert.Equal(0, m.GetVersion("Missing.resourceFile"));
		Assert.True(m.HasDongInZoneType(2, 1, ZoneType.TutorialZone));
		Assert.True(m.HasDongInZoneType(15, 12, ZoneType.FreeZone));
		Assert.True(m.HasDongInZoneType(4, 4, ZoneType.PaidZone));
		Assert.False(m.HasDongInZoneType(4, 4, ZoneType.FreeZone));
		Assert.False(m.HasDongInZoneType(3, 1, ZoneType.TutorialZone) || m.HasDongInZoneType(1, 3, ZoneType.TutorialZone));
		Assert.False(m.IsPaidZone(7, 7) || m.IsFreeZone(7, 7) || m.IsTutorialZone(7, 7));
	}

	[Fact]
	public void MusicIsDownloadedFromTheFullUrl()
	{
		this.game.Write("bgm/Lobby.ogg", "OggS music");
		// Given only the bare name, the call fetches the file that was written under bgm/.
		WWW www = AssetLoader.DownloadMusicWWW("Lobby.ogg");
		Assert.True(this.game.Run(() => www.isDone));
		Assert.Equal("OggS music", www.data);
	}
}
