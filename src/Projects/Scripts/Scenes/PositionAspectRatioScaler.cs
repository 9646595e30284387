using UnityEngine;

// How much the screen's aspect ratio shrinks the layout made for the 768x1024 design screen (1 on it).
public class PositionAspectRatioScaler : MonoBehaviour {

	public float scaleAspectRatioChange {
		// Capped at 1: a 3:4 screen gives 0.75 / 0.75 = 1, and a 9:16 one gives 0.5625 / 0.75 =
		// 0.75.
		get { return Mathf.Min(1.0f, ((float)Screen.width / Screen.height) / ((float)GameDefs.SpriteDesignedWidth / GameDefs.SpriteDesignedHeight)); }
	}
}
