// Stand-in for Unity's engine: SceneManager (UnityEngine.SceneManagement) over scenes the host registers, and AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal Action activate;
		bool allow = true;

		public bool isDone { get { return done; } }
		public bool allowSceneActivation
		{
			get { return allow; }
			set
			{
				allow = value;
				if (value && !done) EngineHost.Later(1, Activate);
			}
		}

		internal void Activate()
		{
			if (done || !allow || activate == null) return;
			done = true;
			EngineHost.pendingScene = activate;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static void Register(string name, Action build) { scenes[name] = build; }
		internal static void Clear() { scenes.Clear(); }

		static Action Builder(string name)
		{
			if (scenes.TryGetValue(name, out Action build)) return build;
			Debug.LogError("Scene '" + name + "' is not registered");
			return null;
		}

		/// <summary>
		/// Unlike Unity's background load, the operation finishes one frame later and the scene is
		/// built at the end of that frame; a name that is not registered never finishes.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			op.activate = Builder(sceneName);
			op.allowSceneActivation = true;
			return op;
		}

		public static void LoadScene(string sceneName)
		{
			EngineHost.pendingScene = Builder(sceneName) ?? EngineHost.pendingScene;
		}
	}
}
