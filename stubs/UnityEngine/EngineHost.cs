// Stand-in for Unity's engine: EngineHost, the host's side of the player loop (lifecycle by reflection, coroutines, Destroy, frames, input, clicks, views).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int buildingAsset;
		internal static int suspended;
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static Action pendingScene;

		// ---- the player loop ----

		public static void Frame()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime;
			Time.fixedDeltaTime = Time.deltaTime;
			Time.time += Time.deltaTime;

			RunStarts();
			ForEachBehaviour("FixedUpdate");
			Physics.CheckTriggers();
			RunLater();
			ForEachBehaviour("Update");
			RunCoroutines(false);
			ForEachBehaviour("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			Input.EndFrame();
			if (pendingScene != null)
			{
				Action build = pendingScene;
				pendingScene = null;
				LoadScene(build);
			}
		}

		public static void Run(float seconds)
		{
			float end = Time.time + seconds - FrameTime * 0.5f;
			do Frame(); while (Time.time < end);
		}

		// Destroys every scene object and clears the scene registry, coroutines, asset caches and the
		// clock; PlayerPrefs are read again from their file (as after a restart).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			startQueue.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			later.Clear();
			pendingScene = null;
			SceneManagement.SceneManager.Clear();
			Physics.Clear();
			Input.Clear();
			Resources.Clear();
			PlayerPrefs.Reload();
			Random.rng = new System.Random(0);
			Time.time = 0f;
			Time.frameCount = 0;
			Time.deltaTime = Time.unscaledDeltaTime = Time.fixedDeltaTime = FrameTime;
		}

		public static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed) yield return go;
		}

		// Runs an action a number of frames later (the Android side's answers).
		internal static void Later(int frames, Action action)
		{
			later.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
		}

		static void RunLater()
		{
			List<KeyValuePair<int, Action>> due = later.FindAll(p => p.Key <= Time.frameCount);
			later.RemoveAll(p => p.Key <= Time.frameCount);
			foreach (var p in due) Guard(p.Value);
		}

		// ---- input ----

		public static void Mouse(string phase, float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			if (phase == "down") { Input.held = true; Input.down = true; }
			else if (phase == "up") { Input.held = false; Input.up = true; }
		}

		public static void Tap(GameObject go)
		{
			// A view with a camera of its own (the level map, the shop) is seen through that camera.
			Camera cam = go.transform.root.GetComponentInChildren<Camera>();
			Vector3 p = (cam != null && cam.isEnabled ? cam : Camera.main).WorldToScreenPoint(go.transform.position);
			Mouse("down", p.x, p.y);
			Frame();
			Mouse("up", p.x, p.y);
			Frame();
		}

		// The application loses or regains focus (OnApplicationFocus on the running behaviours).
		public static void Focus(bool focus) { ForEachBehaviour("OnApplicationFocus", focus); }

		// A finger on a UI object, as the event system passes it: the mouse goes down over it and its
		// pointer-down handlers run; one frame later the mouse goes up and its click handlers run (the
		// caller's next Frame sees the button-up). The mouse is put at a UI object's position.
		public static void Click(GameObject go)
		{
			if (!go.activeInHierarchy) { Debug.LogWarning("click on inactive " + go.name); return; }
			Vector3 p = go.transform is RectTransform ? go.transform.position : Input.mousePosition;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = new Vector2(p.x, p.y);
			Mouse("down", p.x, p.y);
			foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(go)) Guard(() => h.OnPointerDown(data));
			Frame();
			Mouse("up", p.x, p.y);
			if (!go.activeInHierarchy) return;
			foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go)) Guard(() => h.OnPointerClick(data));
		}

		// The enabled handlers on the nearest object, from go up, that has any (as the event system finds them).
		static List<T> Handlers<T>(GameObject go)
		{
			List<T> list = new List<T>();
			for (Transform t = go.tr; t != null && list.Count == 0; t = t.parentTr)
				foreach (Component c in t.go.components.ToArray())
					if (c is T h && c is Behaviour b && b.isActiveAndEnabled && !c.destroyed) list.Add(h);
			return list;
		}

		// ---- lifecycle ----

		internal static MethodInfo Method(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		// Calls a method by name (any access level), as Unity's messages do; logs an exception and goes on.
		internal static object Call(MonoBehaviour mb, string name, object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null && args.Length == 1) m = Method(mb.GetType(), name, 0);
			if (m == null) return null;
			if (m.GetParameters().Length == 0) args = null;
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return null;
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			Console.Out.WriteLine("ERROR: " + e);
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && !mb.go.destroyed; }

		// A component was added: Awake and OnEnable at once if its object is active in the scene.
		internal static void Added(Component c)
		{
			if (suspended > 0 || c.go.isAsset || !c.go.activeInHierarchy) return;
			if (c is MonoBehaviour mb) Wake(mb);
			if (c is Animation a) a.AutoPlay();
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!Live(mb) || !mb.go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			if (Live(mb) && mb.isEnabled && !mb.enableCalled && mb.go.activeInHierarchy)
			{
				mb.enableCalled = true;
				Call(mb, "OnEnable", null);
				if (!mb.started && !mb.startQueued)
				{
					mb.startQueued = true;
					startQueue.Add(mb);
				}
			}
		}

		// An object became active in the hierarchy: Awake/OnEnable down its hierarchy.
		internal static void Activate(GameObject go)
		{
			if (suspended > 0 || go.isAsset || go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) Wake(mb);
				if (c is Animation a) a.AutoPlay();
			}
			foreach (Transform child in go.tr.children.ToArray())
				if (child.go.selfActive) Activate(child.go);
		}

		// An object stopped being active in the hierarchy: OnDisable and its coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb, x => true);
					if (mb.enableCalled)
					{
						mb.enableCalled = false;
						Call(mb, "OnDisable", null);
					}
				}
			foreach (Transform child in go.tr.children.ToArray()) Deactivate(child.go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.isEnabled) { if (mb.awoken && !mb.go.isAsset) Wake(mb); }
			else if (mb.enableCalled)
			{
				mb.enableCalled = false;
				Call(mb, "OnDisable", null);
			}
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] list = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.startQueued = false;
					if (!Live(mb) || mb.started) continue;
					if (!mb.isEnabled || !mb.go.activeInHierarchy) continue;
					mb.started = true;
					Call(mb, "Start", null);
				}
			}
		}

		// Calls a lifecycle method on every started, enabled behaviour of an active object.
		internal static void ForEachBehaviour(string name, params object[] args)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.started && mb.isEnabled && Live(mb) && go.activeInHierarchy
						&& Method(mb.GetType(), name, args.Length) != null)
						Call(mb, name, args.Length == 0 ? null : args);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!mb.go.activeInHierarchy || mb.go.isAsset)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.Root = routine;
			co.MethodName = routine.GetType().Name;
			int i = co.MethodName.IndexOf('>');
			if (co.MethodName.StartsWith("<") && i > 0) co.MethodName = co.MethodName.Substring(1, i - 1);
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)mb && which(co))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		// Runs a coroutine until its next wait.
		static void Step(Coroutine co)
		{
			co.waiting = null;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); more = false; co.stack.Clear(); }
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				co.waiting = y ?? Wait.NextFrame;
				co.waitFrame = Time.frameCount;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		enum Wait { NextFrame }

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object y = co.waiting;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= co.waitUntil;
			if (y is Coroutine c) return c.done;
			if (y is WWW www) { www.Wait(); return www.isDone; }
			if (y is AsyncOperation op) return op.isDone;
			return co.waitFrame < Time.frameCount;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!Live(co.owner) || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float at)
		{
			toDestroy.Add(new KeyValuePair<Object, float>(obj, at));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = toDestroy.FindAll(p => p.Value <= Time.time);
			toDestroy.RemoveAll(p => p.Value <= Time.time);
			foreach (var p in due)
				if (!p.Key.destroyed) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
				go.tr.parentTr = null;
				DestroyTree(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour mb) DestroyBehaviour(mb);
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) DestroyBehaviour(mb);
			foreach (Transform child in go.tr.children.ToArray()) DestroyTree(child.go);
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}

		static void DestroyBehaviour(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			StopCoroutines(mb, x => true);
			if (mb.enableCalled)
			{
				mb.enableCalled = false;
				Call(mb, "OnDisable", null);
			}
			if (mb.awoken) Call(mb, "OnDestroy", null);
		}

		// ---- scenes ----

		// Destroys everything not kept across loads, then builds the next scene.
		internal static void LoadScene(Action build)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.tr.parentTr == null && !go.dontDestroy) DestroyNow(go);
			build();
		}

		// ---- views ----

		public static GameObject BuildView(string jsonText) { return ViewLoader.BuildScene("[" + jsonText + "]")[0]; }
		public static List<GameObject> BuildScene(string jsonText) { return ViewLoader.BuildScene(jsonText); }
	}
}
