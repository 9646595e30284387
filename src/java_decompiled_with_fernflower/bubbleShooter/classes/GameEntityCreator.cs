/*
 * Builds entities by type name with reflection and forwards preparation and teardown to them.
 * makeEntityUsingParameters resolves entityType with Type.GetType, calls the parameterless
 * constructor and then prepareUsingParameters with the stored game. unmakeEntity calls
 * unprepareUsingGame.
 */
using System;
using System.Collections.Generic;

public class GameEntityCreator : EntityCreator {
	private string entityType;

	private Game game;

	public static GameEntityCreator creatorWithEntityType(string entityType, Game game)
	{
		return new GameEntityCreator{ 
			entityType = entityType, 
			game = game
		};
	}

	public Entity makeEntityUsingParameters(Dictionary<object, object> parameters)
	{
		// Type.GetType returns null for a name it cannot resolve, and CreateInstance then throws.
		Entity entity = (Entity)Activator.CreateInstance(Type.GetType(this.entityType));
		((GameEntityPreparable)entity).prepareUsingParameters(parameters, this.game);
		return entity;
	}

	public void unmakeEntity(Entity entity)
	{
		((GameEntityPreparable)entity).unprepareUsingGame(this.game);
	}

	public GameEntityCreator()
	{
	}
}
