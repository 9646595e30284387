/*
 * Lets an object configure itself from a parameter dictionary for a Game and undo it.
 */
using System.Collections.Generic;
using UnityEngine;
using SP = GameDefs;

public interface GameEntityPreparable
{
    void prepareUsingParameters( Dictionary<object, object> parameters, Game game );
    void unprepareUsingGame( Game game );
}
