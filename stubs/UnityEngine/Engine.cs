// Stand-in for the Unity engine (UnityEngine): Engine, the stand-in-only host calls (boot, frames, input, scenes, prefabs) and the life cycle behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

public static class Engine {
	public static float Step = 1f / 60f;
	public static float ClipLength = 0.5f;

	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<Object> destroyQueue = new List<Object>();
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
	internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
	static readonly Dictionary<(object, string), List<(string, object)>> animationEvents = new Dictionary<(object, string), List<(string, object)>>();
	static readonly Dictionary<(object, string), string> nextStates = new Dictionary<(object, string), string>();
	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	internal static string resourcesFolder;
	static int deferDepth;
	static bool prefabMode, inFrame;
	static string pendingLevel;
	internal static float time;
	internal static Vector3 mouse;
	internal static bool pressed, down, up;
	static bool pressedNext;
	internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
	static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

	public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => !o.asset && !o.destroyed).ToList(); } }
	public static List<string> SoundsPlayed { get; } = new List<string>();
	public static bool QuitRequested { get; internal set; }
	public static List<string> OpenedURLs { get; } = new List<string>();
	public static List<string> GUILabels { get; } = new List<string>();

	public static void Boot(string resourcesFolder, string prefsFile) {
		foreach (GameObject go in objects) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}
		objects.Clear(); destroyQueue.Clear(); scenes.Clear(); prefabs.Clear(); assets.Clear(); animationEvents.Clear(); nextStates.Clear();
		Engine.resourcesFolder = resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources");
		deferDepth = 0; prefabMode = inFrame = false; pendingLevel = null;
		time = 0f; mouse = Vector3.zero; pressed = down = up = pressedNext = false; keys.Clear(); keysNext.Clear();
		SoundsPlayed.Clear(); OpenedURLs.Clear(); GUILabels.Clear(); QuitRequested = false;
		LayerMask.Reset(); Random.Reset(); Physics2D.ignoredLayers.Clear();
		PlayerPrefs.Load(prefsFile);
	}

	public static void RegisterScene(string name, Action build) { scenes[name] = build; }
	public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }
	public static void AddAnimationEvent(Animator animator, string state, string method, object argument = null) {
		if (!animationEvents.TryGetValue((animator.key, state), out var list)) animationEvents[(animator.key, state)] = list = new List<(string, object)>();
		list.Add((method, argument));
	}
	// the little controller data the stand-in's Animator holds: at its end a state goes on to next (to itself: it loops)
	public static void AddStateTransition(Animator animator, string state, string next) { nextStates[(animator.key, state)] = next; }

	/// <summary>
	/// Never calls FixedUpdate, and steps 2D physics after Update; Unity calls FixedUpdate and runs
	/// physics before Update.
	/// </summary>
	public static void Frame() {
		inFrame = true;
		time += Step;
		down = pressedNext && !pressed; up = !pressedNext && pressed; pressed = pressedNext;
		keys = keysNext; keysNext = new HashSet<KeyCode>();
		var live = objects.Where(o => !o.asset).SelectMany(o => o.components.OfType<Behaviour>()).ToList();
		foreach (MonoBehaviour b in live.OfType<MonoBehaviour>())
			if (Runs(b) && !b.started) { b.started = true; Invoke(b, "Start"); }
		foreach (MonoBehaviour b in live.OfType<MonoBehaviour>()) if (Runs(b) && b.started) Invoke(b, "Update");
		Physics2D.Step();
		foreach (Animator a in live.OfType<Animator>()) if (Runs(a)) a.Advance(Step);
		foreach (MonoBehaviour b in live.OfType<MonoBehaviour>()) if (Runs(b) && b.started) Invoke(b, "LateUpdate");
		GUILabels.Clear();
		foreach (MonoBehaviour b in live.OfType<MonoBehaviour>()) if (Runs(b) && b.started) Invoke(b, "OnGUI");
		while (destroyQueue.Count > 0) {
			var queue = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in queue) DestroyNow(o, false);
		}
		inFrame = false;
		if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevel(level); }
	}

	public static void Run(float seconds) {
		for (int n = Math.Max(1, (int)Math.Ceiling(seconds / Step - 0.001f)); n > 0; n--) Frame();
	}

	public static void SetMouse(Vector3 screenPosition, bool pressed) { mouse = screenPosition; pressedNext = pressed; }
	public static void PressKey(KeyCode key) { keysNext.Add(key); }
	public static void ApplicationPause(bool paused) {
		foreach (GameObject go in SceneObjects)
			if (go.activeInHierarchy)
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) if (b.awoken) Invoke(b, "OnApplicationPause", paused);
	}
	public static void SetOnClick(UI.Button button, MonoBehaviour target, string method) { button.target = target; button.method = method; }
	public static string StateName(Animator animator) { return animator.state; } // for the player's dump
	public static Vector3 WorldToScreen(Vector3 world) {
		Vector3 cam = Camera.main.transform.position;
		return new Vector3((world.x - cam.x) * 100f + Screen.width / 2, (world.y - cam.y) * 100f + Screen.height / 2, world.z - cam.z);
	}

	// ---- life cycle, used by the rest of the stand-in ----

	static bool Runs(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy; }

	internal static void Created(GameObject go) { go.asset = prefabMode; objects.Add(go); }

	// Awake for the components of an object that is (now) active in the scene, and of its children
	internal static void Wake(GameObject go, bool children = true) {
		if (deferDepth > 0 || go.asset || go.destroyed || !go.activeInHierarchy) return;
		foreach (Component c in go.components.ToArray())
			if (!c.awoken && !c.destroyed) { c.awoken = true; Invoke(c, "Awake"); }
		if (children) foreach (Transform t in go.transform) Wake(t.gameObject);
	}

	static void Defer(Action action) {
		deferDepth++;
		try { action(); } finally { deferDepth--; }
		if (deferDepth == 0) foreach (GameObject go in objects.ToArray()) Wake(go, false);
	}

	internal static GameObject Prefab(string path) {
		if (!prefabs.TryGetValue(path, out var build)) return null;
		if (assets.TryGetValue(path, out var built)) return (GameObject)built;
		bool saved = prefabMode;
		prefabMode = true;
		GameObject go = null;
		try { Defer(() => go = build()); } finally { prefabMode = saved; }
		assets[path] = go;
		return go;
	}

	internal static void LoadLevel(string name) {
		if (inFrame) { pendingLevel = name; return; }
		foreach (GameObject go in SceneObjects)
			if (go.transform.parent == null && !go.keep) DestroyNow(go, false);
		Defer(scenes[name]);
	}

	/// <summary>
	/// Events fire only when a state's normalized time passes 1, whereas Unity fires animation
	/// events at the times set in their clips.
	/// </summary>
	internal static void AnimationEnded(Animator animator) {
		string state = animator.state;
		if (animationEvents.TryGetValue((animator.key, state), out var list))
			foreach (var e in list.ToArray()) animator.gameObject.SendMessage(e.Item1, e.Item2);
		if (animator.state == state && nextStates.TryGetValue((animator.key, state), out string next)) animator.Play(next);
	}

	internal static void DestroyNow(Object o, bool immediate) {
		if (o is null || o.destroyed) return;
		if (o is GameObject go) {
			foreach (Component c in go.components.ToArray()) if (c.awoken && !c.destroyed) Invoke(c, "OnDestroy");
			foreach (Transform t in go.transform) DestroyNow(t.gameObject, immediate);
			foreach (Component c in go.components) c.destroyed = true;
			go.transform.parent?.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
		} else if (o is Component c) {
			// A Transform is silently left alone; Unity refuses with an error message.
			if (c is Transform) return;
			if (c.awoken) Invoke(c, "OnDestroy");
			c.destroyed = true;
			c.go.components.Remove(c);
		} else o.destroyed = true;
	}

	internal static Object Copy(Object original) {
		GameObject source = original as GameObject ?? ((Component)original).gameObject;
		var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		Defer(() => {
			Clone(source, null, map).name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
		});
		return map[original];
	}

	static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
		var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
		go.SetActive(source.activeSelf);
		map[source] = go;
		Transform t = go.transform, st = source.transform;
		map[st] = t;
		t.localPosition = st.localPosition; t.localScale = st.localScale; t.localRotation = st.localRotation;
		if (parent != null) t.SetParent(parent, false);
		foreach (Component c in source.components.Skip(1)) {
			var copy = (Component)Activator.CreateInstance(c.GetType(), true);
			copy.go = go;
			go.components.Add(copy);
			map[c] = copy;
		}
		foreach (Transform child in st) Clone(child.gameObject, t, map);
		return go;
	}

	/// <summary>
	/// Copies every field, private ones too, and leaves arrays and lists of non-Unity values shared
	/// with the original. Unity's Instantiate copies only serialized fields and gives the copy its
	/// own arrays and lists.
	/// </summary>
	static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map) {
		for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(copy, MapValue(f.GetValue(source), map));
	}

	static object MapValue(object value, Dictionary<Object, Object> map) {
		if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
		if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
			Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
			for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
			return copy;
		}
		Type type = value?.GetType();
		if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0])) {
			var copy = (IList)Activator.CreateInstance(type);
			foreach (object item in (IList)value) copy.Add(MapValue(item, map));
			return copy;
		}
		return value;
	}

	// a method of a script found by name (any visibility, up the class chain to MonoBehaviour), or null
	internal static MethodInfo Method(Type type, string name) {
		if (methods.TryGetValue((type, name), out var found)) return found;
		for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
		return methods[(type, name)] = found;
	}

	/// <summary>
	/// An exception thrown by a script leaves Frame and reaches the host, whereas Unity logs it and
	/// goes on with the frame.
	/// </summary>
	internal static void Invoke(Component c, string name, object arg = null) {
		if (!(c is MonoBehaviour)) return;
		MethodInfo m = Method(c.GetType(), name);
		if (m == null) return;
		try { m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}
}

}
