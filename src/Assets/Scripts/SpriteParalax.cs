using UnityEngine;

public class SpriteParalax : MonoBehaviour {

	public float speed; //in units per second
	private float spriteWidth;

	// Use this for initialization
	void Start () {
		SpriteRenderer s = this.GetComponent<SpriteRenderer>();
		if (s != null) {
			if (s.sprite != null) {
				spriteWidth = s.sprite.bounds.size.x;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 newPosition = transform.position;
		newPosition.x += Time.deltaTime * this.speed;
		//Speed > 0 thus moving to [+], but sprite lefty part is at !(+)
		if (this.speed > 0) {
			if (newPosition.x > this.spriteWidth) {
				newPosition.x -= 2 * this.spriteWidth;
			}
		}
		//Opposite situation
		else if (this.speed < 0) {
			if (newPosition.x + this.spriteWidth < 0) {
				newPosition.x += 2 * this.spriteWidth;
			}
		}
		this.transform.position = newPosition;
	}
}
