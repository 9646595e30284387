using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Stands for the main menu's animation curves, which the stand-in's Animator has no data for: while the menu is cleared
// for a game (state MainMenu_Clear) its panels are hidden; the step-ins and step-outs bring in the parts of their screen
// (screens) and take out those of the others, the summary's step-in takes out the carousels of its level screen and its
// step-out brings that screen back; the summary shows only from its step-in to its step-out;
// the summary's step-in starts with the play-next button off (the menu turns it on when the next level can be played)
// and its stars and stamps hidden, each showing in its own step-in state.
// What the scripts themselves hid stays hidden.
public class MainMenuAnimationCurves : MonoBehaviour {
	public Animator animator;
	public GameObject[] panels;
	public GameObject summary;
	public Dictionary<string, GameObject[]> screens; // Main, Islands, Environment1..4 (the levels of an island), Arcade
	public GameObject[] carousels;

	private string screen = "Main";

	private List<GameObject> hidden = new List<GameObject>();
	private static readonly string[] summarySteps = { "MainMenu_SummaryStepInStar1", "MainMenu_SummaryStepInStar2", "MainMenu_SummaryStepInStar3", "MainMenu_SummaryStepInLeftStamp", "MainMenu_SummaryStepInRightStamp" };

	void LateUpdate() {
		string state = Engine.StateName(animator);
		// States that name no screen (summary, clear) keep the last one, so the summary's step-out
		// returns to its level screen.
		screen = screenOf(state) ?? screen;
		// SummaryStepStart and the SummaryStepIn states count as step-in; both step-outs do not.
		bool summaryStepIn = state.StartsWith("MainMenu_SummaryStep") && !state.StartsWith("MainMenu_SummaryStepOut");
		foreach (GameObject panel in panels) {
			// A panel in no screen shows everywhere; a listed one shows only on its own screen,
			// and a carousel not during a summary step-in. screens must hold every name screenOf
			// returns.
			bool onScreen = !screens.Values.Any(parts => parts.Contains(panel)) || (screens[screen].Contains(panel) && !(summaryStepIn && carousels.Contains(panel)));
			show(panel, state != "MainMenu_Clear" && onScreen);
		}
		show(summary, summaryStepIn);
		SceneNodeMainMenuNode menu = GetComponent<SceneNodeMainMenuNode>();
		GameObject[] shownInSteps = { menu.starsNodes[0], menu.starsNodes[1], menu.starsNodes[2], menu.summaryLeftStampNode.gameObject, menu.summaryRightStampNode.gameObject };
		for (int i = 0; i < shownInSteps.Length; i++) {
			// At SummaryStepStart all five hide; in each step-in state only its own one shows;
			// every other state leaves them as they are.
			if (state == "MainMenu_SummaryStepStart" || state == summarySteps[i]) {
				GameUtils.setVisibility(shownInSteps[i].transform, state == summarySteps[i]);
			}
		}
		if (state == "MainMenu_SummaryStepStart") {
			menu.summaryPlayNextButton.enabled = false;
		}
	}

	// the screen a state brings in; null for the summary's and clearing states, which keep the last level screen
	private static string screenOf(string state) {
		if (state == "MainMenu_Idle" || state == "puzzleStepOut" || state == "arcadeStepOut") return "Main";
		if (state == "puzzleStepIn" || state.StartsWith("environmentStepOut_")) return "Islands";
		// Takes all the rest of the name: environmentStepIn_2 gives Environment2.
		if (state.StartsWith("environmentStepIn_")) return "Environment" + state.Substring("environmentStepIn_".Length);
		// Takes one character: a MainMenu_Environment3 state gives Environment3, so only
		// environments 1 to 9 can be named.
		if (state.StartsWith("MainMenu_Environment")) return "Environment" + state["MainMenu_Environment".Length];
		if (state == "arcadeStepIn" || state == "MainMenu_ArcadeStepIn") return "Arcade";
		return null;
	}

	private void show(GameObject panel, bool shown) {
		// Only panels hidden here are shown again; each is listed once, since only active panels
		// are added.
		if (!shown && panel.activeSelf) {
			panel.SetActive(false);
			hidden.Add(panel);
		} else if (shown && hidden.Remove(panel)) {
			panel.SetActive(true);
		}
	}
}
