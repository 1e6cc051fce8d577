using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program in this process, as the host starts it: a scene, the host's commands, the
/// game's server stand-in, and a save folder of the test's own. Restart() starts the program again
/// on the same save: the engine and every static of the game go back to their first values.
/// </summary>
public class Play : IDisposable
{
	static readonly GameServer.Server server = new GameServer.Server();
	static Dictionary<FieldInfo, object> firstStatics;
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	static Play()
	{
		int port = server.Start(0, Path.Combine(AppContext.BaseDirectory, "Resources", "LevelData", "levels"));
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
	}

	public Play(string scene = "Welcome")
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveDir);
		Console.SetOut(log);
		Start(scene);
	}

	/// <summary>What the game and the server printed so far.</summary>
	public string Log { get { return log.ToString(); } }

	public void Restart(string scene = "Welcome")
	{
		Start(scene);
	}

	void Start(string scene)
	{
		AndroidActivity.AnswerPaid = false;
		EngineHost.Reset();
		ResetStatics();
		Host.Start(scene);
	}

	public string Do(params string[] lines)
	{
		return string.Concat(lines.Select(Host.Do));
	}

	public T Find<T>(string path)
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	static void ResetStatics()
	{
		if (firstStatics == null)
		{
			firstStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in GameTypes())
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.IsLiteral ? null : f.GetValue(null);
					if (!f.IsLiteral && (!f.IsInitOnly || value != null && value.GetType() == t && !t.IsValueType))
					{
						firstStatics[f] = value;
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> f in firstStatics)
		{
			if (f.Key.IsInitOnly)
			{
				Renew(f.Value);
			}
			else
			{
				f.Key.SetValue(null, f.Value);
			}
		}
	}

	// A readonly singleton (DataManager, MonsterManager, TweenManager...) stays the same object: its
	// fields go back to those of a newly made one.
	static void Renew(object single)
	{
		object fresh = Activator.CreateInstance(single.GetType(), true);
		for (Type t = single.GetType(); t != null; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				f.SetValue(single, f.GetValue(fresh));
			}
		}
	}

	// The game's own types, with the singleton bases closed over each of them (Singleton<T>.instance).
	static IEnumerable<Type> GameTypes()
	{
		foreach (Type t in typeof(GameControl).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			yield return t;
			for (Type b = t.BaseType; b != null && b.IsGenericType; b = b.BaseType)
			{
				yield return b;
			}
		}
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Console.SetOut(console);
		if (Directory.Exists(SaveDir))
		{
			Directory.Delete(SaveDir, true);
		}
	}
}
