/*
 * Inherits everything from SceneEnabler and declares no members of its own.
 */
using UnityEngine;

public class SceneNodeMainSceneNode : SceneEnabler {
}
