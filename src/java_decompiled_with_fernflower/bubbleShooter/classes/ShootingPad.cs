/*
 * Activates the TargetTrackingComponent found on the object passed as "node" after giving it the
 * game's messanger, and deactivates it on teardown.
 */
using System.Collections.Generic;

public class ShootingPad : Entity, GameEntityPreparable {
	private string entityType;

	public TargetTrackingComponent targetTrackingComponent;

	public override string EntityType
	{
		get
		{
			return "ShootingPad";
		}
		set
		{
			this.entityType = value;
		}
	}

	public ShootingPad()
	{
	}

	public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
	{
		global::UnityEngine.GameObject gameObject = (global::UnityEngine.GameObject)parameters["node"];
		// GetComponent returns null when the component is absent, so the next line then throws.
		this.targetTrackingComponent = gameObject.GetComponent<TargetTrackingComponent>();
		this.targetTrackingComponent.messanger = game.messanger;
		this.targetTrackingComponent.activate();
	}

	public void unprepareUsingGame(Game game)
	{
		this.targetTrackingComponent.deactivate();
	}
}
