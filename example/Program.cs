using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// The start: Coverflow in the scene of Scene.cs, on the data folder example/Assets, with the Inspector's
/// fields from name=value arguments. It reads commands on standard input, one a line, and after the start
/// and each command prints what the carousel shows.
/// </summary>
public static class Program {
	public static void Main(string[] args) {
		Scene scene = new Scene(Path.Combine(Folder(), "Assets"), args);
		Console.WriteLine(scene.Status());
		string line;
		while ((line = Console.ReadLine()) != null) {
			try {
				if (!scene.Command(line)) {
					Console.WriteLine("commands: next N, prev N, drag X1 X2, tap X Y, unlock ID [effect], lock ID, clear, show, hide");
					continue;
				}
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException) {
				Console.WriteLine(e.Message);
			}
			Console.WriteLine(scene.Status());
		}
	}

	private static string Folder([CallerFilePath] string file = "") {
		return Path.GetDirectoryName(file);
	}
}
