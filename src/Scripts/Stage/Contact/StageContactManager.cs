using UnityEngine;
using Common.Check;
using Common.Log;
using SP = GameDefs;

public enum StageContactInfoType
{
    StageContactInfoTypeContactWithBubble,
    StageContactInfoTypeContactWithTop,
    StageContactInfoTypeContactWithBarrier,
    StageContactInfoTypeContactWithWobbleCollider,
    StageContactInfoTypeContactWithPowerup
}
