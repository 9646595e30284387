/*
 * On Awake, sets the frame rate, the quality level and shader warmup. It loads scenes by name and
 * fires the fade trigger once the splash screen has gone.
 */
using System;
using UnityEngine;

public class LoadSceneScript : MonoBehaviour {
	public Animator animator;

	public void loadScene(String sceneName) {
		Application.LoadLevel(sceneName);
	}

	void Awake() {
		Application.targetFrameRate = 60;

		int resolution = Screen.currentResolution.width * Screen.currentResolution.height;
		// Below this pixel count, the quality level named "HalfRes" is selected if such a level
		// exists.
		if (resolution < 786432) {
			int l = QualitySettings.names.Length;
			for (int i = 0; i < l; ++i) {
				String quality = QualitySettings.names[i];
				if (quality.Equals("HalfRes")) {
					QualitySettings.SetQualityLevel(i, true);
					break;
				}
			}
		}
		Shader.WarmupAllShaders();

	}

	void Update() {
		if (!Application.isShowingSplashScreen) {
			animator.SetTrigger ("fade");
		}
	}
}
