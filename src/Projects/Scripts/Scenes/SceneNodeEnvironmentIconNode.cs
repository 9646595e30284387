/*
 * Holds the padlock and button references for an environment icon.
 */
using UnityEngine;

public class SceneNodeEnvironmentIconNode : MonoBehaviour
{
	public GameObject padlock;
	public ControlSpriteButton controlNode; 
}
