// Stand-in for the Unity engine (UnityEngine): enums and small structs the scripts use (Unity's numbering).
namespace UnityEngine {

/// <summary>
/// Only Escape is defined in this stub, while Unity's KeyCode names every key, with Escape also 27.
/// </summary>
public enum KeyCode {
	Escape = 27
}

public enum RuntimePlatform {
	OSXEditor = 0,
	OSXPlayer = 1,
	WindowsPlayer = 2,
	WindowsEditor = 7,
	IPhonePlayer = 8,
	Android = 11,
	LinuxPlayer = 13,
	LinuxEditor = 16
}

public enum SystemLanguage {
	Arabic = 1,
	Chinese = 6,
	Dutch = 9,
	English = 10,
	French = 14,
	German = 15,
	Italian = 21,
	Japanese = 22,
	Polish = 27,
	Portuguese = 28,
	Russian = 30,
	Spanish = 34,
	Turkish = 37,
	ChineseSimplified = 40,
	ChineseTraditional = 41
}

public enum FilterMode {
	Point = 0
}

public enum TextureWrapMode {
	Clamp = 1
}

public enum TextAnchor {
	UpperLeft = 0
}

public struct Resolution {
	public int width { get; set; }
	public int height { get; set; }
}

public struct ContactPoint2D {
	public Vector2 point { get; internal set; }
}

}
