/*
 * Keeps one persistent object that moves the game between menu, play and pause states by
 * activating scene roots and a target-tracking object. setGameState records the previous state and
 * then switches each SceneEnabler through enableComponent. That method fires enter and restore
 * callbacks, or exit and save callbacks, and passes both states to them. Awake destroys any second
 * copy, keeps the first across scene loads and starts in the menu state.
 */
using UnityEngine;

public class GameSceneEnabler : MonoBehaviour {
	
	public enum GameSceneState {
		StateInit,
		StateMenu,
		StateGame,
		StatePauseMenu
	};
	
	private GameSceneState state;
	private GameSceneState prevState;
	
	public SceneEnabler MainScene;
	public SceneEnabler MainMenu;
	public SceneEnabler GameScene;
	public SceneEnabler PauseMenu;
	public GameObject TargetTrackingComponent;
	
	private static GameSceneEnabler instance = null;
	public static GameSceneEnabler Instance
	{
		get { return instance; }
	}
	
	void Awake() {
		// A second copy destroys its whole GameObject and stops, so Instance keeps pointing at the
		// first one.
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		}
		
		instance = this;
		
		DontDestroyOnLoad(this.gameObject);
		
		this.setGameState(GameSceneState.StateMenu);
	}
	
	public void setGameState(GameSceneState state) {
		// The old state is kept before it is overwritten so the callbacks see both; on the first
		// call from Awake the old state is the enum default, StateInit.
		this.prevState = this.state;
		this.state = state;
		
		switch (state) {
		case GameSceneState.StateGame:
			this.enableComponent(MainScene, false);
			this.enableComponent(MainMenu, false);
			this.enableComponent(GameScene, true);
			this.enableComponent(TargetTrackingComponent, true);
			break;
		case GameSceneState.StateMenu:
			this.enableComponent(MainScene, true);
			this.enableComponent(MainMenu, true);
			this.enableComponent(GameScene, false);
			this.enableComponent(TargetTrackingComponent, false);
			PauseMenu.GetComponent<Animator>().Play ("GamePauseMenu_Idle");
			break;
		case GameSceneState.StatePauseMenu:
			this.enableComponent(MainScene, false);
			this.enableComponent(MainMenu, false);
			this.enableComponent(GameScene, true);
			this.enableComponent(TargetTrackingComponent, false);
			break;
		}	
	}
	
	private void enableComponent(GameObject component, bool enabled) {
		if (component != null) {
			component.SetActive (enabled);
		}
	} 
	
	private void enableComponent(SceneEnabler component, bool enabled) {
		if (component != null) {
			// Unchanged components are skipped, so callbacks fire only on real transitions: going
			// from game to pause, GameScene stays enabled and gets no new callbacks.
			if (enabled == component.SceneEnabled) 
				return;
			
			// enable it manually in this instance
			component.SceneEnabled = enabled;

			if (enabled) {
				component.onEnter (Instance, component.gameObject.name, prevState, this.state);
			} else {
				component.onExit (Instance, component.gameObject.name, prevState, this.state);
				component.onSaveState (Instance, component.gameObject.name, prevState, this.state);
			}
			
			if (enabled == true) {
				component.onRestoreState (Instance, component.gameObject.name, prevState, this.state);
			}
		}
	}
}
