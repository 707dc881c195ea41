// Stand-in for the Unity engine's player loop and services: the frame (Awake, Start, FixedUpdate,
// triggers, Update, navigation, coroutines, LateUpdate, OnGUI, destroys, scene loads), Time, Input,
// PlayerPrefs (in memory), Resources, scenes (SceneManager, Application), Debug, Screen, GUI and the
// few calls the host (example/) makes through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
		internal static int frame, scene = -1, pendingScene = -1, building;
		internal static string click;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.isAsset && g.activeInHierarchy).ToList(); }

		static bool Runs(Component c)
		{
			var b = c as Behaviour;
			return !c.destroyed && !c.owner.isAsset && c.owner.activeInHierarchy && (b == null || b.enabled);
		}

		static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		// Sends a message; an exception is printed and the frame goes on, as in Unity.
		internal static void Call(Component c, string name, object arg = null)
		{
			var m = c is MonoBehaviour ? Method(c.GetType(), name) : null;
			if (m == null || (m.GetParameters().Length == 1) != (arg != null)) return;
			try
			{
				var result = m.Invoke(c, arg == null ? null : new[] { arg });
				if (result is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Host.Error(e.InnerException, c.GetType().Name + "." + name);
			}
		}

		static void Send(string name)
		{
			foreach (var c in components.ToList())
				if (c is MonoBehaviour && c.started && Runs(c)) Call(c, name);
		}

		internal static void AwakePending()
		{
			if (building > 0) return;
			foreach (var c in components.ToList())
				if (!c.awoken && !c.destroyed && !c.owner.isAsset && c.owner.activeInHierarchy)
				{
					c.awoken = true;
					Call(c, "Awake");
				}
		}

		// Runs to the next yield; false when the routine has ended.
		internal static bool Advance(Coroutine co)
		{
			co.frame = frame;
			if (!co.routine.MoveNext()) return false;
			// Only WaitForSeconds delays the routine; any other yielded value, WaitForEndOfFrame
			// and WaitForFixedUpdate included, resumes in the next frame's coroutine pass after
			// Update, unlike Unity, which resumes those at the end of the frame or after the
			// physics step.
			co.resumeAt = co.routine.Current is WaitForSeconds w ? frame * 0.02 + w.seconds - 1e-6 : 0;
			return true;
		}

		internal static void Frame()
		{
			frame++;
			Input.BeginFrame();
			AwakePending();
			foreach (var c in components.ToList())
				if (c is MonoBehaviour && c.awoken && !c.started && Runs(c))
				{
					c.started = true;
					Call(c, "Start");
				}
			// FixedUpdate runs exactly once per frame, just before Update, unlike Unity, where it
			// follows its own fixed timestep and can run zero or several times in one frame.
			Send("FixedUpdate");
			Physics.Triggers();
			Send("Update");
			foreach (var agent in components.OfType<AI.NavMeshAgent>().ToList())
				if (Runs(agent)) agent.Step();
			foreach (var co in coroutines.ToList())
			{
				if (!coroutines.Contains(co) || co.frame == frame || co.resumeAt > frame * 0.02) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				try
				{
					if (!Advance(co)) coroutines.Remove(co);
				}
				catch (Exception e)
				{
					coroutines.Remove(co);
					Host.Error(e, co.owner.GetType().Name + " coroutine");
				}
			}
			Send("LateUpdate");
			Send("OnGUI");
			click = null;
			foreach (var o in destroyQueue.ToList())
				Remove(o);
			destroyQueue.Clear();
			if (pendingScene >= 0) LoadNow(pendingScene);
			Input.EndFrame();
		}

		static void Remove(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var child in go.transform.children.ToList())
					Remove(child.gameObject);
				foreach (var c in go.components) c.destroyed = true;
				go.transform.Detach();
				go.destroyed = true;
				objects.Remove(go);
				components.RemoveAll(c => c.owner == go);
				coroutines.RemoveAll(c => c.owner.owner == go);
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				c.owner.components.Remove(c);
				components.Remove(c);
				coroutines.RemoveAll(x => x.owner == c);
			}
		}

		internal static void LoadNow(int index)
		{
			pendingScene = -1;
			foreach (var go in objects.Where(g => !g.isAsset && g.transform.parent == null).ToList())
				Remove(go);
			coroutines.Clear();
			scene = index;
			Host.Print("Scene " + index + " " + scenes[index].Key + " loaded");
			building++;
			try { scenes[index].Value(); }
			finally { building--; }
			AwakePending();
		}

		// A deep copy: every component's fields copied, references into the copied hierarchy pointed
		// at the copies, lists and arrays copied.
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			building++;
			GameObject copy;
			try
			{
				copy = CloneTree(original, null, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component src && !(src is Transform))
						for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
							foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
								f.SetValue(pair.Value, Remap(f.GetValue(src), map));
			}
			finally { building--; }
			copy.name = original.name + "(Clone)";
			copy.transform.localPosition = original.transform.position;
			copy.transform.localRotation = original.transform.rotation;
			AwakePending();
			return copy;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (var c in src.components.Where(c => !(c is Transform)))
				map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (var child in src.transform.children)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value is IDictionary dictionary && value.GetType().IsGenericType)
			{
				var copy = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry entry in dictionary) copy.Add(Remap(entry.Key, map), Remap(entry.Value, map));
				return copy;
			}
			return value;
		}
	}

	public static class Host
	{
		public static readonly List<string> Lines = new List<string>();
		public static readonly List<string> Errors = new List<string>();

		public static void Print(string line)
		{
			Lines.Add(line);
			Console.WriteLine(line);
		}

		// A script's exception: printed and kept, and the frame goes on, as in Unity.
		public static void Error(Exception e, string where)
		{
			Errors.Add(e.GetType().Name + ": " + e.Message + " (" + where + ")");
			Print(Errors.Last());
		}

		public static void Reset()
		{
			foreach (var go in Engine.objects) go.destroyed = true;
			foreach (var c in Engine.components) c.destroyed = true;
			Engine.objects.Clear();
			Engine.components.Clear();
			Engine.coroutines.Clear();
			Engine.destroyQueue.Clear();
			Engine.scenes.Clear();
			Engine.resources.Clear();
			Engine.frame = 0;
			Engine.scene = Engine.pendingScene = -1;
			Engine.click = null;
			PlayerPrefs.DeleteAll();
			Input.Reset();
			Lines.Clear();
			Errors.Clear();
		}

		public static void AddScene(string name, Action build) { Engine.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void LoadScene(int index) { Engine.LoadNow(index); }
		public static void Frame() { Engine.Frame(); }
		public static void Wait(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) Engine.Frame();
		}

		public static GameObject Asset(GameObject go)
		{
			go.isAsset = true;
			foreach (var child in go.transform.children) Asset(child.gameObject);
			return go;
		}

		public static GameObject Find(string path)
		{
			var names = path.Trim('/').Split(new[] { '/' }, 2);
			var root = Engine.objects.FirstOrDefault(g => !g.isAsset && g.transform.parent == null && g.name == names[0]);
			if (root == null || names.Length == 1) return root;
			var t = root.transform.Find(names[1]);
			return t == null ? null : t.gameObject;
		}

		public static void Click(string label) { Engine.click = label; }

		public static void Drop(GameObject from, GameObject to)
		{
			var data = new EventSystems.PointerEventData { pointerDrag = from };
			foreach (var handler in to.GetComponents<EventSystems.IDropHandler>())
				handler.OnDrop(data);
		}
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is always 0.02 and time is the frame count times 0.02, unlike Unity, where
		/// deltaTime is the measured time since the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return (float)(Engine.frame * 0.02); } }
	}

	public enum KeyCode { None, I }

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
		static HashSet<string> held = New(), before = New(), down = New(), up = New();
		static HashSet<string> New() { return new HashSet<string>(StringComparer.OrdinalIgnoreCase); }

		internal static void Reset() { axes.Clear(); held = New(); before = New(); down = New(); up = New(); }
		internal static void BeginFrame()
		{
			down = New(); down.UnionWith(held); down.ExceptWith(before);
			up = New(); up.UnionWith(before); up.ExceptWith(held);
		}
		internal static void EndFrame() { before = New(); before.UnionWith(held); }

		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool isDown) { if (isDown) held.Add(name); else held.Remove(name); }

		/// <summary>
		/// An axis the host never set reads 0, and a set value comes back exactly, unlike Unity,
		/// which throws for an axis or button missing from the input settings and smooths keyboard
		/// axes.
		/// </summary>
		public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0; }
		public static bool GetButton(string name) { return held.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }
		public static bool anyKey { get { return held.Count > 0; } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and are gone when the process ends, unlike Unity, which saves
		/// PlayerPrefs to disk.
		/// </summary>
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

		public static IEnumerable<string> Keys { get { return values.Keys.ToList(); } }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

		public static void Add(string path, GameObject prefab) { Engine.resources[path] = Host.Asset(prefab); }

		// Prefabs that the host registered; any sprite path gives a blank placeholder.
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite))
			{
				if (!sprites.TryGetValue(path, out var sprite)) sprites[path] = sprite = new Sprite { name = path };
				return sprite as T;
			}
			if (!Engine.resources.TryGetValue(path, out var prefab)) return null;
			return prefab as T ?? prefab.GetComponent<T>();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.scene; } }
		public static int levelCount { get { return Engine.scenes.Count; } }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		/// <summary>
		/// OpenURL and Quit only print a line, unlike Unity, which opens the link or closes the
		/// player.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }
		public static void Quit() { Host.Print("Application.Quit"); }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 600, unlike Unity, where it is the current height of the window in pixels.
		/// </summary>
		public static int height { get { return 600; } }
	}

	public static class GUI
	{
		public static void Box(Rect position, string text) { }
		// True in the OnGUI after the host clicked this label.
		public static bool Button(Rect position, string text) { return Engine.click == text; }
		public static bool Toggle(Rect position, bool value, string text) { return Engine.click == text ? !value : value; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get { return buildIndex < 0 ? "" : Engine.scenes[buildIndex].Key; } }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		// The load happens at the end of the frame.
		public static void LoadScene(int index) { Engine.pendingScene = index; }
		/// <summary>
		/// An unknown name gives index -1, which leaves pendingScene at -1, so nothing loads and
		/// nothing is logged, unlike Unity, which logs an error for a scene missing from the build.
		/// </summary>
		public static void LoadScene(string name) { LoadScene(Engine.scenes.FindIndex(s => s.Key == name)); }
		public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.scene }; }
	}
}
