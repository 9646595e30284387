/*
 * Sets up a side wall from its parameters. It puts the body object on the "Wall" layer, reads that
 * object's Rigidbody2D, and creates a SideWallBounceEffect holding the body, the particle system
 * and this entity, then activates it. Teardown deactivates the effect and drops the references.
 */
using System.Collections.Generic;
using UnityEngine;

public class SideWall : Entity, GameEntityPreparable {
	public SpriteRenderer node;

	public Rigidbody2D body;

	public global::UnityEngine.GameObject bodyNode;

	public SideWallBounceEffect bounceEffect;

	private string entityType;

	public override string EntityType
	{
		get
		{
			return "SideWall";
		}
		set
		{
			this.entityType = value;
		}
	}

	public SideWall()
	{
	}

	public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
	{
		this.node = (SpriteRenderer)parameters["node"];
		this.bodyNode = (global::UnityEngine.GameObject)parameters["bodyNode"];
		// The particle system is only handed to the bounce effect and is not kept as a field.
		global::UnityEngine.ParticleSystem particleSystem = (global::UnityEngine.ParticleSystem)parameters["bounceEffectParticleSystem"];
		this.bodyNode.layer = LayerMask.NameToLayer("Wall");
		this.body = this.bodyNode.GetComponent<Rigidbody2D>();
		this.bounceEffect = new SideWallBounceEffect();
		this.bounceEffect.body = this.body;
		this.bounceEffect.particleSystem = particleSystem;
		this.bounceEffect.entity = this;
		this.bounceEffect.activate();
	}

	public void unprepareUsingGame(Game game)
	{
		this.bounceEffect.deactivate();
		this.bounceEffect = null;
		this.bodyNode = null;
		this.node = null;
	}
}
