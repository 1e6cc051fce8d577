// The host's part, what Unity does around the game's scripts: builds a scene's root objects from
// Scenes/<name>.json, registers the scenes, runs the player loop and passes the player's input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Registers each scene name with SceneManager as a builder over its JSON text, loads the start
/// scene and runs one frame. After that, each Do call turns one text command into an EngineHost
/// input followed by a frame, or into a method call found by reflection, or into a listing of the
/// active objects. Objects are named by the hierarchy paths that PathOf builds. Find throws when a
/// path matches no active object, so a bad command ends in an exception rather than in printed
/// output. Commands need Start to have run first, since they look up objects of the loaded scene.
/// </summary>
public static class Host
{
	// "main" is the name TempLevels.cs loads the game's scene by; Story.cs loads it as "Welcome".
	static readonly string[][] scenes = {
		new[] { "Story", "Story" }, new[] { "Welcome", "Welcome" }, new[] { "main", "Welcome" },
		new[] { "LevelEditor", "LevelEditor" }, new[] { "RoleTextEditor", "RoleTextEditor" }, new[] { "TempLevels", "TempLevels" } };

	public static void Start(string scene)
	{
		foreach (string[] s in scenes)
		{
			// The file is read once, at registration, and the lambda keeps its text. A later load
			// of that name passes the same text to EngineHost.BuildScene without reading the disk
			// again, and a missing file fails here, before any scene loads.
			string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", s[1] + ".json"));
			SceneManager.Register(s[0], () => EngineHost.BuildScene(text));
		}
		SceneManager.LoadScene(scene);
		// One frame runs at once, so the first command meets the scene after a frame rather than
		// just as it was built.
		EngineHost.Frame();
	}

	/// <summary>
	/// Runs one command line and gives back what it prints.
	/// </summary>
	public static string Do(string line)
	{
		// Words are split on runs of spaces, so "click  A" equals "click A". A blank or all-space
		// line gives an empty answer.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
		{
			return "";
		}
		switch (w[0])
		{
			case "wait":
				// "wait 1.5" hands 1.5 to EngineHost.Run. Unlike the input commands below, it adds
				// no frame of its own.
				EngineHost.Run(float.Parse(w[1]));
				return "";
			case "click":
				// Each input command runs one frame after it, so what the input sets off is
				// visible to the next command.
				EngineHost.Click(Find(w[1]));
				EngineHost.Frame();
				return "";
			case "tap":
				EngineHost.Tap(Find(w[1]));
				EngineHost.Frame();
				return "";
			case "mouse":
				EngineHost.Mouse(w[1], float.Parse(w[2]), float.Parse(w[3]));
				EngineHost.Frame();
				return "";
			case "focus":
				EngineHost.Focus(w[1] == "true");
				EngineHost.Frame();
				return "";
			case "type":
				// The words after the path are joined back with single spaces, so "type Form/Input
				// a  b" sets the text to "a b".
				Find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2));
				EngineHost.Frame();
				return "";
			case "call":
				// The words from the fourth on form one argument. With none, only a parameterless
				// method can match.
				return Call(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
			case "texts":
				// Lists every enabled Text with non-empty text on an active object, with newlines
				// shown as \n, for example "Canvas/Title: Hello". Then it lists every enabled
				// InputField that has text, with the text in brackets.
				return Lines(EngineHost.AllObjects().Where(o => o.activeInHierarchy)
					.SelectMany(o => o.GetComponents<Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text))
					.Select(t => PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"))
					.Concat(EngineHost.AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<InputField>())
						.Where(f => f.enabled && f.text != "").Select(f => PathOf(f.transform) + ": [" + f.text + "]")));
			case "show":
				Transform root = Find(w[1]).transform;
				// Lists the named object and every active object below it, each with its position
				// printed by Vector3.ToString to one decimal per axis.
				return Lines(EngineHost.AllObjects().Where(o => o.activeInHierarchy && IsUnder(o.transform, root))
					.Select(o => PathOf(o.transform) + " " + o.transform.position));
			default:
				return "unknown command: " + line + "\n";
		}
	}

	static string Call(GameObject obj, string target, string arg)
	{
		// The target is "Type.Method". The component is matched by its type's short name, and the
		// method by name and by its parameter count: one if an argument was given, none otherwise.
		// First throws when nothing matches.
		string[] cm = target.Split('.');
		Component com = obj.GetComponents<Component>().First(c => c.GetType().Name == cm[0]);
		MethodInfo m = com.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.First(x => x.Name == cm[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
		object[] args = arg == null ? new object[0] : new[] { Arg(m.GetParameters()[0].ParameterType, arg) };
		object result = m.Invoke(com, args);
		EngineHost.Frame();
		// The frame runs after the call, so its effects show before the next command. A null or
		// void result prints nothing, and any other result prints its ToString and a newline.
		return result == null ? "" : result + "\n";
	}

	static object Arg(Type type, string arg)
	{
		// A GameObject parameter is looked up by path and an enum by member name. Anything else
		// goes through Convert with the invariant culture, so "0.5" always reads as one half.
		if (type == typeof(GameObject))
		{
			return Find(arg);
		}
		return type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	// A path may pick one of several same-named objects: "Grid/Button(Clone)#23/Text" is the 23rd.
	static GameObject Find(string path)
	{
		GameObject obj = path.Contains('#') ? Nth(path) : GameObject.Find(path);
		if (obj == null)
		{
			throw new ArgumentException("no active object " + path);
		}
		return obj;
	}

	static GameObject Nth(string path)
	{
		// For "Grid/Button(Clone)#23/Text", p[0] is "Grid/Button(Clone)", rest[0] is "23" and
		// rest[1] is "Text". The method picks the 23rd active object, in AllObjects order, whose
		// path ends in p[0]. The leading "/" added on both sides keeps "Button" from matching
		// "BigButton". An index of 0 or past the count gives null.
		string[] p = path.Split('#', 2);
		string[] rest = p[1].Split('/', 2);
		GameObject obj = EngineHost.AllObjects().Where(o => o.activeInHierarchy && ("/" + PathOf(o.transform)).EndsWith("/" + p[0]))
			.ElementAtOrDefault(int.Parse(rest[0]) - 1);
		if (obj != null && rest.Length > 1)
		{
			Transform t = obj.transform.Find(rest[1]);
			obj = t == null ? null : t.gameObject;
		}
		return obj;
	}

	static bool IsUnder(Transform t, Transform root)
	{
		// The walk starts at t itself, so an object counts as under itself and show lists the root
		// too.
		for (; t != null; t = t.parent)
		{
			if (t == root)
			{
				return true;
			}
		}
		return false;
	}

	public static string PathOf(Transform t)
	{
		// Builds the path recursively from the scene root down, for example "Canvas/Panel/Text".
		// Same-named siblings get equal paths, which is what the '#' form chooses among.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static string Lines(IEnumerable<string> lines)
	{
		// Every line ends with \n, the last included, and no lines give an empty string.
		StringBuilder sb = new StringBuilder();
		foreach (string l in lines)
		{
			sb.Append(l).Append('\n');
		}
		return sb.ToString();
	}
}
