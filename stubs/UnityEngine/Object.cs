// Stand-in for the Unity engine (a plain stand-in, not a rebuild): objects, components and their
// lifecycle, with only the members that src/ and host/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool mDestroyed;
		public virtual string name { get; set; }

		static bool IsNull(Object o) => (object)o == null || o.mDestroyed;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T FindObjectOfType<T>() where T : Object => Engine.Components<Component>(false).OfType<T>().FirstOrDefault();

		public static Object Instantiate(Object original) {
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.sSuspend++;
			var copy = Clone(source, map, null);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			Engine.sSuspend--;
			copy.RefreshTree();
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map, Transform parent) {
			// Every copy keeps its source's name here; Unity's Instantiate appends (Clone) to the
			// root copy's name.
			var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			copy.mActiveSelf = source.mActiveSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var c in source.mComponents) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.mEnabled = c.mEnabled;
				copy.Attach(n);
				map[c] = n;
			}
			foreach (var child in source.transform.mChildren.ToArray()) Clone(child.gameObject, map, copy.transform);
			return copy;
		}

		/// <summary>
		/// Field values that are not mapped objects are copied by reference, so a clone shares
		/// arrays and serializable class instances with its source; Unity's Instantiate gives the
		/// clone its own copies of serialized data.
		/// </summary>
		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map) {
			for (var t = source.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField))))
						f.SetValue(target, f.GetValue(source) is Object o && map.TryGetValue(o, out var copy) ? copy : f.GetValue(source));
		}

		public static void Destroy(Object obj, float delay = 0f) {
			if ((object)obj != null) Engine.sDestroyQueue.Add(Tuple.Create(obj, Time.time + delay));
		}

		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			if (obj is GameObject g) {
				foreach (var child in g.transform.mChildren.ToArray()) DestroyImmediate(child.gameObject);
				foreach (var c in g.mComponents.ToArray()) if (!(c is Transform)) DestroyImmediate(c);
				g.transform.SetParent(null);
				g.transform.mDestroyed = true;
				g.mDestroyed = true;
				GameObject.sObjects.Remove(g);
			}
			else if (obj is Component c) {
				if (c is MonoBehaviour b) {
					if (b.mOn) { b.mOn = false; b.Call("OnDisable"); }
					if (b.mAwoken) b.Call("OnDestroy");
				}
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove(c);
			}
			else obj.mDestroyed = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object {
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		bool mIsPrefab;

		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			sObjects.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		public static GameObject CreatePrefab(string name) => new GameObject(name) { mIsPrefab = true };

		public bool activeSelf => mActiveSelf;

		public bool activeInHierarchy {
			get {
				if (!mActiveSelf || mDestroyed) return false;
				return transform.parent == null ? !mIsPrefab : transform.parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (value == mActiveSelf) return;
			mActiveSelf = value;
			RefreshTree();
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			mComponents.Add(c);
		}

		internal void RefreshTree() {
			foreach (var c in mComponents.ToArray()) c.Refresh();
			foreach (var child in transform.mChildren.ToArray()) child.gameObject.RefreshTree();
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T();
			Attach(c);
			c.Refresh();
			return c;
		}

		public T GetComponent<T>() where T : class {
			foreach (var c in mComponents) if (c is T t) return t;
			return null;
		}

		public T GetComponentInChildren<T>() where T : class {
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : class {
			var found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : class {
			if (!activeInHierarchy) return;
			foreach (var c in mComponents) if (c is T t) found.Add(t);
			foreach (var child in transform.mChildren) child.gameObject.Collect(found);
		}

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (var c in mComponents.ToArray())
				if (c is MonoBehaviour b && !b.mDestroyed) received |= b.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object {
		internal bool mEnabled = true;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public bool enabled {
			get { return mEnabled; }
			set { mEnabled = value; Refresh(); }
		}

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }

		internal virtual void Refresh() { }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour {
		static Dictionary<Tuple<Type, string>, MethodInfo> sMethods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		internal bool mAwoken, mOn, mStarted;

		internal override void Refresh() {
			if (Engine.sSuspend > 0 || mDestroyed) return;
			bool active = gameObject.activeInHierarchy;
			if (active && !mAwoken) {
				mAwoken = true;
				Call("Awake");
			}
			bool on = active && mEnabled && !mDestroyed;
			if (on == mOn) return;
			mOn = on;
			Call(on ? "OnEnable" : "OnDisable");
		}

		internal bool Call(string methodName, object value = null) {
			var key = Tuple.Create(GetType(), methodName);
			if (!sMethods.TryGetValue(key, out var method)) {
				for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				sMethods[key] = method;
			}
			if (method == null) return false;
			var args = method.GetParameters().Length == 1 ? new[] { value } : null;
			// Exceptions from the called method pass through to the caller, ending Engine.Step;
			// Unity logs an exception thrown by a message such as Update and goes on with the
			// frame.
			method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			var c = new Coroutine { owner = this, routine = routine };
			Engine.sCoroutines.Add(c);
			c.Advance();
			return c;
		}

		public void Invoke(string methodName, float time) => Engine.sInvokes.Add(Tuple.Create(this, methodName, Time.time + time));

		public bool IsInvoking() => Engine.sInvokes.Any(i => i.Item1 == this);

		public void CancelInvoke() => Engine.sInvokes.RemoveAll(i => i.Item1 == this);

		public static void print(object message) => Debug.Log(message);
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeTime;
		internal int wakeFrame;

		internal void Advance() {
			if (!routine.MoveNext()) {
				Engine.sCoroutines.Remove(this);
				return;
			}
			wakeFrame = Time.frameCount + 1;
			wakeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// Does nothing here; Unity's AddComponent also adds the required component types when they
		/// are missing.
		/// </summary>
		public RequireComponent(Type type, Type type2 = null) { }
	}
}
