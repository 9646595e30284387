// Stand-in for the Unity engine (UnityEngine): Camera, renderers, sprites, textures, text and particles; no screen, they keep their values.
namespace UnityEngine {

public class Camera : Behaviour {
	public bool orthographic = true;
	/// <summary>
	/// This stub gives the first camera in the scene whatever its tag, while Unity's Camera.main is
	/// the first enabled camera tagged MainCamera.
	/// </summary>
	public static Camera main {
		get {
			foreach (GameObject go in Engine.SceneObjects) {
				Camera c = go.GetComponent<Camera>();
				if (c != null) return c;
			}
			return null;
		}
	}
	// orthographic, 100 pixels per unit, the screen centre on the camera
	public Vector3 ScreenToWorldPoint(Vector3 position) {
		Vector3 p = transform.position;
		return new Vector3(p.x + (position.x - Screen.width / 2) / 100f, p.y + (position.y - Screen.height / 2) / 100f, position.z);
	}
}

public class Renderer : Component {
	Material materialInstance;
	public bool enabled = true;
	public string sortingLayerName = "Default";
	public int sortingLayerID;
	public int sortingOrder;
	public Material material { get { return materialInstance ?? (materialInstance = new Material()); } set { materialInstance = value; } }
	public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
}

public sealed class SpriteRenderer : Renderer {
	public Sprite sprite;
	public Color color = new Color(1f, 1f, 1f, 1f);
	public override Bounds bounds {
		get {
			if (sprite == null) return base.bounds;
			Bounds b = sprite.bounds;
			Vector3 s = transform.lossyScale, c = b.center, size = b.size;
			// Only the centre is rotated here and the size is not, while Unity's renderer bounds
			// enclose the rotated sprite.
			return new Bounds(transform.position + transform.rotation * new Vector3(c.x * s.x, c.y * s.y, c.z * s.z),
				new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
		}
	}
}

public class Material : Object {
	public Texture mainTexture;
	public Vector2 mainTextureScale = new Vector2(1f, 1f);
	public Vector2 mainTextureOffset;
}

public class Texture : Object {
	public int width { get; protected set; }
	public int height { get; protected set; }
	public FilterMode filterMode { get; set; }
	public TextureWrapMode wrapMode { get; set; }
}

public sealed class Texture2D : Texture {
	readonly Color[] pixels;
	public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
	public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
	public void Apply() { }
}

public sealed class Sprite : Object {
	Vector2 pivot;
	public Rect rect { get; private set; }
	public Rect textureRect { get { return rect; } }
	public float pixelsPerUnit { get; private set; }
	public Texture2D texture { get; private set; }
	public Bounds bounds {
		get { return new Bounds(new Vector3((0.5f - pivot.x) * rect.width / pixelsPerUnit, (0.5f - pivot.y) * rect.height / pixelsPerUnit, 0f),
			new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
	}
	// pivot as a fraction of rect, as in Unity
	public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
		return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = 100f, name = "" };
	}
}

public sealed class TextMesh : Component {
	public string text;
}

public sealed class TextAsset : Object {
	public string text { get; private set; }
	public TextAsset(string text) { this.text = text; }
}

public sealed class ParticleSystem : Component {
	public bool isPlaying { get; private set; }
	public void Play() { isPlaying = true; }
	public void Stop() { isPlaying = false; }
	public void Clear() { }
}

}
