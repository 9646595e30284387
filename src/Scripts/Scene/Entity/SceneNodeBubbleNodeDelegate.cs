/*
 * Callbacks received when a bubble node pops, flies or collides, each with that node.
 */
using UnityEngine;
using SP = GameDefs;

public interface SceneNodeBubbleNodeDelegate
{
    void bubbleNodeDidPop( SceneNodeBubbleNode node );
    void bubbleNodeDidFly( SceneNodeBubbleNode node );
    void bubbleNodeDidCollide( SceneNodeBubbleNode node );
}
