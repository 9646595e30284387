// Stand-in for the Unity engine (UnityEngine): Object, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Object {
	string objectName;
	internal bool destroyed;
	public virtual string name { get { return objectName; } set { objectName = value; } }

	public static bool operator ==(Object a, Object b) {
		bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
		return an || bn ? an && bn : ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }
	public static implicit operator bool(Object o) { return o != null; }
	public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
	public override int GetHashCode() { return base.GetHashCode(); }
	public override string ToString() { return name + " (" + GetType().Name + ")"; }

	public static Object Instantiate(Object original) { return Engine.Copy(original); }
	public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Copy(original); }
	public static void Destroy(Object obj) { if (obj != null) Engine.destroyQueue.Add(obj); }
	public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj, true); }
	public static void DontDestroyOnLoad(Object obj) {
		GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
		if (go != null) go.keep = true;
	}
}

public class Component : Object {
	internal GameObject go;
	internal bool awoken, started;
	public GameObject gameObject { get { return go; } }
	public Transform transform { get { return go.transform; } }
	public override string name { get { return go.name; } set { go.name = value; } }
	public string tag { get { return go.tag; } set { go.tag = value; } }
	public T GetComponent<T>() { return go.GetComponent<T>(); }
	public Component GetComponent(Type type) { return go.GetComponent(type); }
	public bool CompareTag(string tag) { return go.CompareTag(tag); }
	public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
}

public class Behaviour : Component {
	/// <summary>
	/// enabled is a plain field in this stub, so setting it runs no OnEnable or OnDisable, while in
	/// Unity it is a property whose change calls them.
	/// </summary>
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute {
}

}
