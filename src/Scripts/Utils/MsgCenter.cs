using UnityEngine;
using Common.Log;
using Common.Check;
using SP = GameDefs;

public interface MessangerGameMesageReceiver
{
    void receiveMessage( MessangerGameMessage message );
}
