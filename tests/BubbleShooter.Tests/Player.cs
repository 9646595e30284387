// Input for the tests as the console player (example/Program.cs) gives it: boot the start, tap, drag, back key, wait.
using System.Linq;
using UnityEngine;
using Xunit;

public static class Player {
	// boots the start (PlayerPrefs in memory unless a file is given) and runs until the main menu is up
	public static void boot(string prefsFile = null) {
		GameStart.Boot(prefsFile);
		Engine.Run(1f);
	}

	// the last created active object of that name
	public static GameObject find(string name) {
		// null when no active object has that name; find<T> then fails on the null instead of
		// returning null
		return Engine.SceneObjects.LastOrDefault(o => o.activeInHierarchy && o.name == name);
	}

	public static T find<T>(string name) where T : Component {
		return find(name).GetComponent<T>();
	}

	// press and release on the centre of the object's collider
	public static void tap(string name) {
		GameObject o = find(name);
		Assert.True(o != null, "no active object " + name);
		Collider2D c = o.GetComponent<Collider2D>();
		// falls back to the transform position for objects without a collider
		tap(c != null ? c.bounds.center : o.transform.position);
	}

	public static void tap(float x, float y) {
		tap(new Vector3(x, y));
	}

	// a point a finger can touch: on the 7.68 x 10.24 screen; the player gives no other
	static Vector3 onScreen(Vector3 world) {
		Vector3 s = Engine.WorldToScreen(world);
		// the edges 0 and Screen.width/height count as on screen
		Assert.True(s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height, "off screen: " + world);
		return s;
	}

	static void tap(Vector3 point) {
		Vector3 s = onScreen(point);
		Engine.SetMouse(s, true);
		// one frame held down, so the press is seen before the release
		Engine.Frame();
		Engine.SetMouse(s, false);
		Engine.Run(0.5f);
	}

	// press, 10 moves of one frame each, release
	public static void drag(float x1, float y1, float x2, float y2) {
		Vector3 a = onScreen(new Vector3(x1, y1)), b = onScreen(new Vector3(x2, y2));
		Engine.SetMouse(a, true);
		Engine.Frame();
		// i runs 1..10, so the last move lands exactly on b and the release happens where the
		// finger already is
		for (int i = 1; i <= 10; i++) {
			Engine.SetMouse(Vector3.Lerp(a, b, i / 10f), true);
			Engine.Frame();
		}
		Engine.SetMouse(b, false);
		Engine.Run(0.5f);
	}

	public static void key() {
		Engine.PressKey(KeyCode.Escape);
		Engine.Run(0.5f);
	}

	public static void wait(float seconds) {
		Engine.Run(seconds);
	}
}
