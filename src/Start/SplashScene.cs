// The splash scene: a camera and the LoadSceneScript, whose "fade" state ends by loading the main scene.
using UnityEngine;

public static partial class GameStart
{
	static void buildSplashScene()
	{
		camera();
		GameObject splash = node("Splash", null, 0, 0);
		sprite("logo", splash, 0, 0);
		LoadSceneScript loader = splash.AddComponent<LoadSceneScript>();
		loader.animator = splash.AddComponent<Animator>();
		Engine.AddAnimationEvent(loader.animator, "fade", "loadScene", MainSceneName);
	}

	static Camera camera()
	{
		GameObject o = node("Main Camera", null, 0, 0);
		o.tag = "MainCamera";
		o.transform.position = new Vector3(0, 0, -10);
		return o.AddComponent<Camera>();
	}
}
