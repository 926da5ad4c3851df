// A stand-in for the Unity engine: renderers, materials, textures, the camera and ray casts against
// box colliders. Nothing is drawn: a material only holds what is set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		public static Shader Find(string name) {
			return new Shader { name = name };
		}
	}

	/// <summary>Its name is the file name without the extension.</summary>
	public class Texture : Object {
	}

	public class TextAsset : Object {
		public string text;
	}

	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		private Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat(string property, float value) {
			floats[property] = value;
		}

		/// <summary>0 for a property that was never set.</summary>
		public float GetFloat(string property) {
			float value;
			floats.TryGetValue(property, out value);
			return value;
		}

		internal Material Copy() {
			Material copy = (Material)MemberwiseClone();
			copy.floats = new Dictionary<string, float>(floats);
			return copy;
		}
	}

	public class Renderer : Component {
		public Material material = new Material();

		internal override Component Copy() {
			Renderer copy = (Renderer)base.Copy();
			copy.material = material.Copy();
			return copy;
		}
	}

	public class ParticleEmitter : Component {
		public bool emit;
	}

	/// <summary>A perspective camera with a vertical field of view of 60 degrees.</summary>
	public class Camera : Behaviour {
		public Ray ScreenPointToRay(Vector3 position) {
			float tan = MathF.Tan(30f * MathF.PI / 180f);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 direction = new Vector3((2f * position.x / Screen.width - 1f) * tan * aspect, (2f * position.y / Screen.height - 1f) * tan, 1f);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	public class Collider : Component {
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);

		/// <summary>The distance along the ray to the box, centred on the object and turned and scaled
		/// with it; false when the ray misses it.</summary>
		internal bool Hit(Ray ray, out float distance) {
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 scale = transform.lossy_scale;
			Vector3 origin = Vector3.Divide(inverse * (ray.origin - transform.position), scale);
			Vector3 direction = Vector3.Divide(inverse * ray.direction, scale);
			float near = float.MinValue;
			float far = float.MaxValue;
			for (int axis = 0; axis < 3; axis++) {
				float half = size[axis] / 2f;
				if (direction[axis] == 0) {
					if (Math.Abs(origin[axis]) > half) {
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (-half - origin[axis]) / direction[axis];
				float t2 = (half - origin[axis]) / direction[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = Math.Max(near, 0);
			return near <= far && far >= 0;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		internal float distance;
	}

	public static class Physics {
		/// <summary>Hits on the box colliders of active objects, the nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject game_object in GameObject.all) {
				foreach (Component component in game_object.components) {
					float tmp;
					if (game_object.active && component is BoxCollider && ((BoxCollider)component).Hit(ray, out tmp) && tmp <= distance) {
						hits.Add(new RaycastHit { collider = (Collider)component, distance = tmp });
					}
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
