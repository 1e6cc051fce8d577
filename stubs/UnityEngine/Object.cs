// Stand-in for Unity's engine: Object (null semantics, Destroy, Instantiate), GameObject, Component, Behaviour, MonoBehaviour and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";
		static int nextId = 1;
		readonly int id = nextId++;

		public virtual string name { get { return objName; } set { objName = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return id; }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool selfActive = true;
		internal bool isAsset;
		internal bool dontDestroy;
		/// <summary>
		/// tag is a plain field that takes any string, while setting Unity's tag to a tag that is
		/// not defined throws.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = EngineHost.buildingAsset > 0;
			tr = new Transform();
			tr.go = this;
			this.components.Add(tr);
			if (!isAsset) EngineHost.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tr; t != null; t = t.parentTr)
					if (!t.go.selfActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			bool was = activeInHierarchy;
			selfActive = value;
			bool now = activeInHierarchy;
			if (was && !now) EngineHost.Deactivate(this);
			if (!was && now) EngineHost.Activate(this);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(tr is RectTransform))
			{
				RectTransform rt = new RectTransform();
				rt.go = this;
				tr.MoveTo(rt);
				components[components.IndexOf(tr)] = rt;
				tr = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return GetComponentsInChildren<T>(true, false).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> l = GetComponentsInChildren<T>(includeInactive, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false, true).ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive, true).ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return GetComponentsInChildren<Component>(includeInactive, true).FindAll(type.IsInstanceOfType).ToArray();
		}

		internal List<T> GetComponentsInChildren<T>(bool includeInactive, bool deep)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive, deep, true);
			return list;
		}
		// Without includeInactive, inactive children are skipped; the object asked is searched even while
		// inactive (the role's model is set up while the role is hidden, Role.cs:1032), but not its
		// children while it is inactive in the hierarchy, as in Unity.
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive, bool deep, bool root = false)
		{
			if (!includeInactive && !root && !go.activeSelf) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t) list.Add(t);
			if (!deep || !includeInactive && !go.activeInHierarchy) return;
			foreach (Transform child in go.tr.children.ToArray())
				Collect(child.go, list, includeInactive, true);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentTr)
			{
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed)
					EngineHost.Call(mb, methodName, value == null ? null : new object[] { value });
		}

		// An active object by name, or by a path of names ("A/B"; a leading "/" starts at a root object).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.objects.ToArray())
			{
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.tr;
				int i = parts.Length - 2;
				for (; i >= 0 && t.parentTr != null && t.parentTr.go.name == parts[i]; i--) t = t.parentTr;
				if (i < 0 && (!name.StartsWith("/") || t.parentTr == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public bool CompareTag(string t) { return go.tag == t; }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			return EngineHost.Call(this, methodName, null) is IEnumerator e ? StartCoroutine(e) : null;
		}
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.Root == routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.MethodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator Root;
		internal string MethodName;
		internal bool done;
		internal object waiting;
		internal float waitUntil;
		internal int waitFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The min and max arguments are dropped in this stub, while Unity's RangeAttribute keeps them
	/// in its min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	/// <summary>
	/// The menu name is dropped in this stub, while Unity keeps it on the attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
