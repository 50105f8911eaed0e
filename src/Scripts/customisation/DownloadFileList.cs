/*
 * Download is a coroutine. started turns true at once, and success turns true only once the list
 * and every listed file arrive without error, each file fetched after the one before it. The first
 * error logs a warning and ends the run with success false, but ToTextureArray still gets the
 * files fetched so far.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Downloads a list of files, one URL a line, then each file of the list.
public class DownloadFileList : MonoBehaviour
{
	public bool started;

	public bool success;

	private List<WWW> files = new List<WWW>();

	public IEnumerator Download(string url)
	{
		this.started = true;
		WWW list = new WWW(url);
		yield return list;
		if (list.error != null)
		{
			Logger.LogWarning("Could not download the list " + url + ": " + list.error);
			yield break;
		}
		foreach (string line in list.data.Split('\n'))
		{
			// Trimming lets lines ending in CRLF work, and blank lines, such as the one after a
			// final newline, are skipped.
			if (line.Trim().Length == 0)
			{
				continue;
			}
			WWW file = new WWW(line.Trim());
			yield return file;
			if (file.error != null)
			{
				Logger.LogWarning("Could not download " + line.Trim() + ": " + file.error);
				yield break;
			}
			this.files.Add(file);
		}
		this.success = true;
	}

	public Texture2D[] ToTextureArray()
	{
		Texture2D[] textures = new Texture2D[this.files.Count];
		for (int i = 0; i < this.files.Count; i++)
		{
			textures[i] = this.files[i].texture;
		}
		return textures;
	}
}
