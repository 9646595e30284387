/*
 * Names what a stage contact touched: a bubble, the top, a barrier, a wobble collider or a
 * powerup.
 */
using UnityEngine;
using SP = GameDefs;

public enum StageContactInfoType
{
    StageContactInfoTypeContactWithBubble,
    StageContactInfoTypeContactWithTop,
    StageContactInfoTypeContactWithBarrier,
    StageContactInfoTypeContactWithWobbleCollider,
    StageContactInfoTypeContactWithPowerup
}
