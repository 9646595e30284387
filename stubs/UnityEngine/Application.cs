// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, QualitySettings, Shader, Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

public static class Time {
	/// <summary>
	/// Every frame lasts exactly Engine.Step, unlike Unity's measured frame time.
	/// </summary>
	public static float deltaTime { get { return Engine.Step; } }
	public static float time { get { return Engine.time; } }
}

public static class Input {
	public static Vector3 mousePosition { get { return Engine.mouse; } }
	public static bool GetMouseButton(int button) { return button == 0 && Engine.pressed; }
	public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.down; }
	public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.up; }
	public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	/// <summary>
	/// Returns true in the frame a key was pressed, same as GetKeyDown; Unity reports key-up in the
	/// frame the key is released.
	/// </summary>
	public static bool GetKeyUp(KeyCode key) { return Engine.keys.Contains(key); }
}

public static class Screen {
	/// <summary>
	/// Fixed sizes in this stub, whereas Unity reports the real screen or window.
	/// </summary>
	public static int width { get { return 768; } }
	public static int height { get { return 1024; } }
	public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
}

public static class Application {
	public static int targetFrameRate { get; set; } = -1;
	public static bool isShowingSplashScreen { get { return false; } }
	public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	public static string version { get { return "1.0"; } }
	public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
	[Obsolete("Use SceneManager.LoadScene")]
	public static void LoadLevel(string name) { Engine.LoadLevel(name); }
	public static void Quit() { Engine.QuitRequested = true; }
	public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }
}

public sealed class QualitySettings : Object {
	public static string[] names { get { return new[] { "Default" }; } }
	/// <summary>
	/// Ignored here; Unity switches the quality level.
	/// </summary>
	public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
}

public sealed class Shader : Object {
	public static void WarmupAllShaders() { }
}

public class AsyncOperation {
}

// assets: prefabs registered by the start, files of the resources folder as TextAssets, PNGs as Sprites
public static class Resources {
	public static Object Load(string path) { return Engine.Prefab(path) ?? (Object)LoadFile<Sprite>(path) ?? LoadFile<TextAsset>(path); }
	public static T Load<T>(string path) where T : Object {
		if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(TextAsset)) return LoadFile<T>(path);
		return Load(path) as T;
	}

	static T LoadFile<T>(string path) where T : Object {
		string key = typeof(T).Name + ":" + path;
		if (Engine.assets.TryGetValue(key, out var asset)) return (T)asset;
		string file = Path.Combine(Engine.resourcesFolder, path);
		string dir = Path.GetDirectoryName(file);
		if (typeof(T) == typeof(Sprite)) asset = File.Exists(file + ".png") ? LoadSprite(file + ".png") : null;
		else if (Directory.Exists(dir)) {
			string found = Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault(f => !f.EndsWith(".png"));
			if (found != null) asset = new TextAsset(File.ReadAllText(found)) { name = Path.GetFileName(file) };
		}
		if (asset != null) Engine.assets[key] = asset;
		return (T)asset;
	}

	static Sprite LoadSprite(string file) {
		byte[] header = new byte[24];
		using (var stream = File.OpenRead(file)) stream.Read(header, 0, 24);
		int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
		int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
		var texture = new Texture2D(width, height) { name = Path.GetFileNameWithoutExtension(file) };
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		sprite.name = texture.name;
		return sprite;
	}

	public static T[] LoadAll<T>(string path) where T : Object {
		string dir = Path.Combine(Engine.resourcesFolder, path);
		if (typeof(T) != typeof(Sprite) || !Directory.Exists(dir)) return new T[0];
		return Directory.GetFiles(dir, "*.png").OrderBy(f => f, StringComparer.Ordinal)
			.Select(f => LoadFile<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).ToArray();
	}

	public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
}

// kept in the prefs file given to Engine.Boot, one "type<TAB>key<TAB>value" line per key
public static class PlayerPrefs {
	static readonly Dictionary<string, object> values = new Dictionary<string, object>();
	static string file;

	internal static void Load(string prefsFile) {
		file = prefsFile;
		values.Clear();
		if (file == null || !File.Exists(file)) return;
		foreach (string line in File.ReadAllLines(file)) {
			string[] parts = line.Split('\t');
			if (parts.Length != 3) continue;
			string value = parts[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
			values[parts[1]] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
				: parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
		}
	}

	public static void Save() {
		if (file == null) return;
		File.WriteAllLines(file, values.Select(pair => (pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t" + pair.Key + "\t"
			+ Convert.ToString(pair.Value, CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")));
	}

	/// <summary>
	/// Each set rewrites the whole file at once, whereas Unity keeps values in memory until Save or
	/// quit.
	/// </summary>
	static void Set(string key, object value) { values[key] = value; Save(); }
	static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out var value) && value is T t ? t : defaultValue; }

	public static void SetInt(string key, int value) { Set(key, value); }
	public static void SetFloat(string key, float value) { Set(key, value); }
	public static void SetString(string key, string value) { Set(key, value); }
	public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
	public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
	public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	public static bool HasKey(string key) { return values.ContainsKey(key); }
	public static void DeleteKey(string key) { values.Remove(key); Save(); }
	public static void DeleteAll() { values.Clear(); Save(); }
}

}
