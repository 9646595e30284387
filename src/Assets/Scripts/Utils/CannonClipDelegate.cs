/*
 * Callback receiving the clip and the bubble type it pushed.
 */
using UnityEngine;

using SP = GameDefs;

public interface CannonClipDelegate
{
    void clipDidPushBubble( CannonClip clip, SP.BubbleType bubble );
}
