/*
 * Base behaviour whose virtual hooks receive GameSceneEnabler state changes. onEnter and onExit
 * only log, while onSaveState and onRestoreState remember this object's Animator state and apply
 * it again later. A save records the current layer-0 state hash and sets stateSaved. A restore
 * jumps to the end of that state and clears the flag, so each save allows at most one restore. A
 * separate list can record the active flags of all descendant objects and reapply them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneEnabler : MonoBehaviour {

	public bool SceneEnabled;
	
	private Animator animator;
	/// <summary>
	/// Short-name hash of the layer-0 state captured by saveState. It stays 0 until a save finds an
	/// Animator.
	/// </summary>
	protected int animatorStateNameHash = 0;

	private List<ObjectEnablerHandler> objectEnablers = new List<ObjectEnablerHandler>();
	private bool stateSaved = false;

	private class ObjectEnablerHandler
	{
		public GameObject obj;
		public bool enabled;

		public ObjectEnablerHandler(GameObject obj, bool enabled)
		{
			this.obj = obj;
			this.enabled = enabled;
		}
	}

	public virtual void onEnter(GameSceneEnabler enabler, String name, GameSceneEnabler.GameSceneState prevState, GameSceneEnabler.GameSceneState currentState) {
		Debug.Log("onEnter: " + name);
	}

	public virtual void onExit(GameSceneEnabler enabler, String name, GameSceneEnabler.GameSceneState prevState, GameSceneEnabler.GameSceneState currentState) {
		Debug.Log("onExit: " + name);
	}

	public virtual void onRestoreState(GameSceneEnabler enabler, String name, GameSceneEnabler.GameSceneState prevState, GameSceneEnabler.GameSceneState currentState) {
		Debug.Log("onRestoreState:" + name);
		if (this.stateSaved) {
			this.restoreState();
		}
	}

	public virtual void onSaveState(GameSceneEnabler enabler, String name, GameSceneEnabler.GameSceneState prevState, GameSceneEnabler.GameSceneState currentState) {
		Debug.Log("onSaveState:" + name);
		this.saveState();
	}

	private void restoreState() {
		if (!this.stateSaved) {
			return;
		}

		this.animator = this.gameObject.GetComponent<Animator>();
		if (this.animator != null) {
			// Playing at normalized time 1 jumps straight to the last frame of the saved state
			// instead of replaying it.
			this.animator.Play(this.animatorStateNameHash, 0, 1.0f);
		}

		this.stateSaved = false;
	}

	private void saveState() {
		this.animator = this.gameObject.GetComponent<Animator>();
		if (this.animator != null) {
			this.animatorStateNameHash = this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
			if (this.animator.GetCurrentAnimatorStateInfo(0).IsName("MainMenu_Clear")) {
				Debug.Log ("ANIMATOR SAVED NAME: CLEAR");
			} else if (this.animator.GetCurrentAnimatorStateInfo(0).IsName("MainMenu_Environment1StepIn")) {
				Debug.Log ("ANIMATOR SAVED NAME: ENV");
			}
		
		}

		// The flag is set even when there is no Animator, so a later restore still clears it.
		this.stateSaved = true;
	}

	void restoreEnablers() {
		foreach (ObjectEnablerHandler handler in this.objectEnablers) {
			handler.obj.SetActive(handler.enabled);
		}
	}

	/// <summary>
	/// Walks the hierarchy depth-first and records each child before that child's own children. The
	/// root itself is not recorded.
	/// </summary>
	void saveEnablers(Transform t) {
		foreach (Transform child in t) {
			this.objectEnablers.Add(new ObjectEnablerHandler(child.gameObject, child.gameObject.activeSelf));
			this.saveEnablers(child);
		}
	}
	
}
