// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): immediate GUI labels (kept in Engine.GUILabels) and the UI Text and Image.
namespace UnityEngine {

public static class GUI {
	public static void Label(Rect position, string text, GUIStyle style) { Engine.GUILabels.Add(text); }
}

public sealed class GUIStyle {
	public TextAnchor alignment;
	public int fontSize;
	public GUIStyleState normal = new GUIStyleState();
}

public class GUIStyleState {
	public Color textColor;
}

}

namespace UnityEngine.UI {

public class Text : MonoBehaviour {
	public string text;
}

public class Image : MonoBehaviour {
	public Sprite sprite;
	public void SetNativeSize() { }
}

}
