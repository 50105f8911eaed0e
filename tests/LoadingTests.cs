/*
 * Tests how AssetLoader finds and loads assets by path once their bundles are in memory, and how
 * ResourceLocator maps a path to its bundle. Each test gets a fresh Game and starts the loading
 * object without the base URL lookup. It then loads nine content files straight into the loaded
 * bundles, so no load waits on streaming; Font_kor and the other manifest files stay unloaded.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LoadingTests : IDisposable
{
	/// <summary>
	/// The field initializer runs before the constructor body, so every static is reset before
	/// Start builds the loading object.
	/// </summary>
	Game game = new Game();

	public LoadingTests()
	{
		this.game.Start(false);
		// Texture/BlobShadow lives in CharTexture, Avatar in CharacterCreation and Rock in
		// DongResources_11_01, as Game.assets maps them.
		foreach (string file in new[] { "CharacterCreation", "LobbyMusic", "PastMusic", "CharTexture", "NpcTexture", "FutureNano", "Freearea_shared", "World_shared_part3", "DongResources_11_01" })
		{
			this.game.Load(file + ".resourceFile");
		}
	}

	public void Dispose()
	{
		this.game.Dispose();
	}

	static string Locate(string path)
	{
		string bundle;
		string asset;
		// Only the bundle name matters to these tests; the asset name is dropped.
		ResourceLocator.LocateWWWResource(path, out bundle, out asset);
		return bundle;
	}

	[Fact]
	public void LoadsAnAssetByPathFromItsBundle()
	{
		const string path = "Texture/BlobShadow";
		Assert.Equal(path, AssetLoader.Load(path, typeof(Texture)).name);
		Assert.Equal(path, AssetLoader.RequestImmediateLoad(path, typeof(Texture)).name);
		Assert.Equal(path, AssetLoader.LoadIfAvailable(path, typeof(Texture)).name);
		Assert.Equal(path, AssetLoader.RequestPreload(path, typeof(Texture)).asset.name);
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		AssetLoader.RequestLoad(path, typeof(Texture), holder);
		// RequestLoad is expected to fill the holder on a later frame, within five.
		this.game.Run(() => holder.result != null, 5);
		Assert.IsType<Texture>(holder.result);
	}

	[Fact]
	public void LoadGivesNullForAMissingObjectABundleNotLoadedOrANullPathAndThrowsWhenNotPlaying()
	{
		// Each of these cases is expected to give null rather than throw.
		Assert.Null(AssetLoader.Load("Texture/Missing", typeof(Texture)));
		Assert.Null(AssetLoader.RequestImmediateLoad("Texture/Missing", typeof(Texture)));
		Assert.Null(AssetLoader.Load("Icons/Nano", typeof(Texture)));
		Assert.Null(AssetLoader.RequestImmediateLoad("Icons/Nano", typeof(Texture)));
		Assert.Null(AssetLoader.Load("Texture/null", typeof(Texture)));
		Assert.Null(AssetLoader.LoadIfAvailable("Unknown/Thing", typeof(Texture)));
		AssetLoader.ResultHolder holder = new AssetLoader.ResultHolder();
		AssetLoader.RequestLoad("Icons/Nano", typeof(Texture), holder);
		// Two frames give RequestLoad time to answer; the holder is expected to stay null.
		this.game.Run(() => false, 2);
		Assert.Null(holder.result);
		// With isPlaying false, each of the three loading calls is expected to throw rather than
		// give null.
		Application.isPlaying = false;
		Assert.Throws<Exception>(() => AssetLoader.Load("Texture/BlobShadow", typeof(Texture)));
		Assert.Throws<Exception>(() => AssetLoader.RequestImmediateLoad("Texture/BlobShadow", typeof(Texture)));
		Assert.Throws<Exception>(() => AssetLoader.RequestLoad("Texture/BlobShadow", typeof(Texture), holder));
	}

	[Fact]
	public void TheEditorLoadsFromTheProjectFoldersInOrder()
	{
		Application.isEditor = true;
		Application.dataPath = Path.Combine(this.game.content, "Assets");
		// The folders in the order the editor is expected to search them; "" is Assets itself.
		// Each copy of the file holds its own folder name as its text.
		string[] folders = { "cnGUISkin/", "_ExternalAssets/", "_BuildProducts/", "_BuildProducts/Player/", "" };
		foreach (string folder in folders)
		{
			this.game.Write("Assets/" + folder + "TutorialAssets/Door.txt", folder);
		}
		// Each pass expects the first remaining folder to win, then deletes that copy so the next
		// folder is found. For example, the first pass reads "cnGUISkin/", and the last reads ""
		// from Assets itself.
		foreach (string folder in folders)
		{
			Assert.Equal(folder, ((TextAsset)AssetLoader.Load("TutorialAssets/Door.txt", typeof(TextAsset))).text);
			Assert.Equal(folder, ((TextAsset)AssetLoader.LoadIfAvailable("TutorialAssets/Door.txt", typeof(TextAsset))).text);
			File.Delete(Path.Combine(this.game.content, "Assets/" + folder + "TutorialAssets/Door.txt"));
		}
		Assert.Null(AssetLoader.Load("TutorialAssets/Door.txt", typeof(TextAsset)));
		this.game.Write("Assets/Tree.txt", "");
		// A file directly under Assets, with no folder in its path, is expected not to be found.
		Assert.Null(AssetLoader.Load("Tree.txt", typeof(TextAsset)));
		this.game.Write("Assets/_ExternalAssets/Source.txt", "source");
		// LoadSourceAsset is expected to give null while playing and to read _ExternalAssets once
		// isPlaying is false.
		Assert.Null(AssetLoader.LoadSourceAsset("Source.txt", typeof(TextAsset)));
		Application.isPlaying = false;
		Assert.Equal("source", ((TextAsset)AssetLoader.LoadSourceAsset("Source.txt", typeof(TextAsset))).text);
	}

	[Fact]
	public void LocatesTheBundleOfEachKindOfPath()
	{
		Assert.Equal("PastMusic.resourceFile", LoadingTests.Locate("bgm/Past"));
		// An unknown bgm path is expected to map to invalid.resourceFile, not to null.
		Assert.Equal("invalid.resourceFile", LoadingTests.Locate("bgm/Missing"));
		Assert.Equal("FUSound.resourceFile", LoadingTests.Locate("FU Sound/Computress"));
		// In English the font path is expected to map to an empty bundle name.
		Assert.Equal("", LoadingTests.Locate("CharacterCreationAssets/Font/Gulim"));
		Assert.Equal("CharacterCreation.resourceFile", LoadingTests.Locate("CharacterCreationAssets/Prefabs/Hat"));
		Assert.Equal("CharacterCreation.resourceFile", LoadingTests.Locate("Avatar"));
		Assert.Equal("Effects.resourceFile", LoadingTests.Locate("Prefabs/Particle/EffectScripts/Fire"));
		Assert.Equal("CharacterSelection.resourceFile", LoadingTests.Locate("TutorialAssets/Shaders/Toon"));
		Assert.Equal("Tutorial.resourceFile", LoadingTests.Locate("TutorialAssets/Door"));
		Assert.Equal("CharTexture.resourceFile", LoadingTests.Locate("Texture/BlobShadow"));
		Assert.Equal("NpcTexture.resourceFile", LoadingTests.Locate("Texture/Npc"));
		Assert.Equal("FutureNano.resourceFile", LoadingTests.Locate("Buttercup"));
		Assert.Equal("Nano.resourceFile", LoadingTests.Locate("Nano/Blossom"));
		Assert.Equal("Icons.resourceFile", LoadingTests.Locate("Help/Arrow"));
		Assert.Equal("TableData.resourceFile", LoadingTests.Locate("worldname"));
		Assert.Equal("Freearea_shared.resourceFile", LoadingTests.Locate("Tree"));
		Assert.Equal("World_shared_part3.resourceFile", LoadingTests.Locate("Lamp"));
		// Before a position is set, Rock is expected to map to invalid.resourceFile.
		Assert.Equal("invalid.resourceFile", LoadingTests.Locate("Rock"));
		ResourceLocator.SetPosition(new Vector3(12.5f * DongLoader.GridSize, 0f, 2.5f * DongLoader.GridSize));
		// Once the position is set to a point the test expects inside dong 11,01, Rock maps to
		// that dong's own DongResources file.
		Assert.Equal("DongResources_11_01.resourceFile", LoadingTests.Locate("Rock"));
		localized.local = localized.LANGUAGE.L_KOR;
		// With Korean selected, the font path is expected to map to the file with
		// localized.attachStr's "_kor" suffix.
		Assert.Equal("Font_kor.resourceFile", LoadingTests.Locate("CharacterCreationAssets/Font/Gulim"));
	}
}
