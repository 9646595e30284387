/*
 * Logs the name and bounds size of this object's sprite once at start, as a debugging aid for
 * objects with a SpriteRenderer.
 */
using UnityEngine;

public class SpriteHelper : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Sprite sprite = GetComponent<SpriteRenderer>().sprite;

        Debug.Log("##### " + sprite.name + " #####");

        // Sprite bounds are in the sprite's local units, before the transform's scale is applied.
        Debug.Log("Bounds: " + sprite.bounds.size.x + " " + sprite.bounds.size.y);
	}
}
