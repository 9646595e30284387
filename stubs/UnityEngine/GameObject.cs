// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in the scene or in a prefab.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool asset, keep;
	bool active = true;
	public int layer;
	public string tag = "Untagged";

	public GameObject() : this("New Game Object") { }
	public GameObject(string name) {
		this.name = name;
		Engine.Created(this);
		AddComponent<Transform>();
	}

	public Transform transform { get { return (Transform)components[0]; } }
	public GameObject gameObject { get { return this; } }
	public bool activeSelf { get { return active; } }
	public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

	public void SetActive(bool value) {
		active = value;
		if (value) Engine.Wake(this);
	}

	public T GetComponent<T>() {
		foreach (Component c in components) if (c is T t) return t;
		return default(T);
	}
	public Component GetComponent(Type type) {
		return components.Find(type.IsInstanceOfType);
	}
	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent(Type type) {
		Component c = (Component)Activator.CreateInstance(type, true);
		c.go = this;
		components.Add(c);
		Engine.Wake(this);
		return c;
	}

	/// <summary>
	/// Tags are only compared as strings here, so an undefined tag simply gives false, while Unity
	/// also logs an error for a tag that is not defined.
	/// </summary>
	public bool CompareTag(string tag) { return this.tag == tag; }

	public void SendMessage(string methodName) { SendMessage(methodName, null); }
	/// <summary>
	/// The options argument is ignored in this stub, while Unity with RequireReceiver logs an error
	/// when no component has the method.
	/// </summary>
	public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null); }
	public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value); }
	public void SendMessage(string methodName, object value) {
		foreach (Component c in components.ToArray()) Engine.Invoke(c, methodName, value);
	}

	public static GameObject Find(string name) {
		foreach (GameObject go in Engine.SceneObjects)
			if (go.name == name && go.activeInHierarchy) return go;
		return null;
	}
}

}
