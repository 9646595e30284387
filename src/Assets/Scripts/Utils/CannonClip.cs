using UnityEngine;
using Common.Check;
using Common.Log;

using SP = GameDefs;

public interface CannonClipDelegate
{
    void clipDidPushBubble( CannonClip clip, SP.BubbleType bubble );
}
