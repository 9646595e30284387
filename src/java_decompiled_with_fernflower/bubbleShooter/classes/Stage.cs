/*
 * Assembles the play field. Preparation reads the node, barriers, walls and powerup storage from
 * the parameters, then builds a StageGrid with the given column count and a StageBubblesManager
 * linked to the stage, barriers, messanger and storage. It also adds a StageGleamer component to
 * the node and creates an explosion cache and a hidden laser beam under the effects node. The
 * canon field is not set here. Teardown deactivates the gleamer, the powerup storage and the
 * bubbles manager, then clears the references.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Stage : Entity, GameEntityPreparable {
	public global::UnityEngine.GameObject node;

	public global::UnityEngine.GameObject effectsNode;

	public Canon canon;

	public TopBarrier topBarrier;

	public BottomBarrier bottomBariier;

	public SideWall leftWall;

	public SideWall rightWall;

	public StageGrid grid;

	public StageBubblesManager bubblesManager;

	public StageGleamer gleamer;

	public AnimatedNodeCache explosionCache;

	public global::UnityEngine.GameObject laserBeam;

	public SceneNodePowerupStorageNode powerupStorageNode;

	private string entityType;

	public override string EntityType
	{
		get
		{
			return "Stage";
		}
		set
		{
			this.entityType = value;
		}
	}

	public Stage()
	{
	}

	public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
	{
		int stageColumnsCount = (int)parameters["stageColumnsCount"];
		this.node = (global::UnityEngine.GameObject)parameters["node"];
		this.effectsNode = (global::UnityEngine.GameObject)parameters["effectsNode"];
		this.topBarrier = (TopBarrier)parameters["topBarrier"];
		this.bottomBariier = (BottomBarrier)parameters["bottomBarrier"];
		this.leftWall = (SideWall)parameters["leftWall"];
		this.rightWall = (SideWall)parameters["rightWall"];
		this.powerupStorageNode = (SceneNodePowerupStorageNode)parameters["powerupStorage"];
		// The storage gets its messanger here and is deactivated in unprepareUsingGame, but it is
		// not activated in this class.
		this.powerupStorageNode.messanger = game.messanger;
		this.grid = new StageGrid(stageColumnsCount, false);
		this.bubblesManager = new StageBubblesManager();
		this.bubblesManager.bubbleSize = (Vector2)parameters["bubbleSize"];
		this.bubblesManager.adjustNodePositionOnRowCountChange = true;
		this.bubblesManager.stage = this;
		this.bubblesManager.topBarrier = this.topBarrier;
		this.bubblesManager.bottomBarrier = this.bottomBariier;
		this.bubblesManager.messenger = game.messanger;
		this.bubblesManager.powerupStorage = this.powerupStorageNode;
		this.bubblesManager.activate();
		// AddComponent attaches a new StageGleamer to the node each time the stage is prepared.
		this.gleamer = this.node.AddComponent<StageGleamer>();
		this.gleamer.stage = this;
		this.gleamer.activate();
		this.explosionCache = new AnimatedNodeCache("Prefabs/Bubble/Explosion", this.effectsNode, 0);
		// Resources.Load resolves the path inside a Resources folder; if it returns null,
		// Instantiate throws.
		this.laserBeam = global::UnityEngine.Object.Instantiate(Resources.Load<global::UnityEngine.GameObject>("Prefabs/Game/LaserBeam"));
		this.laserBeam.transform.parent = this.effectsNode.transform;
		// The beam is parented under the effects node and starts hidden.
		GameUtils.setVisibility(this.laserBeam.transform, false);
	}

	public void unprepareUsingGame(Game game)
	{
		this.gleamer.deactivate();
		this.gleamer = null;
		this.powerupStorageNode.deactivate();
		this.powerupStorageNode = null;
		this.bubblesManager.deactivate();
		this.bubblesManager = null;
		this.grid = null;
		this.canon = null;
		this.topBarrier = null;
		this.bottomBariier = null;
		this.leftWall = null;
		this.rightWall = null;
		this.effectsNode = null;
		this.node = null;
	}
}
