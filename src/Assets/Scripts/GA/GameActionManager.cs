using UnityEngine;
using System.Collections.Generic;

// Updates the game actions every frame. Made on first use; goes away with the scene, like its actions.
public class GameActionManager : MonoBehaviour {

	private static GameActionManager instance = null;
	public static GameActionManager Instance {
		get {
			if (instance == null) {
				instance = new GameObject("GameActionManager").AddComponent<GameActionManager>();
			}
			return instance;
		}
	}

	private List<GameAction> actions = new List<GameAction>();

	public void addAction(GameAction action) {
		action.markToRemove = false;
		if (!actions.Contains(action)) {
			actions.Add(action);
		}
	}

	public void removeAction(GameAction action) {
		action.markToRemove = true;
		actions.Remove(action);
	}

	void Update() {
		foreach (GameAction action in actions.ToArray()) {
			if (!action.markToRemove) {
				action.update(Time.deltaTime);
			}
		}
	}
}
