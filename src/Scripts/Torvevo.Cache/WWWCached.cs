using System.IO;
using UnityEngine;

// A download kept in a local cache by version: the same version is read from the cache,
// another one is downloaded again and replaces what the cache held.
public class WWWCached
{
	public static string cacheFolder = Path.Combine(Path.GetTempPath(), "WWWCached");

	public bool useLowPriorityDecompression;

	private WWW www;

	private string cacheDir;

	private string cacheFile;

	private bool fromCache;

	public WWWCached(string url, int version)
	{
		string fileName = Path.GetFileName(url);
		this.cacheDir = Path.Combine(WWWCached.cacheFolder, fileName);
		this.cacheFile = Path.Combine(this.cacheDir, version.ToString());
		this.fromCache = File.Exists(this.cacheFile);
		this.www = new WWW(this.fromCache ? "file://" + this.cacheFile : url);
	}

	public bool isDone
	{
		get
		{
			if (this.www.isDone && !this.fromCache && this.www.error == null)
			{
				if (Directory.Exists(this.cacheDir))
				{
					Directory.Delete(this.cacheDir, true);
				}
				Directory.CreateDirectory(this.cacheDir);
				File.WriteAllBytes(this.cacheFile, this.www.bytes);
				this.fromCache = true;
			}
			return this.www.isDone;
		}
	}

	// fetching from the server, not reading the cache
	public bool isDownloading
	{
		get { return !this.fromCache && !this.www.isDone; }
	}

	public float progress
	{
		get { return this.www.progress; }
	}

	public AssetBundle assetBundle
	{
		get { return this.www.assetBundle; }
	}

	public string error
	{
		get { return this.www.error; }
	}
}
