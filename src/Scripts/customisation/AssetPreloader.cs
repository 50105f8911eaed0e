/*
 * At startup, a coroutine downloads two image lists in sequence, first the sponsor images and then
 * the level images. Each download goes through a DownloadFileList component added to this object,
 * and the results go into static fields. hasSponsorImage and hasLevelImages are false only when
 * their list has started without success.
 */
using System.Collections;
using UnityEngine;

public class AssetPreloader : MonoBehaviour
{
	public static DownloadFileList sponsorImageList;

	public static DownloadFileList levelImageList;

	public static Texture2D sponsorImage;

	public static Texture2D[] levelImage;

	public static bool hasSponsorImage
	{
		get
		{
			return !AssetPreloader.sponsorImageList.started || AssetPreloader.sponsorImageList.success;
		}
	}

	public static bool hasLevelImages
	{
		get
		{
			return !AssetPreloader.levelImageList.started || AssetPreloader.levelImageList.success;
		}
	}

	private void Awake()
	{
	}

	private IEnumerator Start()
	{
		string url = string.Empty;
		// Standalone Windows and macOS players use a relative address; every other platform uses a
		// full one.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			url = "sponsor.php";
		}
		else
		{
			url = "http://content.example/unity/unstable/sponsor.php";
		}
		AssetPreloader.sponsorImageList = (base.gameObject.AddComponent("DownloadFileList") as DownloadFileList);
		Logger.Log("Starting download of sponsor images");
		// Yielding on the nested coroutine waits for the sponsor download to finish before the
		// level download begins.
		yield return base.StartCoroutine(AssetPreloader.sponsorImageList.Download(url));
		if (AssetPreloader.sponsorImageList != null && AssetPreloader.sponsorImageList.success)
		{
			Logger.Log("Assigning sponsor image - in start");
			Texture2D[] texture = AssetPreloader.sponsorImageList.ToTextureArray();
			// Only the first texture of the sponsor list is kept.
			AssetPreloader.sponsorImage = texture[0];
		}
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			url = "images.php";
		}
		else
		{
			url = "http://content.example/unity/unstable/images.php";
		}
		AssetPreloader.levelImageList = (base.gameObject.AddComponent("DownloadFileList") as DownloadFileList);
		Logger.Log("Starting download of level images");
		yield return base.StartCoroutine(AssetPreloader.levelImageList.Download(url));
		if (AssetPreloader.levelImageList != null && AssetPreloader.levelImageList.success)
		{
			Logger.Log("Assigning level images - in start");
			AssetPreloader.levelImage = AssetPreloader.levelImageList.ToTextureArray();
		}
		yield break;
	}

	private void Update()
	{
	}
}
