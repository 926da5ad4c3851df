// A stand-in for the Unity engine: the data folder, Resources, PlayerPrefs, WWW and asset bundles.
// Textures are not decoded: a texture is known by its file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public enum RuntimePlatform {
		LinuxPlayer,
		IPhonePlayer,
		Android
	}

	public static class Application {
		/// <summary>The data folder; the host sets it.</summary>
		public static string dataPath;

		public static RuntimePlatform platform {
			get { return RuntimePlatform.LinuxPlayer; }
		}
	}

	public static class Resources {
		/// <summary>The file &lt;data folder&gt;/Resources/&lt;path&gt;.&lt;any extension&gt;, as a TextAsset or a
		/// Texture; null when there is none.</summary>
		public static Object Load(string path, Type type) {
			string file = Path.Combine(Application.dataPath, "Resources", path);
			string folder = Path.GetDirectoryName(file);
			string[] found = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(file) + ".*") : new string[0];
			if (found.Length == 0) {
				return null;
			}
			if (type == typeof(TextAsset)) {
				return new TextAsset { name = Path.GetFileName(file), text = File.ReadAllText(found[0]) };
			}
			return new Texture { name = Path.GetFileName(file) };
		}
	}

	/// <summary>Kept in a file in the data folder, written at each change, so it lasts from one run to the next.</summary>
	public static class PlayerPrefs {
		private static string file;
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> Values() {
			string tmp = Path.Combine(Application.dataPath, "PlayerPrefs.txt");
			if (file != tmp) {
				file = tmp;
				values = new Dictionary<string, int>();
				if (File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						string[] pair = line.Split('=');
						values[pair[0]] = int.Parse(pair[1]);
					}
				}
			}
			return values;
		}

		private static void Save() {
			File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}

		public static bool HasKey(string key) {
			return Values().ContainsKey(key);
		}

		public static int GetInt(string key) {
			int value;
			Values().TryGetValue(key, out value);
			return value;
		}

		public static void SetInt(string key, int value) {
			Values()[key] = value;
			Save();
		}

		public static void DeleteKey(string key) {
			Values().Remove(key);
			Save();
		}
	}

	/// <summary>file:// reads the file at once; http:// downloads it in the background, and a coroutine
	/// that yields it goes on when it is done. A failure is logged and leaves no bytes.</summary>
	public class WWW {
		private static readonly HttpClient http = new HttpClient();
		private string url;
		private Task<byte[]> download;

		public WWW(string url) {
			this.url = url;
			download = Fetch();
		}

		private async Task<byte[]> Fetch() {
			try {
				if (url.StartsWith("file://")) {
					return File.ReadAllBytes(url.Substring("file://".Length));
				}
				return await http.GetByteArrayAsync(url);
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is HttpRequestException) {
				error = e.Message;
				Debug.LogError("WWW " + url + ": " + e.Message);
				return new byte[0];
			}
		}

		/// <summary>null, or why nothing was read.</summary>
		public string error { get; private set; }

		internal bool isDone {
			get { return download.IsCompleted; }
		}

		public float progress {
			get { return isDone ? 1f : 0f; }
		}

		public byte[] bytes {
			get { return download.Result; }
		}

		/// <summary>null when nothing was read.</summary>
		public Texture texture {
			get { return bytes.Length == 0 ? null : new Texture { name = Path.GetFileNameWithoutExtension(url) }; }
		}

		public AssetBundle assetBundle {
			get { return new AssetBundle(bytes); }
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) {
			return new WWW(url);
		}
	}

	/// <summary>Here a zip archive of image files.</summary>
	public class AssetBundle : Object {
		private HashSet<string> names = new HashSet<string>();

		internal AssetBundle(byte[] bytes) {
			using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes))) {
				foreach (ZipArchiveEntry entry in zip.Entries) {
					names.Add(Path.GetFileNameWithoutExtension(entry.FullName));
				}
			}
		}

		/// <summary>The texture whose file name without extension is name; null when there is none.</summary>
		public Object Load(string name, Type type) {
			return names.Contains(name) ? new Texture { name = name } : null;
		}
	}
}
