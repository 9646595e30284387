/*
 * Empty component marking a crossbow arm; its Animator is driven by the crossbow node.
 */
using UnityEngine;

public class SceneNodeCrossbowArmNode : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
