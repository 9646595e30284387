/*
 * Drives a help panel. Awake fills the version labels and replaces each assigned Text's content
 * with its localized form. Buttons call the web-view plugin bindings or open a link. Slide
 * animation callbacks deactivate and later reactivate the touch dispatcher, after which the panel
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneNodeMenuHelpNode : MonoBehaviour {
	
	public SceneNodeMainMenuNode menuNode;
	public Animator animator;
	public TouchDispatcher touchDispatcher;
	
	public Text[] texts;
	public Text gameVersion;
	public Text aatKitVersion;
	
	
	// Use this for initialization
	void Awake () {
		translate ();
	}
	
	void Start() {

	}
	
	private void translate() {
		if(aatKitVersion != null)
			aatKitVersion.text = AATKitBinding.GetVersion();
		if(gameVersion != null)
			gameVersion.text = Application.version;
		char[] delimiterChars = {';'};
		foreach(Text textComponent in texts) {
			string text = textComponent.text;
			// Text holds translation keys split by ';': "A;B" becomes the translated A in bold, a
			// line break, then the translated B. Chunks after the second are ignored, and text
			// without ';' is translated whole.
			string[] chunks = text.Split(delimiterChars);
			if (chunks.Length > 1) {
				textComponent.text = "<b>" + TextLocalizer.Instance.getTranslation(chunks[0]) + "</b>\n" + TextLocalizer.Instance.getTranslation(chunks[1]);
			} else {
				textComponent.text = TextLocalizer.Instance.getTranslation(chunks[0]);
			}
		}
	}
	
	public void buttonOkOnClick() {
		animator.SetTrigger ("slide");
	}
	
	public void buttonDrameRioOnClick() {
		Debug.Log ("dramerio clicked");
		Application.OpenURL ("http://www.studio.example");
	}
	
	public void buttonFBClicked() {
		Debug.Log ("fb button clicked");
		UnityWebViewPluginBindings.Instance.showFb();
	}
	
	public void buttonRTGOnClick() {
		Debug.Log ("rtg button clicked");
		UnityWebViewPluginBindings.Instance.rateNow ();
	}
	
	public void buttonShareOnClick() {
		Debug.Log ("share button clicked");
		UnityWebViewPluginBindings.Instance.showFbShare (TextLocalizer.Instance.getTranslation ("Share.Url"), TextLocalizer.Instance.getTranslation ("Share.Title"), TextLocalizer.Instance.getTranslation ("Share.Description"));
	}
	
	public void butttonFeedbackOnClick() {
		Debug.Log ("feedback button clicked");
		UnityWebViewPluginBindings.Instance.sendFeedback ();
	}
	
	public void slideInStart () {
		this.touchDispatcher.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Order matters: the dispatcher is reactivated and the menu state reset to None before this
	/// panel is destroyed and unused assets are released.
	/// </summary>
	public void slideOutFinished () {
		this.touchDispatcher.gameObject.SetActive (true);
		this.gameObject.SetActive (false);
		menuNode.menuState = SceneNodeMainMenuNode.MenuState.None;
		Destroy (this.gameObject);
		Resources.UnloadUnusedAssets ();
	}
	
}
