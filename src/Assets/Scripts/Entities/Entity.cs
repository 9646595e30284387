/*
 * Base for entities. EntityWorld uses the type string to find the creator for an entity.
 */
using UnityEngine;

public abstract class Entity {
	public abstract string EntityType { get; set; }
}
