// A stand-in for the Unity engine: objects, components and the transform hierarchy of a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>Deep-copies a GameObject with its children and components; each copy's renderer
		/// gets its own copy of the material.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied here: any other Object throws an
			// InvalidCastException, whereas Unity clones the component's whole GameObject and
			// returns the copied component.
			GameObject copy = Copy((GameObject)original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name);
			copy.active = original.active;
			foreach (Component component in original.components) {
				if (!(component is Transform)) {
					Component tmp = component.Copy();
					tmp.gameObject = copy;
					copy.components.Add(tmp);
				}
			}
			copy.transform.Attach(parent);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Transform child in original.transform) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		internal virtual Component Copy() {
			// A shallow copy: reference fields stay shared with the original, and a copied
			// MonoBehaviour keeps started, so a clone of a started one never gets Start, unlike in
			// Unity.
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
	}

	public class MonoBehaviour : Behaviour {
		internal bool started = false;

		/// <summary>Runs the routine at once up to its first yield; the frame loop goes on with it.</summary>
		public void StartCoroutine(IEnumerator routine) {
			// Unlike Unity, nothing here stops the routine when its object is deactivated, and no
			// Coroutine is returned.
			Engine.StartCoroutine(routine);
		}

		/// <summary>Calls the method of that name, public or not, as Unity does; false when there is none.</summary>
		internal bool Call(string method_name) {
			MethodInfo method = GetType().GetMethod(method_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method == null) {
				return false;
			}
			try {
				method.Invoke(this, null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
			return true;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Renderer renderer {
			get { return components.Find(c => c is Renderer) as Renderer; }
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform) {
				child.gameObject.SetActiveRecursively(state);
			}
		}

		/// <summary>Calls the method of that name on each MonoBehaviour of this object.</summary>
		public void SendMessage(string method_name) {
			bool received = false;
			foreach (Component component in components.ToArray()) {
				if (component is MonoBehaviour && ((MonoBehaviour)component).Call(method_name)) {
					received = true;
				}
			}
			if (!received) {
				Debug.LogError("SendMessage " + method_name + " has no receiver!");
			}
		}
	}

	/// <summary>Setting parent keeps the world position, rotation and scale, as in Unity.</summary>
	public class Transform : Component, IEnumerable {
		private Transform parent_transform;
		private List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parent_transform; }
			set {
				Vector3 world_position = position;
				Quaternion world_rotation = rotation;
				Vector3 world_scale = lossy_scale;
				Attach(value);
				position = world_position;
				rotation = world_rotation;
				localScale = value == null ? world_scale : Vector3.Divide(world_scale, value.lossy_scale);
			}
		}

		internal void Attach(Transform value) {
			if (parent_transform != null) {
				parent_transform.children.Remove(this);
			}
			parent_transform = value;
			if (value != null) {
				value.children.Add(this);
			}
		}

		public Vector3 position {
			get { return parent_transform == null ? localPosition : parent_transform.rotation * Vector3.Scale(parent_transform.lossy_scale, localPosition) + parent_transform.position; }
			set { localPosition = parent_transform == null ? value : Vector3.Divide(Quaternion.Inverse(parent_transform.rotation) * (value - parent_transform.position), parent_transform.lossy_scale); }
		}

		public Quaternion rotation {
			get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
			set { localRotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
		}

		internal Vector3 lossy_scale {
			get { return parent_transform == null ? localScale : Vector3.Scale(parent_transform.lossy_scale, localScale); }
		}

		public Transform Find(string name) {
			// Matches only a direct child's name; Unity's Find also takes a path such as a/b.
			return children.Find(c => c.gameObject.name == name);
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}
}
