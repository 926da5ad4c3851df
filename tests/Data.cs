using UnityEngine;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

// The scene and the engine's stand-in are shared by all tests, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A temporary data folder whose image list holds count images img_00.png.., sized in turn 512x512,
/// 512x256 and 256x512, with the same images zipped into covers.bundle.
/// </summary>
public class Data : IDisposable {
	public static readonly int[,] sizes = { { 512, 512 }, { 512, 256 }, { 256, 512 } };
	public string path = Directory.CreateTempSubdirectory("coverflow").FullName;

	public Data(int count) {
		Directory.CreateDirectory(path + "/Resources");
		StringBuilder xml = new StringBuilder("<images>");
		for (int i = 0; i < count; i++) {
			xml.Append("<img width=\"" + sizes[i % 3, 0] + "\" height=\"" + sizes[i % 3, 1] + "\">img_" + i.ToString("00") + ".png</img>");
			File.WriteAllBytes(path + "/Resources/img_" + i.ToString("00") + ".png", new byte[] { 137, 80, 78, 71 });
		}
		File.WriteAllText(path + "/Resources/coverflow_images_info.xml", xml + "</images>");
		ZipFile.CreateFromDirectory(path + "/Resources", path + "/covers.bundle");
	}

	public Scene Start(params string[] args) {
		return new Scene(path, Array.ConvertAll(args, arg => arg.Replace("{data}", path)));
	}

	public void Dispose() {
		Directory.Delete(path, true);
	}

	/// <summary>A carousel of count images at rest on current: items current-3..current+3, the centre
	/// marked, the locked ones under the overlay and dimmed, each at its own size and fully shown.</summary>
	public static void AssertRest(Scene scene, int count, int current, int progress = 0, params int[] locked) {
		StringBuilder expected = new StringBuilder("item " + current + " of " + count + ", progress " + progress + ":");
		for (int i = Math.Max(0, current - 3); i <= Math.Min(count - 1, current + 3); i++) {
			string text = "img_" + i.ToString("00") + (Array.IndexOf(locked, i) >= 0 ? "+lock+dim" : "");
			expected.Append(i == current ? " [" + text + "]" : " " + text);
		}
		Assert.Equal(expected.ToString(), scene.Status());
		foreach (Transform slot in scene.Shown()) {
			int item = int.Parse(slot.renderer.material.mainTexture.name.Substring(4));
			Assert.Equal(0.32f * sizes[item % 3, 0] / 512, slot.localScale.x, 4);
			Assert.Equal(0.32f * sizes[item % 3, 1] / 512, slot.localScale.z, 4);
			Assert.True(slot.renderer.material.GetFloat("_Transparent") >= 1, "item " + item + " is faded");
		}
	}

	/// <summary>What the action writes to standard output and standard error.</summary>
	public static string Capture(Action action) {
		TextWriter out_before = Console.Out;
		TextWriter error_before = Console.Error;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		Console.SetError(writer);
		try {
			action();
		} finally {
			Console.SetOut(out_before);
			Console.SetError(error_before);
		}
		return writer.ToString();
	}
}
