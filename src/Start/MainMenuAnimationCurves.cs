using UnityEngine;
using System.Collections.Generic;

// Stands for the main menu's animation curves, which the stand-in's Animator has no data for: while the menu is cleared
// for a game (state MainMenu_Clear) its panels are hidden, and the summary shows only from its step-in to its step-out;
// the summary's step-in starts with the play-next button off (the menu turns it on when the next level can be played)
// and its stars and stamps hidden, each showing in its own step-in state.
// What the scripts themselves hid stays hidden.
public class MainMenuAnimationCurves : MonoBehaviour {
	public Animator animator;
	public GameObject[] panels;
	public GameObject summary;

	private List<GameObject> hidden = new List<GameObject>();
	private static readonly string[] summarySteps = { "MainMenu_SummaryStepInStar1", "MainMenu_SummaryStepInStar2", "MainMenu_SummaryStepInStar3", "MainMenu_SummaryStepInLeftStamp", "MainMenu_SummaryStepInRightStamp" };

	void LateUpdate() {
		string state = Engine.StateName(animator);
		foreach (GameObject panel in panels) {
			show(panel, state != "MainMenu_Clear");
		}
		show(summary, state.StartsWith("MainMenu_SummaryStepIn"));
		SceneNodeMainMenuNode menu = GetComponent<SceneNodeMainMenuNode>();
		GameObject[] shownInSteps = { menu.starsNodes[0], menu.starsNodes[1], menu.starsNodes[2], menu.summaryLeftStampNode.gameObject, menu.summaryRightStampNode.gameObject };
		for (int i = 0; i < shownInSteps.Length; i++) {
			if (state == "MainMenu_SummaryStepStart" || state == summarySteps[i]) {
				GameUtils.setVisibility(shownInSteps[i].transform, state == summarySteps[i]);
			}
		}
		if (state == "MainMenu_SummaryStepStart") {
			menu.summaryPlayNextButton.enabled = false;
		}
	}

	private void show(GameObject panel, bool shown) {
		if (!shown && panel.activeSelf) {
			panel.SetActive(false);
			hidden.Add(panel);
		} else if (shown && hidden.Remove(panel)) {
			panel.SetActive(true);
		}
	}
}
