/*
 * Holds the button reference for an arcade environment icon.
 */
using UnityEngine;

public class SceneNodeEnvironmentArcadeIconNode : MonoBehaviour
{
	public ControlSpriteButton controlNode; 
}
