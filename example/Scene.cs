using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;

/// <summary>
/// Does the engine's and the scene's part for Coverflow: builds what a Unity scene would hold, sets the
/// Inspector's fields from name=value arguments, runs frames of a fixed length and tells what is shown.
/// </summary>
public class Scene {
	private const float frame_time = 0.02f;
	public Coverflow coverflow;
	public Chooser chooser;
	public ParticleEmitter lock_effect;
	private bool effect_playing = false;
	private int running = 0;

	public Scene(string data_path, params string[] args) {
		Engine.NewScene();
		Application.dataPath = data_path;
		Screen.width = 1700;
		Screen.height = 1000;
		Input.mousePosition = Vector3.zero;
		Input.mouse_button = false;
		GameObject camera = new GameObject("Main Camera");
		GameObject holder = new GameObject("Coverflow");
		coverflow = holder.AddComponent<Coverflow>();
		coverflow.coverflow_camera = camera.AddComponent<Camera>();
		GameObject effect = Child(holder, "lock_effect");
		lock_effect = effect.AddComponent<ParticleEmitter>();
		coverflow.lock_effect = lock_effect;
		coverflow.container = new GameObject("container").transform;
		coverflow.container.parent = holder.transform;
		// The prefab stands outside the scene, as an asset does: inactive, so no ray hits it.
		GameObject prefab = new GameObject("image");
		prefab.active = false;
		prefab.AddComponent<Renderer>().material.SetFloat("_Transparent", 1);
		prefab.AddComponent<BoxCollider>().size = new Vector3(10, 0, 10);
		Child(prefab, "Lock");
		Child(prefab, "CoverflowReflection");
		coverflow.image_prefab = prefab;
		GameObject callback = new GameObject("callback");
		chooser = callback.AddComponent<Chooser>();
		chooser.coverflow = coverflow;
		coverflow.callback_object = callback;
		coverflow.name_calback_func = "OnCoverChosen";
		foreach (string arg in args) {
			string[] pair = arg.Split('=', 2);
			FieldInfo field = typeof(Coverflow).GetField(pair[0]);
			if (field == null || pair.Length < 2) {
				throw new ArgumentException("not an Inspector field=value: " + arg);
			}
			field.SetValue(coverflow, Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
		}
		Settle();
	}

	private static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.AddComponent<Renderer>();
		child.transform.parent = parent.transform;
		return child;
	}

	private void Frame() {
		running = Engine.RunFrame(frame_time);
		if (lock_effect.emit && !effect_playing) {
			Console.WriteLine("lock effect plays");
		}
		effect_playing = lock_effect.emit;
	}

	/// <summary>Runs frames until no coroutine is left (a slide, a load, the lock effect), for 20 seconds at most.</summary>
	private void Settle() {
		Stopwatch watch = Stopwatch.StartNew();
		do {
			Frame();
		} while (running > 0 && watch.Elapsed.TotalSeconds < 20);
	}

	/// <summary>One command of the example: next N, prev N, drag X1 X2, tap X Y, unlock ID [effect],
	/// lock ID, clear, show or hide. False for anything else.</summary>
	public bool Command(string line) {
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (word.Length == 0 ? "" : word[0]) {
			case "next":
				coverflow.StartNextSlide(int.Parse(word[1]));
				break;
			case "prev":
				coverflow.StartPreviewSlide(int.Parse(word[1]));
				break;
			case "drag":
				Drag(Number(word[1]), Number(word[2]));
				break;
			case "tap":
				Press(Number(word[1]), Number(word[2]));
				Release();
				break;
			case "unlock":
				coverflow.UnLock(int.Parse(word[1]), word.Length > 2 && word[2] == "effect");
				break;
			case "lock":
				coverflow.Lock(int.Parse(word[1]));
				break;
			case "clear":
				coverflow.ClearLockInfo();
				break;
			case "show":
				coverflow.Show();
				break;
			case "hide":
				coverflow.Hide();
				break;
			default:
				return false;
		}
		Settle();
		return true;
	}

	private static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	private void Press(float x, float y) {
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouse_button = true;
		Frame();
	}

	private void Release() {
		Input.mouse_button = false;
		Frame();
	}

	/// <summary>Presses halfway up the screen at x1, moves to x2 over 20 frames and lets go.</summary>
	private void Drag(float x1, float x2) {
		Press(x1, Screen.height / 2f);
		for (int i = 1; i <= 20; i++) {
			Input.mousePosition = new Vector3(x1 + (x2 - x1) * i / 20f, Screen.height / 2f, 0);
			Frame();
		}
		Release();
	}

	/// <summary>The slots that are on and not faded out, from left to right.</summary>
	public List<Transform> Shown() {
		List<Transform> shown = new List<Transform>();
		foreach (Transform slot in coverflow.container) {
			if (slot.gameObject.active && slot.renderer.material.GetFloat("_Transparent") > 0) {
				shown.Add(slot);
			}
		}
		shown.Sort((a, b) => a.position.x.CompareTo(b.position.x));
		return shown;
	}

	/// <summary>The current item, the count, the download progress, then the shown slots from left to right
	/// by their texture names: [centre], +lock where the lock overlay is shown, +dim where the slot is dimmed.</summary>
	public string Status() {
		StringBuilder line = new StringBuilder("item " + coverflow.GetCurentValue() + " of " + coverflow.GetCountImages() + ", progress " + coverflow.GetDownLoadProgress() + ":");
		foreach (Transform slot in Shown()) {
			Texture texture = slot.renderer.material.mainTexture;
			string text = (texture == null ? "-" : texture.name) + (slot.Find("Lock").gameObject.active ? "+lock" : "") + (slot.renderer.material.GetFloat("_ColorIntensity") == 0.5f ? "+dim" : "");
			line.Append(Mathf.Abs(slot.position.x) < 0.01f ? " [" + text + "]" : " " + text);
		}
		return line.ToString();
	}
}

/// <summary>The callback object's script: it prints the item it was called for.</summary>
public class Chooser : MonoBehaviour {
	public Coverflow coverflow;
	public List<int> chosen = new List<int>();

	private void OnCoverChosen() {
		chosen.Add(coverflow.GetCurentValue());
		Console.WriteLine("chosen: item " + coverflow.GetCurentValue());
	}
}
