/*
 * Single entry point for objects accepting MessangerGameMessage instances.
 */
using UnityEngine;
using SP = GameDefs;

public interface MessangerGameMesageReceiver
{
    void receiveMessage( MessangerGameMessage message );
}
