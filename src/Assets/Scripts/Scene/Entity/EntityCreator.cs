/*
 * Factory contract building an Entity from an untyped parameter dictionary, undone through
 * unmakeEntity.
 */
using System.Collections.Generic;
using SP = GameDefs;

public interface EntityCreator
{
    Entity makeEntityUsingParameters( Dictionary<object, object> parameters );
    void unmakeEntity( Entity entity );
}
