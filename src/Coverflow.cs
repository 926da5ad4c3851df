/*
 * Shows a row of images as a cover-flow strip. Names and pixel sizes come from an XML text
 * resource. Textures load from Resources, a URL, a folder under the data path or an asset bundle.
 * Init builds slot objects from a prefab, places them left, centre and right of the centre slot,
 * and fills them once any loading coroutine has cleared loading_images. Each frame,
 * CoverflowUpdate turns drags and clicks into one-slot steps, and the PreviewSlide and NextSlide
 * coroutines do the same over time. Every step rotates the slots array, fades the edge slots and
 * moves curent_value. An optional lock mode keeps each image's unlocked flag in PlayerPrefs, dims
 * locked slots and shows their Lock child.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Init looks up a child named "lock_effect" on this object when locked is on, so that child must
/// exist in lock mode.
/// </summary>
public class Coverflow : MonoBehaviour {
	/// <summary>
	/// Cloned once per slot. The code finds children named "Lock" and "CoverflowReflection" under
	/// each clone, so the prefab needs both.
	/// </summary>
	public GameObject image_prefab;
	public Transform container;
	public Camera coverflow_camera;
	public Shader lock_shader;
	/// <summary>
	/// Switched on by ShowLockEffect for 0.2 seconds when an unlocked item reaches the centre.
	/// </summary>
	public ParticleEmitter lock_effect;
	/// <summary>
	/// Filled by LoadImagesInfo. Its order sets the image index that curent_value, lock_states and,
	/// in load_type 0, textures all use.
	/// </summary>
	private List<ImageInfo> images_info;
	/// <summary>
	/// The record being built while the XML is read. It is added to images_info when the closing
	/// img tag is met.
	/// </summary>
	private ImageInfo tmp_info;
	/// <summary>
	/// Receives SendMessage(name_calback_func) when the centre slot is clicked and its image is not
	/// locked.
	/// </summary>
	public GameObject callback_object;
	public string name_calback_func;
	public Texture lock_texture;
	/// <summary>
	/// Slot objects in screen order from left to right. Slides rotate this array, so an index
	/// always means a screen position, never an image.
	/// </summary>
	private GameObject[] slots;
	/// <summary>
	/// In load_type 0 there is one texture per image, at the image's index. In load_type 1 it is a
	/// ring of slots_count + 2 cells that is reused as the strip moves.
	/// </summary>
	private Object[] textures;
	/// <summary>
	/// Indexed by image. True means unlocked: UnLock sets it true and Lock sets it false, and each
	/// change is saved as 1 or 0 under "lock_state_" plus the index.
	/// </summary>
	private bool[] lock_states;
	/// <summary>
	/// Set by UnLock with an effect requested. It keeps the Lock icon shown until the item reaches
	/// the centre, then the particle effect plays once and the flag is cleared.
	/// </summary>
	private bool[] lock_effect_state;
	/// <summary>
	/// The largest width or height over all images. Slot scale divides by it, so the longest side
	/// of any image maps to 0.32.
	/// </summary>
	private float max_size;
	/// <summary>
	/// Rest position of each slot index. The slides and drags lerp between neighbouring entries.
	/// </summary>
	private Vector3[] slots_positions;
	/// <summary>
	/// Three rotations: left side, centre and right side.
	/// </summary>
	private Quaternion[] slots_rotations;
	private bool now_in_img = false;
	/// <summary>
	/// When true, stepping past either end wraps to the other end and the left slots are filled
	/// from the tail of the list.
	/// </summary>
	private bool image_cycled = false;
	public bool locked = false;
	/// <summary>
	/// Added to the z of every slot position to push the whole row deeper or nearer.
	/// </summary>
	public float z_size = 0;
	/// <summary>
	/// slots_count/2 is the centre index throughout. With 9 there are 4 slots on each side of slot
	/// 4.
	/// </summary>
	public int slots_count = 9;
	/// <summary>
	/// 0 loads every texture at start. 1 loads only a ring of slots_count + 2 textures and refills
	/// cells as the strip moves.
	/// </summary>
	public int load_type = 0;
	/// <summary>
	/// 0 is Resources, 1 is a URL, 2 is a folder under Application.dataPath and 3 is an asset
	/// bundle URL.
	/// </summary>
	public int load_from = 0;
	/// <summary>
	/// Prefix joined directly to each image name, so it must carry its own separators.
	/// </summary>
	public string path = "";
	/// <summary>
	/// Passed to LoadFromCacheOrDownload. It is also compared with the saved "url_content_version"
	/// to decide whether URL images are downloaded again.
	/// </summary>
	public int bundle_version = 0;
	/// <summary>
	/// Drag origin. It is reset after every committed step, so a long drag can step several times.
	/// </summary>
	private Vector2 start_mouse_pos = Vector2.zero;
	/// <summary>
	/// Set in Init to 1 / (Screen.width / 1.7). A drag of Screen.width / 1.7 pixels gives progress
	/// 1: on a 1700 px wide screen that is 1000 px.
	/// </summary>
	private float multiple = 0;
	/// <summary>
	/// Drag progress from 0 upward. It is used as the lerp factor, and one step is committed when
	/// it reaches 1.
	/// </summary>
	private float fix_for_mouse = 0; 
	/// <summary>
	/// True while a PreviewSlide or NextSlide coroutine runs. It blocks drags, new slides and Hide.
	/// </summary>
	private bool now_sliding = false;
	/// <summary>
	/// Set once a drag passes 10 px, so the release that ends it is not also read as a click.
	/// </summary>
	private bool mouse_sliding = false;
	/// <summary>
	/// Index in images_info of the image shown in the centre slot.
	/// </summary>
	private int curent_value = 0;
	/// <summary>
	/// Cleared by Hide and set by Show. CoverflowUpdate ignores the pointer while it is false.
	/// </summary>
	private bool show = true;
	/// <summary>
	/// Set on each frame the pointer is inside the input band and cleared at the end of
	/// CoverflowUpdate. A frame without it runs OnMouseOut.
	/// </summary>
	private bool mouse_over = false;
	/// <summary>
	/// True while an asynchronous loader runs. Init waits on it, and OnMouseOut does nothing while
	/// it is set.
	/// </summary>
	private bool loading_images = false;
	private int percent_download = 0;
	/// <summary>
	/// Cached scale for the Lock icon. It is measured once, on the first call of
	/// ChangeLockImageSize.
	/// </summary>
	private float min = 0;
	/// <summary>
	/// Ring position used by LoadDynamicImage. The loaders set it to (slots_count + 2) / 2, which
	/// is 5 for 9 slots.
	/// </summary>
	private int pointer = 0;
	/// <summary>
	/// Kept after loading so LoadDynamicTexture can pull more textures from the same bundle.
	/// </summary>
	private AssetBundle bundle;
	/// <summary>
	/// One XML img entry: the file name as text, plus width and height attributes in pixels.
	/// </summary>
	public class ImageInfo {
		public string name;
		public int width;
		public int height;
	}
	
	/// <summary>
	/// Falls back to a built-in shader when none is assigned. Init runs as a coroutine so it can
	/// wait for the asynchronous loaders.
	/// </summary>
	private void Start () {
		if (lock_shader == null) {
			lock_shader = Shader.Find("Mobile/Particles/Alpha Blended");
		}
		StartCoroutine(Init());
	}
	
	/// <summary>
	/// Gives the slot's Lock child a uniform size of a quarter of the smaller of its first measured
	/// local x and z scales. The child is detached and then re-parented so the scale is set in
	/// world terms and kept when re-parenting; this keeps the icon from being stretched by the
	/// slot's uneven x/z scale.
	/// </summary>
	private void ChangeLockImageSize(int _ID) {
		if (min == 0) {
			Transform tmp_trans = slots[_ID].transform.FindChild("Lock");
			if (tmp_trans.localScale.x < tmp_trans.localScale.z) {
				min = tmp_trans.localScale.x;
			} else {
				min = tmp_trans.localScale.z;
			}
			min = min / 4.0f;
		}
		Transform tmp = slots[_ID].transform.FindChild("Lock");
		tmp.parent = null;
		tmp.localScale = new Vector3(min, min, min);
		tmp.parent = slots[_ID].transform;
	}
	
	public IEnumerator Init () {
		LoadImagesInfo();
		// Dynamic loading needs at least slots_count + 2 images to fill its ring, so fewer is
		// reported as an error. Execution still continues.
		if (load_type == 1 && images_info.Count < (slots_count + 2)) {
			Debug.LogError("Error: for using dynamic loading need use textures more than (count slots * 2 + 3). For you situation this is:\n More than " + (slots_count + 2));
		}
		if (load_from == 1 && load_type == 1) {
			Debug.LogWarning("Warning: now not support dynamic loading from url");
		}
		// Resources loads synchronously. The other sources run as coroutines that raise
		// loading_images, so the wait below is needed before textures can be read.
		switch (load_from) {
			case 0: {
				LoadImagesFromResources(path);
				break;
			}
			case 1: {
				StartCoroutine(LoadImagesFromUrl(path));
				break;
			}
			case 2: {
				StartCoroutine(LoadImagesFromDisk(path));
				break;
			}
			case 3: {
				StartCoroutine(LoadImagesFromBundle(path, bundle_version));
				break;
			}
		}
		// Polls once per frame until the running loader clears loading_images.
		if (load_from == 1 || load_from == 2 || load_from == 3) {
			while(loading_images) {
				yield return new WaitForEndOfFrame();
			}
		}
		// If key 0 exists, each saved flag is read, and any missing key is treated as locked and
		// saved as 0. With no key 0, it is a first run: image 0 becomes unlocked and the rest
		// locked, all written to PlayerPrefs.
		if (locked) {
			lock_states = new bool[images_info.Count];
			if (PlayerPrefs.HasKey("lock_state_" + 0)) {
				for (int i = 0; i < lock_states.Length; i++) {
					if (PlayerPrefs.HasKey("lock_state_" + i)) {
						if (PlayerPrefs.GetInt("lock_state_" + i) == 0) {
							lock_states[i] = false;
						} else {
							lock_states[i] = true;
						}
					} else {
						lock_states[i] = false;
						PlayerPrefs.SetInt("lock_state_" + i, 0);
					}
				}
			} else {
				lock_states[0] = true;
				PlayerPrefs.SetInt("lock_state_" + 0, 1);
				for (int i = 1; i < lock_states.Length; i++) {
					lock_states[i] = false;
					PlayerPrefs.SetInt("lock_state_" + i, 0);
				}
			}
			// No unlock effect is pending at start.
			lock_effect_state = new bool[images_info.Count];
			for (int i = 0; i < lock_effect_state.Length; i++) {
				lock_effect_state[i] = false;
			}
		}
		max_size = GetMaxSideSize();
		multiple = 1.0f / ((Screen.width / 1.7f));
		
		// The x of 90 turns the prefab toward the camera. A y of 95 or -95 turns the side covers
		// inward, and 180 faces the centre cover straight on.
		slots_rotations = new Quaternion[3];
		slots_positions = new Vector3[slots_count];
		Quaternion tmp = Quaternion.identity;
		tmp.eulerAngles = new Vector3(90, 95, 0);
		slots_rotations[0] = tmp;
		tmp.eulerAngles = new Vector3(90, 180, 0);
		slots_rotations[1] = tmp;
		tmp.eulerAngles = new Vector3(90, -95, 0);
		slots_rotations[2] = tmp;
		
		// Left slots step outward by 0.2 from x = -2.4 at z 5. The centre sits at x 0, one unit
		// nearer at z 4. Right slots mirror the left. With 9 slots, slot 0 is at x -3.0, slot 3 at
		// -2.4, slot 5 at 2.4 and slot 8 at 3.0.
		for (int i = 0; i < slots_count; i++) {
			if (i < slots_count/2) {
				slots_positions[i] = new Vector3(-2.4f - 0.2f * ((slots_count/2-1) - i), 0, 5.0f + z_size);
			}
			if (i == slots_count/2) {
				slots_positions[i] = new Vector3(0, 0, 4.0f + z_size);
			}
			if (i > slots_count/2) {
				slots_positions[i] = new Vector3(2.4f + 0.2f * (i - (slots_count/2+1)), 0, 5.0f + z_size);
			}
		}
		slots = new GameObject[slots_count];
		// Shader and texture are set on the prefab before the loop below clones it, so each slot
		// starts with them. The lock_effect child gets the same shader and texture.
		if (locked) {
			image_prefab.transform.Find("Lock").renderer.material.shader = lock_shader;
			image_prefab.transform.Find("Lock").renderer.material.mainTexture = lock_texture;
			gameObject.transform.Find("lock_effect").renderer.material.shader = lock_shader;
			gameObject.transform.Find("lock_effect").renderer.material.mainTexture = lock_texture;
		}
		// Each slot takes the rotation of its side and is named "slot_" plus its index; click hit
		// tests compare against these names. Every slot starts hidden.
		for (int i = 0; i < slots_count; i++) {
			if (i < slots_count/2) {
				slots[i] = Instantiate(image_prefab, container.transform.position, slots_rotations[0]) as GameObject;
			}
			if (i == slots_count/2) {
				slots[i] = Instantiate(image_prefab, container.transform.position, slots_rotations[1]) as GameObject;
			}
			if (i > slots_count/2) {
				slots[i] = Instantiate(image_prefab, container.transform.position, slots_rotations[2]) as GameObject;
			}
			slots[i].transform.parent = container;
			slots[i].transform.localPosition = slots_positions[i];
			slots[i].name = "slot_" + i;
			SetSlotVisible(i, false, false);
		}
		// Fills the centre slot and the slots to its right, from curent_value onward, and caps the
		// count at the number of textures. With 9 slots and 20 textures, images 0..4 go to slots
		// 4..8. With 3 textures, only slots 4..6 get images.
		int tmp_count = 0;
		if (textures.Length < (slots_count/2 + 1)) {
			tmp_count = textures.Length;
		} else {
			tmp_count = (slots_count/2 + 1);
		}
		for (int i = 0; i < tmp_count; i++) {
			Texture tmp_tex = (Texture)textures[curent_value + i];
			// Width and height map to x and z relative to max_size. With max_size 512, a 512×256
			// image gets scale (0.32, 1, 0.16).
			slots[i + slots_count/2].transform.localScale = new Vector3(0.32f * images_info[curent_value + i].width / max_size, 1f, 0.32f * images_info[curent_value + i].height / max_size);
			if (locked) {
				ChangeLockImageSize(i + slots_count/2);
			}
			slots[i + slots_count/2].renderer.material.mainTexture = tmp_tex;
			slots[i + slots_count/2].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp_tex;
			// The last pass, i == slots_count/2, lands on the rightmost slot. That slot only gets
			// its texture and stays hidden, so a slide can fade it in. In lock mode the centre
			// slot is always shown without the lock look. lock_states[i] is read with i as the
			// image index, which matches curent_value + i while curent_value is 0.
			if (i != (slots_count/2)) {
				if (locked && i == 0) {
					SetSlotVisible(slots_count/2, true, false);
				} else if (locked && !lock_states[i]) {
					SetSlotVisible(i + slots_count/2, true, locked);
				} else {
					SetSlotVisible(i + slots_count/2, true, false);
				}
			}
		}
		// In cycled mode the left slots show the last images of the list, so the strip already
		// looks wrapped. Both edge slots are then set with _Transparent 0 on the cover and 1 on
		// the reflection.
		if (image_cycled) {
			for (int i = 0; i < slots_count/2; i++) {
				Texture tmp_tex = (Texture)textures[(textures.Length - slots_count/2) + i];
				slots[i].transform.localScale = new Vector3(0.32f * images_info[(textures.Length - slots_count/2) + i].width / max_size, 1f, 0.32f * images_info[(textures.Length - slots_count/2) + i].height / max_size);
				if (locked) {
					ChangeLockImageSize(i);
				}
				slots[i].renderer.material.mainTexture = tmp_tex;
				slots[i].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp_tex;
				SetSlotVisible(i, true, locked);
			}
			SetSlotVisible(slots_count - 1, true, locked);
			slots[0].transform.renderer.material.SetFloat("_Transparent", 0.0f);
			slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);
			slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0.0f);
			slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);
		}
	}

	/// <summary>
	/// Hides the centre Lock icon and emits particles for 0.2 seconds.
	/// </summary>
	private	IEnumerator ShowLockEffect() {
		slots[slots_count/2].transform.Find("Lock").gameObject.active = false;
		lock_effect.emit = true;
		yield return new WaitForSeconds(0.2f);
		lock_effect.emit = false;
	}
	
	private IEnumerator LoadImagesFromUrl (string _url) {
		loading_images = true;
		switch (load_type) {
			case 0: {
				textures = new Object[images_info.Count];
				if (!PlayerPrefs.HasKey("url_content_version") || PlayerPrefs.GetInt("url_content_version") < bundle_version || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
					if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
						// The desktop cache folder is emptied before the new files are written.
						// The version is saved only after every image has been downloaded and written.
						Directory.CreateDirectory(Application.dataPath + "/Cache/");
						string[] tmp = Directory.GetFiles(Application.dataPath + "/Cache/"); 
						foreach (string tmp_file in tmp) {
							File.Delete(tmp_file);
						}
					}
					// Each image gets an equal share of 100: with 4 images each is worth 25.
					float percent = 100.0f / images_info.Count;
					bool downloaded = true;
					for (int i = 0; i < images_info.Count; i++) {
						WWW www = new WWW(_url + images_info[i].name);
						// The percentage is taken before the yield, so it shows where the download
						// stands as the request starts.
						percent_download = (int)(i * percent + (percent * www.progress));
						yield return www;
						Debug.Log("Load data from a " + _url + images_info[i].name);
						textures[i] = www.texture;
						// Any failed request keeps the version from being saved, so the next run
						// downloads everything again.
						if (www.error != null) {
							downloaded = false;
						}
						if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
							// On desktop every downloaded payload is written to the Cache folder
							// under its image name.
							FileStream file = File.Create(Application.dataPath + "/Cache/" + images_info[i].name);
							BinaryWriter writer = new BinaryWriter(file);
							writer.Write(www.bytes);
							file.Close();
						}
					}
					percent_download = 100;
					if (downloaded && Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
						PlayerPrefs.SetInt("url_content_version", bundle_version);
					}
				} else {
					for (int i = 0; i < images_info.Count; i++) {
						WWW www = new WWW("file://" + Application.dataPath + "/Cache/" + images_info[i].name);
						yield return www;
						textures[i] = www.texture;
					}
				}
				break;
			}
			case 1: {
				// Ring of slots_count + 2 cells, filled in image order from index 0.
				textures = new Object[slots_count + 2];
				// end is capped at Count. With 20 images and 9 slots, end is 11, so items 0..10
				// are loaded.
				int end = curent_value + slots_count + 2;
				if (end > images_info.Count) {
					end = images_info.Count;
				}
				for (int i = 0; i < end; i++) {
					WWW www = new WWW(_url + images_info[i].name);
					yield return www;
					textures[i] = www.texture;
				}
				// Points the ring at its middle cell: 5 when slots_count is 9.
				pointer = (slots_count + 2) / 2;
				break;
			}
		}
		loading_images = false;
	}
	
	private IEnumerator LoadImagesFromDisk (string _path) {
		loading_images = true;
		switch (load_type) {
			case 0: {
				textures = new Object[images_info.Count];
				for (int i = 0; i < images_info.Count; i++) {
					WWW www = new WWW("file://" + Application.dataPath + _path + images_info[i].name);
					yield return www;
					textures[i] = www.texture;
				}
				break;
			}
			case 1: {
				textures = new Object[slots_count + 2];
				int end = curent_value + slots_count + 2;
				if (end > images_info.Count) {
					end = images_info.Count;
				}
				for (int i = 0; i < end; i++) {
					WWW www = new WWW("file://" + Application.dataPath + _path + images_info[i].name);
					yield return www;
					textures[i] = www.texture;
				}
				pointer = (slots_count + 2) / 2;
				break;
			}
		}
		loading_images = false;
	}
	
	private IEnumerator LoadImagesFromBundle (string _url, int _bundle_version) {
		loading_images = true;
		// The same URL and version return the cached bundle instead of a new download.
		WWW www = WWW.LoadFromCacheOrDownload(_url, _bundle_version);
		yield return www;
		bundle = www.assetBundle;
		switch (load_type) {
			case 0: {
				textures = new Object[images_info.Count];
				for (int i = 0; i < images_info.Count; i++) {
					// The part before the first '.' is the asset name: "a.b.png" becomes "a".
					string[] tmp = images_info[i].name.Split("."[0]);
					textures[i] = bundle.Load(tmp[0], typeof(Texture));
				}
				break;
			}
			case 1: {
				textures = new Object[slots_count + 2];
				int end = curent_value + slots_count + 2;
				if (end > images_info.Count) {
					end = images_info.Count;
				}
				for (int i = 0; i < end; i++) {
					string[] tmp = images_info[i].name.Split("."[0]);
					textures[i] = bundle.Load(tmp[0], typeof(Texture));
				}
				pointer = (slots_count + 2) / 2;
				break;
			}
		}
		loading_images = false;
	}
	
	/// <summary>
	/// Synchronous. Resources.Load takes the path without the extension, so names are cut at their
	/// first '.'.
	/// </summary>
	private void LoadImagesFromResources(string _path) {
		switch (load_type) {
			case 0: {
				textures = new Object[images_info.Count];
				for (int i = 0; i < images_info.Count; i++) {
					string[] tmp = images_info[i].name.Split("."[0]);
					textures[i] = Resources.Load(_path + tmp[0], typeof(Texture));
				}
				break;	
			}
			case 1: {
				textures = new Object[slots_count + 2];
				int end = curent_value + slots_count + 2;
				if (end > images_info.Count) {
					end = images_info.Count;
				}
				for (int i = 0; i < end; i++) {
					string[] tmp = images_info[i].name.Split("."[0]);
					textures[i] = Resources.Load(_path + tmp[0], typeof(Texture));
				}
				pointer = (slots_count + 2) / 2;
				break;
			}
		}
	}
	
	/// <summary>
	/// Refills one ring cell after a dynamic-mode step. Forward (left true) advances pointer and
	/// writes the cell (slots_count + 2) / 2 ahead of it; backward retreats it and writes the cell
	/// the same distance behind. With 9 slots the ring holds 11 cells: pointer 5 becomes 6, and 6 +
	/// 5 = 11 wraps to cell 0. Extensions are removed only for Resources and bundle sources.
	/// </summary>
	private void LoadDynamicImage(bool left) {
		if (load_type == 0) {
			return;
		}
		if (left) {
			if((curent_value + (slots_count + 2) / 2) < images_info.Count) {
				pointer ++;
				int tmp_pointer = pointer + (slots_count + 2) / 2;
				while (tmp_pointer >= (slots_count + 2)) {
					tmp_pointer -= (slots_count + 2);
				} 
				while (tmp_pointer < 0) {
					tmp_pointer += (slots_count + 2);
				}
				string tmp_name = images_info[curent_value + (slots_count + 2) / 2].name;
				if (load_from == 0 || load_from == 3) {
					tmp_name = tmp_name.Split("."[0])[0];
				}
				textures[tmp_pointer] = LoadDynamicTexture(tmp_name);
			}
		} else {
			if((curent_value - (slots_count + 2) / 2) >= 0) {
				pointer --;
				int tmp_pointer = pointer - (slots_count + 2) / 2;
				while (tmp_pointer < 0) {
					tmp_pointer += (slots_count + 2);
				}
				while (tmp_pointer >= (slots_count + 2)) {
					tmp_pointer -= (slots_count + 2);
				}
				string tmp_name = images_info[curent_value - (slots_count + 2) / 2 - 2].name;
				if (load_from == 0 || load_from == 3) {
					tmp_name = tmp_name.Split("."[0])[0];
				}
				textures[tmp_pointer] = LoadDynamicTexture(tmp_name);
			}
		}
	}
	
	/// <summary>
	/// Loads one image of the ring from the source that load_from names.
	/// </summary>
	private Object LoadDynamicTexture(string _name) {
		switch (load_from) {
			case 2: {
				return new WWW("file://" + Application.dataPath + path + _name).texture;
			}
			case 3: {
				return bundle.Load(_name, typeof(Texture));
			}
		}
		return Resources.Load(path + _name, typeof(Texture));
	}
	
	private void LoadImagesInfo() {
		// Expects elements like <img width="512" height="256">a.png</img>. The text becomes the
		// name, and the entry is stored when the closing img tag is read.
		TextAsset asset = Resources.Load("coverflow_images_info", typeof(TextAsset)) as TextAsset;
		images_info = new List<ImageInfo>();
		if (asset != null) {
			XmlTextReader reader = new XmlTextReader(new StringReader(asset.text));
			// A null resolver stops the reader from fetching external resources named in the XML.
			reader.XmlResolver = null;
			while (reader.Read()) {
		        switch (reader.NodeType) {
		            case XmlNodeType.Element:
		                switch (reader.Name) {
		                    case "img" :
								now_in_img = true;
		                        tmp_info = new ImageInfo();
		                        break;
		                    default :
		                        now_in_img = false;
		                        break;
		                }
		                // Attributes are read on every element, so width or height on any element
		                // go into the record most recently begun. int.Parse throws on a
		                // non-integer value.
		                if (reader.HasAttributes) {
							for (int i = 0; i < reader.AttributeCount; i++) {
			                    reader.MoveToAttribute(i);
								if (reader.Name == "width") {
								   	tmp_info.width = int.Parse(reader.Value);
								}
								if (reader.Name == "height") {
								   	tmp_info.height = int.Parse(reader.Value);
								}
							}
		                }
		                break;
		            case XmlNodeType.EndElement :
		                if (reader.Name == "img") {
							images_info.Add(tmp_info);
						}
		                break;
		            // Only the text right after an img start tag is taken as the name. The flag is
		            // cleared afterwards, so later text is ignored.
		            case XmlNodeType.Text :
				        if (now_in_img) {
							tmp_info.name = reader.Value;
						}
		        		now_in_img = false;
		                break;
		        }
		    }
		} else {
			Debug.LogError("Not find file \"coverflow_images_info\" in Resources folder");
		}
	}
	
	/// <summary>
	/// Returns 0 for an empty list. For 512×256 and 300×600 it returns 600.
	/// </summary>
	private float GetMaxSideSize() {
		float tmp = 0;
		for (int i = 0; i < images_info.Count; i++) {
			if (tmp < images_info[i].width) {
				tmp = images_info[i].width;
			}
			if (tmp < images_info[i].height) {
				tmp = images_info[i].height;
			}
		}
		return tmp;
	}
	
	/// <summary>
	/// Locked shows the slot dimmed to intensity 0.5 with every child active, the Lock icon
	/// included, and the reflection _Block set to 1. Unlocked and visible activates every child
	/// except Lock, which keeps its state, and sets _Block to 0. Hidden turns off every child and
	/// sets _Block to 1.
	/// </summary>
	private void SetSlotVisible(int _ID, bool _visible, bool _lock) {
		slots[_ID].active = _visible;
		if (_lock) {
			slots[_ID].renderer.material.SetFloat("_ColorIntensity", 0.5f);			
		} else {
			slots[_ID].transform.Find("CoverflowReflection").gameObject.renderer.material.SetFloat("_Block", 0.0f);
		}
		foreach (Transform child in slots[_ID].transform) {
			if (!_lock && _visible) {
				if (child.gameObject.name != "Lock") {
					child.gameObject.active = _visible;
				}
			} else {
				child.gameObject.active = _visible;
				if (child.gameObject.name == "CoverflowReflection") {
					child.gameObject.renderer.material.SetFloat("_Block", 1.0f);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns with a warning if the image is already unlocked. Otherwise the flag is saved and, if
	/// the image is on screen, its slot is restored to full intensity.
	/// </summary>
	public void UnLock(int _ID, bool _show_effect){
		if (lock_states[_ID]) {
			Debug.LogWarning("Item with this ID is unlocked some time ago");
			return;
		}
		lock_states[_ID] = true;
		PlayerPrefs.SetInt("lock_state_" + _ID, 1);
		// start and end are the image indices on screen, curent_value ± slots_count/2 clipped to
		// the list. The slot is slots_count/2 + _ID - curent_value: with 9 slots, curent_value 10
		// and _ID 12, that is slot 6.
		int start = 0;
		int end = 0;
		if ((curent_value - slots_count/2) < 0) {
			start = 0;
		} else {
			start = curent_value - slots_count/2;
		}
		if ((curent_value + slots_count/2) > images_info.Count - 1) {
			end = images_info.Count - 1;
		} else {
			end = curent_value + slots_count/2;
		}
		if (_ID >= start && _ID <= end) {
			slots[slots_count/2 + _ID - curent_value].renderer.material.SetFloat("_ColorIntensity", 1.0f);
			slots[slots_count/2 + _ID - curent_value].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 0.0f);
		}
		// With the effect, the Lock icon stays until the item reaches the centre and the effect
		// plays. Without it, the icon is hidden now if the slot is visible.
		if (_show_effect) {
			lock_effect_state[_ID] = true;
		} else if (_ID >= start && _ID <= end) {
			slots[slots_count/2 + _ID - curent_value].transform.Find("Lock").gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Mirror of UnLock. It saves 0, dims the on-screen slot, blocks its reflection and shows its
	/// Lock icon.
	/// </summary>
	public void Lock(int _ID) {
		if (!lock_states[_ID]) {
			Debug.LogWarning("Item with this ID is locked some time ago");
			return;
		}
		lock_states[_ID] = false;
		PlayerPrefs.SetInt("lock_state_" + _ID, 0);
		int start = 0;
		int end = 0;
		if ((curent_value - slots_count/2) < 0) {
			start = 0;
		} else {
			start = curent_value - slots_count/2;
		}
		if ((curent_value + slots_count/2) > images_info.Count - 1) {
			end = images_info.Count - 1;
		} else {
			end = curent_value + slots_count/2;
		}
		if (_ID >= start && _ID <= end) {
			slots[slots_count/2 + _ID - curent_value].renderer.material.SetFloat("_ColorIntensity", 0.5f);
			slots[slots_count/2 + _ID - curent_value].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
			slots[slots_count/2 + _ID - curent_value].transform.Find("Lock").gameObject.active = true;
		}
	}
	
	public void ClearLockInfo() {
		// Deletes keys from index 0 upward and stops at the first missing index.
		for (int i = 0; PlayerPrefs.HasKey("lock_state_" + i); i++) {
			PlayerPrefs.DeleteKey("lock_state_" + i);
		}
		// Restores the first-run state: image 0 unlocked and everything else locked, with all
		// pending effects cleared.
		lock_states[0] = true;
		PlayerPrefs.SetInt("lock_state_" + 0, 1);
		for (int i = 1; i < lock_states.Length; i++) {
			lock_states[i] = false;
			PlayerPrefs.SetInt("lock_state_" + i, 0);
		}
		for (int i = 0; i < lock_effect_state.Length; i++) {
			lock_effect_state[i] = false;
		}
		// Dims visible slots from the centre rightward. When curent_value is 0, image 0 is
		// skipped, since it stays unlocked, and the loop starts at the next slot.
		int start = 0;
		int pos = 0;
		if (curent_value != 0) {
			start = curent_value;
			pos = slots_count/2;	
		} else {
			start = curent_value + 1;
			pos = slots_count/2 + 1;
		}
		// Runs while the image index is below curent_value + slots_count/2. With 9 slots and
		// curent_value 5, images 5..8 land on slots 4..7.
		for (; start < images_info.Count && start < (curent_value + slots_count/2); start++) {
			slots[pos].renderer.material.SetFloat("_ColorIntensity", 0.5f);
			slots[pos].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
			slots[pos].transform.Find("Lock").gameObject.active = true;
			pos++;
		}
		// Walks leftward and stops before image 0 and at curent_value - slots_count/2. With
		// curent_value 5 and 9 slots, images 4, 3 and 2 go to slots 3, 2 and 1.
		start = curent_value - 1;
		pos = slots_count/2 - 1;
		for (; start > 0 && start > (curent_value - slots_count/2); start--) {
			slots[pos].renderer.material.SetFloat("_ColorIntensity", 0.5f);
			slots[pos].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
			slots[pos].transform.Find("Lock").gameObject.active = true;
			pos--;
		}
	}
	
	public int GetCurentValue() {
		return curent_value;
	}
	
	public int GetCountImages() {
		return images_info.Count;
	}
	
	/// <summary>
	/// 0..100 during a URL download. It is 100 once the download loop ends.
	/// </summary>
	public int GetDownLoadProgress() {
		return percent_download;
	}
	
	/// <summary>
	/// Reactivates every slot that has a texture. In lock mode it also shows the Lock icon on each
	/// visible image that is locked or still waiting for its unlock effect. Slot i shows image
	/// curent_value - slots_count/2 + i.
	/// </summary>
	public void Show() {
		for (int i = 0; i < slots_count; i++) {
			if (slots[i].renderer.material.mainTexture != null) {
				slots[i].active = true;
				slots[i].transform.FindChild("CoverflowReflection").gameObject.active = true;
			}
			if (locked) {
				if (i < (slots_count/2) && (curent_value - slots_count/2 + i >= 0)) {
					if (!lock_states[curent_value - slots_count/2 + i] || lock_effect_state[curent_value - slots_count/2 + i]) {
						slots[i].transform.FindChild("Lock").gameObject.active = true;
					}
				}
				if (i == slots_count/2 && (!lock_states[curent_value] || lock_effect_state[curent_value])) {
					slots[i].transform.FindChild("Lock").gameObject.active = true;
				}
				if (i > slots_count/2 && curent_value + (i - (slots_count/2)) < images_info.Count) {
					if (!lock_states[curent_value + (i - (slots_count/2))] || lock_effect_state[curent_value + (i - (slots_count/2))]) {
						slots[i].transform.FindChild("Lock").gameObject.active = true;
					}
				}
			}
		}
		show = true;
	}
	
	/// <summary>
	/// Refused while a slide or drag is in progress. Otherwise the pointer is ignored and every
	/// slot is deactivated with its children.
	/// </summary>
	public void Hide() {
		if (!now_sliding && !mouse_sliding) {
			show = false;
		} else {
			return;
		}
		for (int i = 0; i < slots_count; i++) {
			slots[i].SetActiveRecursively(false);
		}
	}
	
	private void Update () {
		CoverflowUpdate();
	}
	
	/// <summary>
	/// Steps toward lower image indices. Without cycling, _count is capped at curent_value: from
	/// image 2 a request of 4 becomes 2, and a result of 0 starts nothing.
	/// </summary>
	public void StartPreviewSlide(int _count) {
		if (now_sliding) {
			return;
		}
		if ((curent_value - _count) < 0 && !image_cycled) {
			_count = curent_value;
		}
		if (_count <= 0 && !image_cycled) {
			return;
		}
		now_sliding = true;
		StartCoroutine(PreviewSlide(_count));
	}
	
	/// <summary>
	/// Each tick adds 2 × deltaTime to slide, so one step lasts about half a second. Slots 0..n-2
	/// lerp one place right. The neighbours of the centre turn between the side and centre
	/// rotations. The second slot from the right fades out as slot 0 fades in.
	/// </summary>
	private IEnumerator PreviewSlide (int _count) {
		int tmp_count = 0;
		float slide = 0;
		while (true) {
			yield return new WaitForSeconds(0.01f);
			slide += 2.0f * Time.deltaTime;
			for (int i = 0; i < (slots_count - 1); i++) {
				slots[i].transform.localPosition = Vector3.Lerp(slots_positions[i], slots_positions[i+1], slide);
				if (i == (slots_count/2)) {
					slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[1], slots_rotations[2], slide);
				}
				if (i == ((slots_count/2) - 1)) {
					slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[0], slots_rotations[1], slide);
				}
			}
			if ((curent_value + (slots_count/2 - 1)) < images_info.Count) {
				slots[slots_count - 2].transform.renderer.material.SetFloat("_Transparent", 1 - slide);
				slots[slots_count - 2].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", slide);	
			}
			// sel is the textures index of the image entering at the left, curent_value -
			// slots_count/2. In load_type 0 a negative index wraps by textures.Length. In
			// load_type 1 it is reduced to the ring: with 11 cells, image 13 maps to cell 2.
			if ((curent_value - slots_count/2) >= 0 || image_cycled || (load_type == 1 && (curent_value - slots_count/2) >= 0)) {
				int sel = curent_value - slots_count/2;
				if (load_type == 0) {
					if (sel < 0) {
						sel += textures.Length;
					}
				} else if (sel >= 0) {
					while (sel >= (slots_count + 2)) {
						sel -= (slots_count + 2);
					}
				} else {
					while (sel < 0) {
						sel += (slots_count + 2);
					}
				}
				// Slot 0 is still fully transparent only on the first tick, so its texture, scale
				// and lock look are set once per step.
				if (slots[0].renderer.material.GetFloat("_Transparent") == 0.0f) {
					Texture tmp = (Texture)textures[sel];
					slots[0].transform.localScale = new Vector3(0.32f * images_info[curent_value - slots_count/2].width / max_size, 1f, 0.32f * images_info[curent_value - slots_count/2].height / max_size);
					if (locked) {
						ChangeLockImageSize(0);
						if((curent_value - slots_count/2) >= 0 && lock_states[curent_value - slots_count/2]) {
							slots[0].renderer.material.SetFloat("_ColorIntensity", 1);
							slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 0.0f);
						}
					}
					slots[0].transform.renderer.material.mainTexture = tmp;
					slots[0].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp;
				}
				slots[0].transform.renderer.material.SetFloat("_Transparent", slide);
				slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1 - slide);
			}
			// When a step completes, the rightmost slot object moves to index 0, reset to
			// transparent and the left rotation, ready to receive the next entering image.
			if (slide >= 1) {
				if (curent_value > 0 || image_cycled || (load_type == 1 && curent_value > 0)) {
					GameObject tmp = slots[slots_count - 1];
					for (int i = (slots_count - 1); i > 0; i--) {
						slots[i] = slots[i - 1];
					}
					slots[0] = tmp;
					slots[0].transform.renderer.material.SetFloat("_Transparent", 0.0f);
					slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);
					slots[0].transform.rotation = slots_rotations[0];
					if (load_type == 1 && curent_value < images_info.Count - (slots_count / 2) && (curent_value - (slots_count + 2) / 2 - 2) >= 0) {
						LoadDynamicImage(false);
					}
					// The recycled slot is dimmed by default. Slot 1's Lock icon is set from the
					// image now at the left edge.
					if (locked) {
						slots[0].renderer.material.SetFloat("_ColorIntensity", 0.5f);
						slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
						if ((curent_value - slots_count/2) >= 0) {
							if (!lock_states[curent_value -slots_count/2] || lock_effect_state[curent_value -slots_count/2]) {
								slots[1].transform.Find("Lock").gameObject.active = true;
							}
							slots[0].transform.Find("Lock").gameObject.active = false;
						} else {
							slots[0].transform.Find("Lock").gameObject.active = false;
						}
						// cur is the image that becomes centre after this step. If it was unlocked
						// with an effect pending and its Lock icon still shows, the effect plays
						// once and the flag is cleared.
						int cur = curent_value - 1;
						if (image_cycled && cur < 0) {
							cur = images_info.Count - 1;
						}
						if (lock_states[cur] && lock_effect_state[cur] && slots[slots_count/2].transform.Find("Lock").gameObject.active) {
							StartCoroutine(ShowLockEffect());
							lock_effect_state[cur] = false;
						}
					}
					// Resetting slide and the drag origin lets the next step start from the new
					// rest layout.
					slide = 0;
					start_mouse_pos = Input.mousePosition;
				}
				if (curent_value > 0) {
					curent_value -= 1;
				} else if (image_cycled) {
					curent_value = images_info.Count - 1;	
				}
				tmp_count += 1;
				if (tmp_count >= _count) {
					break;
				}
			}
		}
		now_sliding = false;
	}
	
	/// <summary>
	/// Steps toward higher image indices. Without cycling, _count is capped at the images left:
	/// with 10 images at index 7, a request of 5 becomes 2.
	/// </summary>
	public void StartNextSlide(int _count) {
		if (now_sliding) {
			return;
		}
		if ((curent_value + _count) > (images_info.Count - 1) && !image_cycled) {
			_count = (images_info.Count - curent_value - 1);
		}
		if (_count > (images_info.Count - 1) && !image_cycled) {
			_count = (images_info.Count - 1);
		}
		if (_count <= 0 && !image_cycled) {
			return;
		}
		now_sliding = true;
		StartCoroutine(NextSlide(_count));
	}
	
	/// <summary>
	/// Mirror of PreviewSlide. Slots 1..n-1 lerp one place left. The rightmost slot, hidden until
	/// now, gets the image at curent_value + slots_count/2 and fades in, while slot 1 fades out.
	/// </summary>
	private IEnumerator NextSlide (int _count) {
		int tmp_count = 0;
		float slide = 0;
		while (true) {
			yield return new WaitForSeconds(0.01f);
			slide += 2.0f * Time.deltaTime;
			for (int i = 1; i < slots_count; i++) {
				slots[i].transform.localPosition = Vector3.Lerp(slots_positions[i], slots_positions[i-1], slide);
				if (i == (slots_count/2)) {
					slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[1], slots_rotations[0], slide);
				}
				if (i == ((slots_count/2) + 1)) {
					slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[2], slots_rotations[1], slide);
				}
			}
			if ((curent_value + slots_count/2) < textures.Length || image_cycled || (load_type == 1 && (curent_value + slots_count/2) < images_info.Count)) {
				int sel = curent_value + slots_count/2;
				if (load_type == 0) {
					if (sel >= textures.Length) {
						sel -= textures.Length;
					}
				} else if (sel < (slots_count + 2)) {
					while (sel < 0) {
						sel += (slots_count + 2);
					}
				} else {
					while (sel >= (slots_count + 2)) {
						sel -= (slots_count + 2);
					}
				}
				// The rightmost slot is made visible on the first tick, with its texture, scale
				// and lock look chosen from lock_states.
				if (!slots[slots_count - 1].active) {
					Texture tmp = (Texture)textures[sel];
					slots[slots_count - 1].transform.localScale = new Vector3(0.32f * images_info[curent_value + slots_count/2].width / max_size, 1f, 0.32f * images_info[curent_value + slots_count/2].height / max_size);
					if (locked) {
						ChangeLockImageSize(slots_count -1);
					}
					slots[slots_count - 1].transform.renderer.material.mainTexture = tmp;
					slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp;
					slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0.0f);
					slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);	
					SetSlotVisible(slots_count - 1, true, locked && !lock_states[curent_value + slots_count/2]);
				}
				if (slots[slots_count - 1].renderer.material.GetFloat("_Transparent") == 0.0f) {
					Texture tmp = (Texture)textures[sel];
					slots[slots_count - 1].transform.localScale = new Vector3(0.32f * images_info[curent_value + slots_count/2].width / max_size, 1f, 0.32f * images_info[curent_value + slots_count/2].height / max_size);
					if (locked) {
						ChangeLockImageSize(slots_count -1);
						if ((curent_value + slots_count/2) >= 0) {
							int cur = curent_value + slots_count/2;
							if (cur > (images_info.Count - 1)) {
								cur -= (images_info.Count - 1);
							}
							if (lock_states[cur]) {
								slots[slots_count - 1].renderer.material.SetFloat("_ColorIntensity", 1);
								slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 0.0f);
							}
						}
					}
					slots[slots_count - 1].transform.renderer.material.mainTexture = tmp;
					slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp;
				}
				slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", slide);
				slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1 - slide);
			}
			if ((curent_value - (slots_count/2 - 1)) >= 0 || image_cycled) {
				slots[1].transform.renderer.material.SetFloat("_Transparent", 1 - slide);
				slots[1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", slide);
			}
			// When a step completes, slot 0 moves to the end of the array, reset to transparent
			// and the right rotation.
			if (slide >= 1) {
				if (curent_value < textures.Length - 1 || image_cycled || (load_type == 1 && curent_value < images_info.Count - 1)) {
					GameObject tmp = slots[0];
					for (int i = 0; i < (slots_count - 1); i++) {
						slots[i] = slots[i + 1];
					}
					slots[slots_count - 1] = tmp;
					slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0.0f);
					slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);
					slots[slots_count - 1].transform.rotation = slots_rotations[2];
					if (load_type == 1 && curent_value > (slots_count /2 + 1) && curent_value < (images_info.Count - 2)) {
						LoadDynamicImage(true);
					}
					// The recycled slot starts dimmed. The slot before it gets the Lock icon and
					// dimming if the image now at the right edge is locked or still waiting for
					// its effect.
					if (locked) {
						slots[slots_count - 1].renderer.material.SetFloat("_ColorIntensity", 0.5f);
						slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
						if ((curent_value + slots_count/2) < images_info.Count) {
							if (!lock_states[curent_value + slots_count/2] || lock_effect_state[curent_value + slots_count/2]) {
								slots[slots_count - 2].transform.Find("Lock").gameObject.active = true;
								slots[slots_count - 2].renderer.material.SetFloat("_ColorIntensity", 0.5f);
								slots[slots_count - 2].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
							}
							slots[slots_count - 1].transform.Find("Lock").gameObject.active = false;
						} else {
							slots[slots_count - 1].transform.Find("Lock").gameObject.active = false;
						}
						int cur = curent_value + 1;
						if (image_cycled && cur >= (images_info.Count - 1)) {
							cur -= (images_info.Count - 1);
						}
						if (lock_states[cur] && lock_effect_state[cur] && slots[slots_count/2].transform.Find("Lock").gameObject.active) {
							StartCoroutine(ShowLockEffect());
							lock_effect_state[cur] = false;
						}
					}
					slide = 0;
					start_mouse_pos = Input.mousePosition;
				}
				if (curent_value < images_info.Count - 1) {
					curent_value += 1;
				} else if (image_cycled) {
					curent_value = curent_value - (images_info.Count - 1);
				}
				tmp_count += 1;
				if (tmp_count >= _count) {
					break;
				}
			}
		}
		now_sliding = false;
	}
	
	/// <summary>
	/// Input is read only while the pointer is inside a band from 0.3 to 0.9 of the screen height:
	/// on a 1000 px high screen, y 300..900. show must be set and no slide may be running.
	/// </summary>
	public void CoverflowUpdate () {
		if (Input.mousePosition.x >= 0 && Input.mousePosition.x <= Screen.width && show && Input.mousePosition.y >= (Screen.height - Screen.height * 0.4f)/2f && Input.mousePosition.y <= (Screen.height - Screen.height * 0.4f)/2f + Screen.height * 0.6f) {
			mouse_over = true;
			if (Input.GetMouseButtonDown(0) && !now_sliding) {
				start_mouse_pos = Input.mousePosition;
			}
			if (Input.GetMouseButton(0) && !now_sliding) {
				// Progress is the horizontal distance from the drag origin times multiple. A drag
				// of more than 10 px right behaves like PreviewSlide; one of more than 10 px left
				// behaves like NextSlide.
				fix_for_mouse = multiple * Mathf.Abs(Input.mousePosition.x - start_mouse_pos.x);
				if (Input.mousePosition.x - start_mouse_pos.x > 10) {
					mouse_sliding = true;
					for (int i = 0; i < (slots_count - 1); i++) {
						slots[i].transform.localPosition = Vector3.Lerp(slots_positions[i], slots_positions[i+1], fix_for_mouse);
						if (i == (slots_count/2)) {
							slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[1], slots_rotations[2], fix_for_mouse);
						}
						if (i == ((slots_count/2) - 1)) {
							slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[0], slots_rotations[1], fix_for_mouse);
						}
					}
					if ((curent_value + (slots_count/2 - 1)) < images_info.Count) {
						slots[slots_count - 2].transform.renderer.material.SetFloat("_Transparent", 1 - fix_for_mouse);
						slots[slots_count - 2].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", fix_for_mouse);	
					}
					if ((curent_value - slots_count/2) >= 0 || image_cycled || (load_type == 1 && (curent_value - slots_count/2) >= 0)) {
						int sel = -1;
						if (load_type == 0) {
							if ((curent_value - slots_count/2) >= 0) {
								sel = curent_value - slots_count/2;
							} else {
								sel = curent_value - slots_count/2 + textures.Length;
							}
						} else if ((curent_value - slots_count/2) >= 0) {
							sel = curent_value - slots_count/2;
							while (sel >= (slots_count + 2)) {
								sel -= (slots_count + 2);
							}
						} else {
							sel = curent_value - slots_count/2;
							while (sel < 0) {
								sel += (slots_count + 2);
							}
						}
						if (slots[0].renderer.material.GetFloat("_Transparent") == 0.0f) {
							Texture tmp = (Texture)textures[sel];
							slots[0].transform.localScale = new Vector3(0.32f * images_info[curent_value - slots_count/2].width / max_size, 1f, 0.32f * images_info[curent_value - slots_count/2].height / max_size);
							if (locked) {
								ChangeLockImageSize(0);
								if((curent_value - slots_count/2) >= 0 && lock_states[curent_value - slots_count/2]) {
									slots[0].renderer.material.SetFloat("_ColorIntensity", 1);
									slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 0.0f);
								}
							}
							slots[0].transform.renderer.material.mainTexture = tmp;
							slots[0].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp;
						}
						slots[0].transform.renderer.material.SetFloat("_Transparent", fix_for_mouse);
						slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1 - fix_for_mouse);
					}
					// A full step commits the rotation and moves curent_value. The drag origin
					// resets so continued dragging starts the next step.
					if (fix_for_mouse >= 1) {
						if (curent_value > 0 || image_cycled || (load_type == 1 && curent_value > 0)) {
							GameObject tmp = slots[slots_count - 1];
							for (int i = (slots_count - 1); i > 0; i--) {
								slots[i] = slots[i - 1];
							}
							slots[0] = tmp;
							slots[0].transform.renderer.material.SetFloat("_Transparent", 0.0f);
							slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);
							slots[0].transform.rotation = slots_rotations[0];
							if (load_type == 1 && curent_value < images_info.Count - (slots_count / 2) && (curent_value - (slots_count + 2) / 2 - 2) >= 0) {
								LoadDynamicImage(false);
							}
							if (locked) {
								slots[0].renderer.material.SetFloat("_ColorIntensity", 0.5f);
								slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
								if ((curent_value - slots_count/2) >= 0) {
									if (!lock_states[curent_value -slots_count/2] || lock_effect_state[curent_value -slots_count/2]) {
										slots[1].transform.Find("Lock").gameObject.active = true;
									}
									slots[0].transform.Find("Lock").gameObject.active = false;
								} else {
									slots[0].transform.Find("Lock").gameObject.active = false;
								}
								int cur = curent_value - 1;
								if (image_cycled && cur < 0) {
									cur = images_info.Count - 1;
								}
								if (lock_states[cur] && lock_effect_state[cur] && slots[slots_count/2].transform.Find("Lock").gameObject.active) {
									StartCoroutine(ShowLockEffect());
									lock_effect_state[cur] = false;
								}
							}
							fix_for_mouse = 0;
							start_mouse_pos = Input.mousePosition;
						}
						if (curent_value > 0) {
							curent_value -= 1;
						} else if (image_cycled) {
							curent_value = images_info.Count - 1;
						}
					}
				}
				// Drag to the left: the same work as one NextSlide tick, driven by fix_for_mouse
				// instead of time.
				if (Input.mousePosition.x - start_mouse_pos.x < -10) {
					mouse_sliding = true;
					for (int i = 1; i < slots_count; i++) {
						slots[i].transform.localPosition = Vector3.Lerp(slots_positions[i], slots_positions[i-1], fix_for_mouse);
						if (i == (slots_count/2)) {
							slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[1], slots_rotations[0], fix_for_mouse);
						}
						if (i == ((slots_count/2) + 1)) {
							slots[i].transform.rotation = Quaternion.Lerp(slots_rotations[2], slots_rotations[1], fix_for_mouse);
						}
					}
					if ((curent_value + slots_count/2) < textures.Length || image_cycled || (load_type == 1 && (curent_value + slots_count/2) < images_info.Count)) {
						int sel = -1;
						if (load_type == 0) {
							if ((curent_value + slots_count/2) < textures.Length) {
								sel = curent_value + slots_count/2;
							} else {
								sel = curent_value + slots_count/2 - textures.Length;
							}
						} else if ((curent_value + slots_count/2) < (slots_count + 2)) {
							sel = curent_value + slots_count/2;
							while (sel < 0) {
								sel += (slots_count + 2);
							}
						} else {
							sel = curent_value + slots_count/2;
							while (sel >= (slots_count + 2)) {
								sel -= (slots_count + 2);
							}
						}
						if (!slots[slots_count - 1].active) {
							Texture tmp = (Texture)textures[sel];
							slots[slots_count - 1].transform.localScale = new Vector3(0.32f * images_info[curent_value + slots_count/2].width / max_size, 1f, 0.32f * images_info[curent_value + slots_count/2].height / max_size);
							if (locked) {
								ChangeLockImageSize(slots_count -1);
								int cur = curent_value + slots_count/2;
								if (cur > (images_info.Count - 1)) {
									cur -= (images_info.Count - 1);	
								}
								if (cur >= 0 && lock_states[cur]) {
									slots[slots_count - 1].renderer.material.SetFloat("_ColorIntensity", 1);
									slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 0.0f);
								}
							}
							slots[slots_count - 1].transform.renderer.material.mainTexture = tmp;
							slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp;
							slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0.0f);
							slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);	
							SetSlotVisible(slots_count - 1, true, locked && !lock_states[curent_value + slots_count/2]);
						}
						if (slots[slots_count - 1].renderer.material.GetFloat("_Transparent") == 0.0f) {
							Texture tmp = (Texture)textures[sel];
							slots[slots_count - 1].transform.localScale = new Vector3(0.32f * images_info[curent_value + slots_count/2].width / max_size, 1f, 0.32f * images_info[curent_value + slots_count/2].height / max_size);
							if (locked) {
								ChangeLockImageSize(slots_count -1);
								int cur = curent_value + slots_count/2;
								if (cur > (images_info.Count - 1)) {
									cur -= (images_info.Count - 1);	
								}
								if (cur >= 0 && lock_states[cur]) {
									slots[slots_count - 1].renderer.material.SetFloat("_ColorIntensity", 1);
									slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 0.0f);
								}
							}
							slots[slots_count - 1].transform.renderer.material.mainTexture = tmp;
							slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.mainTexture = tmp;
						}
						slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", fix_for_mouse);
						slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1 - fix_for_mouse);
					}
					if ((curent_value - (slots_count/2 - 1)) >= 0 || image_cycled) {
						slots[1].transform.renderer.material.SetFloat("_Transparent", 1 - fix_for_mouse);
						slots[1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", fix_for_mouse);
					}
					// Moving forward, the ring is refilled once curent_value passes slots_count/2
					// + 1.
					if (fix_for_mouse >= 1) {
						if (curent_value < textures.Length - 1 || image_cycled || (load_type == 1 && curent_value < images_info.Count - 1)) {
							GameObject tmp = slots[0];
							for (int i = 0; i < (slots_count - 1); i++) {
								slots[i] = slots[i + 1];
							}
							slots[slots_count - 1] = tmp;
							slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0.0f);
							slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1.0f);
							slots[slots_count - 1].transform.rotation = slots_rotations[2];
							if (load_type == 1 && curent_value > (slots_count /2 + 1)) {
								LoadDynamicImage(true);
							}
							if (locked) {
								slots[slots_count - 1].renderer.material.SetFloat("_ColorIntensity", 0.5f);
								slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Block", 1.0f);
								if ((curent_value + slots_count/2) < images_info.Count) {
									if (!lock_states[curent_value + slots_count/2] || lock_effect_state[curent_value + slots_count/2]) {
										slots[slots_count - 2].transform.Find("Lock").gameObject.active = true;
									}
									slots[slots_count - 1].transform.Find("Lock").gameObject.active = false;
								} else {
									slots[slots_count - 1].transform.Find("Lock").gameObject.active = false;
								}
								int cur = curent_value + 1;
								if (image_cycled && cur >= (images_info.Count - 1)) {
									cur -= (images_info.Count - 1);
								}
								if (lock_states[cur] && lock_effect_state[cur] && slots[slots_count/2].transform.Find("Lock").gameObject.active) {
									StartCoroutine(ShowLockEffect());
									lock_effect_state[cur] = false;
								}
							}
							fix_for_mouse = 0;
							start_mouse_pos = Input.mousePosition;
						}
						if (curent_value < images_info.Count - 1) {
							curent_value += 1;
						} else if (image_cycled) {
							curent_value = curent_value - (images_info.Count - 1);
						}
					}
				}
			}
			// On release, every slot snaps back to its rest position and rotation, and the edge
			// fades are reset to their rest values.
			if (Input.GetMouseButtonUp(0) && !now_sliding) {
				for (int i = 0; i < slots_count; i++) {
					slots[i].transform.localPosition = slots_positions[i];
					if (i == ((slots_count/2) - 1)) {
						slots[i].transform.rotation = slots_rotations[0];
					}
					if (i == (slots_count/2)) {
						slots[i].transform.rotation = slots_rotations[1];
					}
					if (i == ((slots_count/2) + 1)) {
						slots[i].transform.rotation = slots_rotations[2];
					}
				}
				if ((curent_value - (slots_count/2 - 1)) >= 0) {
					slots[1].transform.renderer.material.SetFloat("_Transparent", 1);
					slots[1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 0);
				}
				slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0);
				slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1);
				slots[0].transform.renderer.material.SetFloat("_Transparent", 0);
				slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1);
				if ((curent_value + slots_count/2 - 1) < images_info.Count) {
					slots[slots_count - 2].transform.renderer.material.SetFloat("_Transparent", 1);
					slots[slots_count - 2].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 0);		
				}
				// Casts up to 100 units from coverflow_camera through the pointer. A release that
				// ends a drag only clears mouse_sliding; any other release is treated as a click.
				RaycastHit[] hit = Physics.RaycastAll(coverflow_camera.ScreenPointToRay(Input.mousePosition), 100.0f);
				if (hit.Length > 0) {
					if (mouse_sliding) {
						mouse_sliding = false;
					} else {
						// A click on the centre slot sends the callback unless lock mode is on and
						// its image is locked.
						if (hit[0].collider.gameObject.name == slots[slots_count/2].name) {
							if(!locked || (locked && lock_states[curent_value])) {
								callback_object.SendMessage(name_calback_func);
							}
						} 
						// A click on a side slot slides it to the centre. With 9 slots, slot 1
						// gives StartPreviewSlide(3), and slot 6, at i = 1, gives
						// StartNextSlide(2).
						for (int i = 0; i < slots_count/2; i++) {
							if (hit[0].collider.gameObject.name == slots[i].name) {
								StartPreviewSlide((slots_count/2) - i);
								break;
							}
							if (hit[0].collider.gameObject.name == slots[(slots_count/2) + 1 + i].name) {
								StartNextSlide(i + 1);
								break;
							}
						}
					}
				}
			}
		}
		// OnMouseOut runs on every frame the pointer is outside the band, or whenever show is
		// false.
		if (mouse_over) {
			mouse_over = false;
		} else {
			OnMouseOut();
		}
	}
	
	/// <summary>
	/// Snaps every slot back to rest and resets the edge fades. It does nothing while images are
	/// loading.
	/// </summary>
	private void OnMouseOut () {
		if (!loading_images) {
			for (int i = 0; i < slots_count; i++) {
				slots[i].transform.localPosition = slots_positions[i];
				if (i == ((slots_count/2) - 1)) {
					slots[i].transform.rotation = slots_rotations[0];
				}
				if (i == (slots_count/2)) {
					slots[i].transform.rotation = slots_rotations[1];
				}
				if (i == ((slots_count/2) + 1)) {
					slots[i].transform.rotation = slots_rotations[2];
				}
			}
			if ((curent_value - (slots_count/2 - 1)) >= 0) {
				slots[1].transform.renderer.material.SetFloat("_Transparent", 1);
				slots[1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 0);
			}
			slots[slots_count - 1].transform.renderer.material.SetFloat("_Transparent", 0);
			slots[slots_count - 1].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1);
			slots[0].transform.renderer.material.SetFloat("_Transparent", 0);
			slots[0].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 1);
			if ((curent_value + slots_count/2 - 1) < images_info.Count) {
				slots[slots_count - 2].transform.renderer.material.SetFloat("_Transparent", 1);
				slots[slots_count - 2].transform.Find("CoverflowReflection").renderer.material.SetFloat("_Transparent", 0);		
			}
			// The drag state and the drag flag are cleared.
			fix_for_mouse = 0;
			mouse_sliding = false;
			start_mouse_pos = Input.mousePosition;
		}
	}
}
