/*
 * Drives the loading screen, the tip picker and the image preloader through the Game harness, then
 * checks the strings and textures recorded in GUI.drawn. Tips are checked against the English and
 * Korean tip files, which are read once from Resources under the test output directory. Each test
 * gets a fresh Game, and Dispose tears it down.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenTests : IDisposable
{
	Game game = new Game();

	static string[] tips = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "GameTips.txt"));

	static string[] koreanTips = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "GameTips_kor.txt"));

	public void Dispose()
	{
		this.game.Dispose();
	}

	[Fact]
	public void LoadingScreenIsFullUntilThePlayersDongIsReadyThenTheMiniBar()
	{
		// Both flags are set before Start so the screen draws the gameframe textures. The first
		// three draws are expected to be the back texture, the frame and the string "[509]", and
		// the fourth draw a tip line.
		AssetLoader.bSetLocalState = true;
		AssetLoader.bLoadingFromGameframe = true;
		this.game.Start();
		this.game.loader.LoadTexture = new Texture2D { name = "gameframe" };
		this.game.loader.BackTexture = new Texture2D { name = "back" };
		this.game.Run(() => GUI.drawn.Contains("DOWNLOADING Background Music - Lobby"));
		Assert.Equal(new[] { "back", "gameframe", "[509]" }, GUI.drawn.GetRange(0, 3));
		Assert.Contains(GUI.drawn[3], ScreenTests.tips);
		Assert.Contains("LOADING CHARACTER CREATION ASSETS", GUI.drawn);
		// Run returns whether its condition came true. Once the player's dong is ready, one more
		// frame swaps to the mini bar, whose third draw is the future-zone percentage.
		Assert.True(this.game.Run(() => DongLoader.IsReadyForPlay()));
		this.game.Run(() => false, 1);
		Assert.Matches(@"^LOADING FUTURE ZONE (ASSETS|AREA) \d+%$", GUI.drawn[2]);
	}

	[Fact]
	public void TipsShowOnceTheLanguageIsSetAndInKoreanOnceTheFontIsLoaded()
	{
		this.game.Start();
		// With no language chosen, the tip slot (drawn[1]) stays empty. After Korean is set it
		// stays empty for one more frame and fills only once the font has loaded.
		this.game.Run(() => false, 2);
		Assert.Equal("", GUI.drawn[1]);
		localized.local = localized.LANGUAGE.L_KOR;
		AssetLoader.bSetLocalState = true;
		this.game.Run(() => false, 1);
		Assert.Equal("", GUI.drawn[1]);
		Assert.True(this.game.Run(() => GUI.drawn[1] != ""));
		Assert.True(localized.bIsFontLoad);
		Assert.Contains(GUI.drawn[1], ScreenTests.koreanTips);
	}

	[Fact]
	public void ATipIsALineOfTheLocalesFileNeverTheEmptyLineAfterTheLast()
	{
		CnGuiLoadingScreenTips picker = (CnGuiLoadingScreenTips)new GameObject("Tips").AddComponent(typeof(CnGuiLoadingScreenTips));
		// ReadAllLines gives no empty entry for a file's final newline, so any empty pick would
		// fail Contains. Forty draws give that case many chances to show.
		for (int i = 0; i < 40; i++)
		{
			Assert.Contains(picker.RandomPickTips(), ScreenTests.tips);
		}
		localized.local = localized.LANGUAGE.L_KOR;
		Assert.Contains(picker.RandomPickTips(), ScreenTests.koreanTips);
	}

	// a blank PNG's signature and header: what a texture's size is read from
	void Png(string file, int width, int height)
	{
		// Width and height each fill only the last byte of their four-byte field, so sizes above
		// 255 are cut to the low byte.
		byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, (byte)width, 0, 0, 0, (byte)height };
		File.WriteAllBytes(Path.Combine(this.game.content, file), png);
	}

	[Fact]
	public void SponsorAndLevelImagesComeFromTheirLists()
	{
		// The sponsor list has one name followed by blank lines. The level list mixes a bare name
		// with a full path under content, and the images keep list order, giving widths 64 then
		// 32.
		this.game.Write("sponsor.php", "sponsor.png\n\n");
		this.game.Write("images.php", "level1.png\n" + this.game.content + "/level2.png\n");
		this.Png("sponsor.png", 30, 10);
		this.Png("level1.png", 64, 48);
		this.Png("level2.png", 32, 24);
		new GameObject("Preloader").AddComponent(typeof(AssetPreloader));
		Assert.True(this.game.Run(() => AssetPreloader.levelImage != null));
		Assert.Equal(new[] { 30, 10 }, new[] { AssetPreloader.sponsorImage.width, AssetPreloader.sponsorImage.height });
		Assert.Equal(new[] { 64, 32 }, new[] { AssetPreloader.levelImage[0].width, AssetPreloader.levelImage[1].width });
		Assert.True(AssetPreloader.hasSponsorImage && AssetPreloader.hasLevelImages);
	}

	[Fact]
	public void AFailedListLeavesNoSponsorImage()
	{
		// No list files are written, so the lookups fail. The test still waits for levelImageList
		// and then finds no sponsor image.
		new GameObject("Preloader").AddComponent(typeof(AssetPreloader));
		Assert.True(this.game.Run(() => AssetPreloader.levelImageList != null));
		Assert.False(AssetPreloader.hasSponsorImage);
		Assert.Null(AssetPreloader.sponsorImage);
	}
}
