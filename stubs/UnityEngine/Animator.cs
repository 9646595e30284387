// Stand-in for the Unity engine (UnityEngine): Animator whose only controller data are Engine.AddStateTransition's; a state is a name whose normalizedTime runs over Engine.ClipLength.
using System.Collections.Generic;

namespace UnityEngine {

public sealed class Animator : Behaviour {
	static readonly Dictionary<int, string> names = new Dictionary<int, string>();
	internal readonly object key = new object(); // names the animation events of this animator and of its Instantiate copies
	internal string state = "";
	float time;
	public float speed = 1f;

	public static int StringToHash(string name) {
		int hash = unchecked((int)2166136261);
		foreach (char c in name) hash = unchecked((hash ^ c) * 16777619);
		names[hash] = name;
		return hash;
	}

	public void Play(string stateName) { Play(stateName, -1, 0f); }
	public void Play(string stateName, int layer, float normalizedTime) { state = stateName; time = normalizedTime; }
	public void Play(int stateNameHash, int layer, float normalizedTime) {
		Play(names.TryGetValue(stateNameHash, out string name) ? name : stateNameHash.ToString(), layer, normalizedTime);
	}
	/// <summary>
	/// Plays the state named by the trigger at once, unless already in it. In Unity, a trigger only
	/// sets a parameter that the controller's transitions read.
	/// </summary>
	public void SetTrigger(string name) { if (state != name) Play(name); }
	public void ResetTrigger(string name) { }
	public bool IsInTransition(int layer) { return false; }
	public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state, time); }

	internal void Advance(float deltaTime) {
		float before = time;
		time += deltaTime * speed / Engine.ClipLength;
		if (before < 1f && time >= 1f) Engine.AnimationEnded(this);
	}
}

public struct AnimatorStateInfo {
	readonly string name;
	public float normalizedTime { get; }
	public int shortNameHash { get { return Animator.StringToHash(name ?? ""); } }
	internal AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }
	public bool IsName(string name) { return this.name == name; }
}

public class Motion : Object {
}

public sealed class AnimationClip : Motion {
}

}
