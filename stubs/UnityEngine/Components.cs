// Stand-in for the Unity engine (a plain stand-in, not a rebuild): the built-in components, physics
// over box colliders, cameras and the asset types, with only the members that src/ and host/ call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Keeps world position and rotation but not world scale; Unity's parent setter also
		/// adjusts localScale to keep the world scale.
		/// </summary>
		public Transform parent {
			get { return mParent; }
			set {
				var p = position;
				var r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
				gameObject.RefreshTree();
			}
		}

		internal void SetParent(Transform value) {
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = value;
			if (value != null) value.mChildren.Add(this);
		}

		public Vector3 position {
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public int childCount => mChildren.Count;
		public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
		public Matrix4x4 localToWorldMatrix => new Matrix4x4(rotation, lossyScale);

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

		public Vector3 InverseTransformPoint(Vector3 p) {
			var v = Quaternion.Inverse(rotation) * (p - position);
			var s = lossyScale;
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class Collider : Component {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal void GetBox(out Vector3 min, out Vector3 max) {
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				var corner = transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)));
				min = Vector3.Min(min, corner);
				max = Vector3.Max(max, corner);
			}
		}

		internal bool Contains(Vector2 p) {
			GetBox(out var min, out var max);
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
		}

		internal static IEnumerable<T> Enabled<T>() where T : Collider => Engine.Components<T>(false).Where(c => c.enabled);
	}

	public class BoxCollider : Collider { }
	public class Collider2D : Collider { }

	public static class Physics {
		static HashSet<Tuple<int, int>> sIgnored = new HashSet<Tuple<int, int>>();
		static HashSet<Tuple<Collider, Collider>> sTouching = new HashSet<Tuple<Collider, Collider>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			var key = Tuple.Create(Math.Min(layer1, layer2), Math.Max(layer1, layer2));
			if (ignore) sIgnored.Add(key);
			else sIgnored.Remove(key);
		}

		/// <summary>
		/// Every new overlap sends OnTriggerEnter, as if each collider were a trigger; this stub
		/// sends no OnTriggerStay, OnTriggerExit or collision messages and moves no body apart,
		/// unlike Unity, which sends trigger messages only when a collider is a trigger.
		/// </summary>
		internal static void Simulate() {
			foreach (var body in Engine.Components<Rigidbody>(false))
				body.transform.position += body.velocity * Time.fixedDeltaTime;
			var colliders = Collider.Enabled<Collider>().ToArray();
			var boxes = colliders.Select(c => { c.GetBox(out var min, out var max); return Tuple.Create(min, max); }).ToArray();
			var touching = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					Vector3 aMin = boxes[i].Item1, aMax = boxes[i].Item2, bMin = boxes[j].Item1, bMax = boxes[j].Item2;
					if (aMin.x > bMax.x || bMin.x > aMax.x || aMin.y > bMax.y || bMin.y > aMax.y || aMin.z > bMax.z || bMin.z > aMax.z) continue;
					if (a.rigidbody == null && b.rigidbody == null) continue;
					if (sIgnored.Contains(Tuple.Create(Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)))) continue;
					var pair = Tuple.Create(a, b);
					touching.Add(pair);
					if (sTouching.Contains(pair)) continue;
					if (!a.mDestroyed && !b.mDestroyed) a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					if (!a.mDestroyed && !b.mDestroyed) b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			sTouching = touching;
		}

		/// <summary>
		/// A ray that starts inside a box hits it at distance 0 here, while Unity's Raycast does
		/// not detect a collider that contains the ray's origin.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (var c in Collider.Enabled<Collider>()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.GetBox(out var min, out var max);
				float near = 0f, far = maxDistance;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					float o = ray.origin[axis], d = ray.direction[axis], lo = min[axis], hi = max[axis];
					if (Math.Abs(d) < 1e-6f) {
						if (o < lo || o > hi) far = -1f;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = c };
			}
			return hitInfo.collider != null;
		}
	}

	public static class Physics2D {
		public static Collider2D OverlapPoint(Vector2 point) => Collider.Enabled<Collider2D>().FirstOrDefault(c => c.Contains(point));
	}

	public static class LayerMask {
		static List<string> sLayers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		/// <summary>
		/// An unknown name is added as a new layer here; Unity returns -1 for it.
		/// </summary>
		public static int NameToLayer(string layerName) {
			if (!sLayers.Contains(layerName)) sLayers.Add(layerName);
			return sLayers.IndexOf(layerName);
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get { return Engine.Components<Camera>(false).FirstOrDefault(c => c.gameObject.tag == "MainCamera" && c.enabled); }
		}

		float aspect => Screen.width / (float)Screen.height;

		public Vector3 WorldToScreenPoint(Vector3 p) {
			var d = p - transform.position;
			return new Vector3((d.x / (orthographicSize * aspect) + 1f) * Screen.width / 2f, (d.y / orthographicSize + 1f) * Screen.height / 2f, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x * 2f / Screen.width - 1f) * orthographicSize * aspect, (p.y * 2f / Screen.height - 1f) * orthographicSize, p.z);
	}

	public class Renderer : Component {
		Material mMaterial;
		public Material material => mMaterial ?? (mMaterial = new Material());
	}

	public class Material : Object {
		public Vector2 mainTextureScale = new Vector2(1f, 1f);
	}

	public class Animator : Behaviour {
		public float stateLength = 1f;
		string mState = "";
		float mStartTime = Time.time;

		public void Play(string stateName) {
			mState = stateName;
			mStartTime = Time.time;
		}

		/// <summary>
		/// Plays the state named by the trigger at once; in Unity a trigger is a parameter that
		/// only transitions respond to.
		/// </summary>
		public void SetTrigger(string name) { Play(name); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = mState, normalizedTime = (Time.time - mStartTime) / stateLength };
	}

	public struct AnimatorStateInfo {
		internal string name;
		public float normalizedTime;
		public bool IsName(string name) => this.name == name;
	}

	public class ParticleSystem : Component {
		public float duration = 1f;
		float mStartTime = Time.time;
		public bool IsAlive() => Time.time - mStartTime < duration;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true once set, as no clip ever ends here.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
	}

	public class Sprite : Object {
		public Rect rect;
		public Sprite(string name, float width, float height) { this.name = name; rect = new Rect(0f, 0f, width, height); }
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f));
	}
}
