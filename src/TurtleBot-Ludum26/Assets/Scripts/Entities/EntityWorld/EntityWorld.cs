/*
 * Builds and tears down entities through creators keyed by an entity type string, and keeps a list
 * of every entity it has made. Making and unmaking both look the creator up by type, so a creator
 * must stay registered until all of its entities are unmade.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityWorld
{
	private Dictionary<string, EntityCreator> entityCreators;
	private List<Entity> entities;

	public static EntityWorld world()
	{
		EntityWorld world = new EntityWorld();
		world.entityCreators = new Dictionary<string, EntityCreator>();
		world.entities = new List<Entity>();

		return world;
	}

	public void registerEntityCreatorForEntityType(EntityCreator entityCreator, string entityType)
	{
		// Registering a type that already has a creator replaces that creator.
		entityCreators[entityType] = entityCreator;
	}

	public void unregisterAllEntityCreators()
	{
		entityCreators.Clear();
	}

	public Entity makeEntityWithType(string entityType, Dictionary<object, object> parameters)
	{
		// A type with no registered creator throws KeyNotFoundException here.
		EntityCreator creator = entityCreators[entityType];
		Entity entity = creator.makeEntityUsingParameters(parameters);

		entities.Add(entity);

		return entity;
	}

	public void unmakeEntity(Entity entity)
	{
		EntityCreator creator = entityCreators[entity.EntityType];
		creator.unmakeEntity(entity);

		entities.Remove(entity);
	}

	public void unmakeAllEntities()
	{
		int count = entities.Count;
		// Walks backwards because unmakeEntity removes from the list. For example, with three
		// entities it unmakes indices 2, 1 and 0, and each index is still valid when it is
		// reached.
		while (--count >= 0) {
			unmakeEntity(entities[count]);
		}
	}

	public List<Entity> allEntities()
	{
		// Returns the list itself, so callers see later changes and can change it themselves.
		return entities;
	}
}
