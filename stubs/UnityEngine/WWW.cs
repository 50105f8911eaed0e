// Stand-in for the Unity engine's downloads and assets (no registry serves the engine). A relative URL
// resolves against Application.dataPath; file:// URLs and paths read the disk, http:// a server on this
// machine. A stand-in asset bundle is a text file: the line "UnityRaw", then one asset name a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static HttpClient http = new HttpClient();

		private Task<byte[]> task;

		private AssetBundle bundle;

		public WWW(string url)
		{
			if (url.IndexOf("://") < 0 && !Path.IsPathRooted(url))
			{
				url = Application.dataPath.TrimEnd('/') + "/" + url;
			}
			if (url.StartsWith("http://"))
			{
				this.task = WWW.http.GetByteArrayAsync(url);
			}
			else
			{
				string path = url.StartsWith("file://") ? url.Substring(7) : url;
				this.task = Task.Run(() => File.ReadAllBytes(path));
			}
		}

		public bool isDone
		{
			get { return this.task.IsCompleted; }
		}

		public float progress
		{
			get { return this.isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return this.task.IsFaulted ? this.task.Exception.InnerException.Message : null; }
		}

		public byte[] bytes
		{
			get { return this.task.IsCompletedSuccessfully ? this.task.Result : new byte[0]; }
		}

		public string data
		{
			get { return Encoding.UTF8.GetString(this.bytes); }
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (this.bundle == null)
				{
					this.bundle = AssetBundle.Read(this.data);
				}
				return this.bundle;
			}
		}

		// width and height from the PNG header
		public Texture2D texture
		{
			get
			{
				byte[] b = this.bytes;
				Texture2D t = new Texture2D();
				if (b.Length >= 24)
				{
					t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
					t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				}
				return t;
			}
		}
	}

	public class AssetBundle : Object
	{
		private List<string> assets = new List<string>();

		internal static AssetBundle Read(string text)
		{
			string[] lines = text.Split('\n');
			if (lines[0].Trim() != "UnityRaw")
			{
				return null;
			}
			AssetBundle b = new AssetBundle();
			for (int i = 1; i < lines.Length; i++)
			{
				b.assets.Add(lines[i].Trim());
			}
			return b;
		}

		public bool Contains(string name)
		{
			return this.assets.Contains(name);
		}

		public Object Load(string name, Type type)
		{
			return this.Contains(name) ? Object.Placeholder(name, type) : null;
		}

		public AssetBundleRequest LoadAsynchronous(string name, Type type, int priority)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = this.Load(name, type);
			return r;
		}
	}

	public class AssetBundleRequest
	{
		public bool isDone = true;

		public Object asset;
	}

	public static class Resources
	{
		// a text asset from the game's Resources folder, copied beside the program
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0)
			{
				return null;
			}
			TextAsset t = new TextAsset();
			t.name = Path.GetFileName(path);
			t.text = File.ReadAllText(files[0]);
			return t;
		}

		// the asset at a path relative to the project, the folder above Application.dataPath
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string file = Path.Combine(Path.GetDirectoryName(Application.dataPath), assetPath);
			if (!File.Exists(file))
			{
				return null;
			}
			Object o = Object.Placeholder(Path.GetFileNameWithoutExtension(file), type);
			if (o is TextAsset)
			{
				((TextAsset)o).text = File.ReadAllText(file);
			}
			return o;
		}
	}

	public class Texture : Object
	{
		public int width;

		public int height;
	}

	public class Texture2D : Texture
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Shader : Object
	{
		// a named shader: nothing is rendered
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}
}
