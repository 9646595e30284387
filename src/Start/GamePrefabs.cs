// The game prefabs (Resources.Load("Prefabs/...")): the four game scenes (HUD at the bottom, crossbow at y -4.3 so the
// 17-row stage reaches the top, shooting pad over the field above it), the Game, the bubble, the laser beam, the explosion,
// the score labels and the loading stripes; plus the physics layer matrix the game expects.
using UnityEngine;

public static partial class GameStart
{
	static void registerGamePrefabs()
	{
		for (int i = 0; i < GameDefs.GameEnvironmentsCount; i++) {
			// A fresh copy on each pass: the delegates run later, and if they all captured i they
			// would see GameEnvironmentsCount and index past the array.
			int env = i;
			string stripe = GameDefs.GameEnvironmentPauseMenuLoadingNodesFiles[i];
			Engine.RegisterPrefab("Prefabs/Scenes/" + GameDefs.GameEnvironmentFiles[i], delegate() { return gameScene(env); });
			// The stripe is named after the last path segment; a path with no '/' keeps its whole
			// text, since LastIndexOf gives -1.
			Engine.RegisterPrefab(stripe, delegate() { return loadingStripe(stripe.Substring(stripe.LastIndexOf('/') + 1)); });
		}
		Engine.RegisterPrefab("Prefabs/Game/Game", delegate() { return node("Game", null, 0, 0).AddComponent<Game>().gameObject; });
		Engine.RegisterPrefab("Prefabs/Game/LaserBeam", laserBeam);
		Engine.RegisterPrefab("Prefabs/Bubble/Bubble", bubble);
		Engine.RegisterPrefab("Prefabs/Bubble/Explosion", delegate() { return animated(sprite("Explosion", null, 0, 0).gameObject, "Explosion_Idle"); });
		Engine.RegisterPrefab("Prefabs/HUD/ScorePointsLabel", delegate() {
			SceneNodeTextWithOutlineNode t = outlineText("ScorePointsLabel", null, 0, 0);
			t.animator = animator(t.gameObject, "ScorePointsLabel_Idle");
			return t.gameObject;
		});
		Engine.RegisterPrefab("Prefabs/HUD/ScoreDropBonusPointsLabel", delegate() { return animated(labelText("ScoreDropBonusPointsLabel", null, 0, 101).gameObject, null); });
		Engine.RegisterPrefab("Prefabs/HUD/ScoreComboBonusPointsLabel", delegate() { return animated(labelText("ScoreComboBonusPointsLabel", null, 0, 101).gameObject, null); });
		layerMatrix();
	}

	// the contacts the game waits for: a flying bubble (Bullet) with the stage (its bubbles and the top barrier) and the
	// walls; stage bubbles with the bottom barrier (arcade). All else is off: Default (touch areas, frames), Dead (falling).
	static void layerMatrix()
	{
		// Pairs are tested only as earlier-then-later in this order, plus each layer with itself,
		// so an entry in the list below must name the earlier layer first (Stage-Bullet would
		// never match).
		string[] layers = { "Default", GameDefs.PhysicsLayerBullet, GameDefs.PhysicsLayerStage, GameDefs.PhysicsLayerWall, GameDefs.PhysicsLayerBarrier, GameDefs.PhysicsLayerDead };
		// The spaces around each pair stop it from matching inside a longer name. The names here
		// must equal the GameDefs layer names exactly.
		string on = " Bullet-Stage Bullet-Wall Stage-Barrier ";
		for (int i = 0; i < layers.Length; i++) {
			for (int j = i; j < layers.Length; j++) {
				if (!on.Contains(" " + layers[i] + "-" + layers[j] + " ")) {
					Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(layers[i]), LayerMask.NameToLayer(layers[j]), true);
				}
			}
		}
	}

	static GameObject animated(GameObject o, string state)
	{
		animator(o, state);
		return o;
	}

	static Rigidbody2D body(GameObject o, float gravity)
	{
		Rigidbody2D b = o.AddComponent<Rigidbody2D>();
		// Kinematic: physics does not move these bodies, so the gravity scale only counts if a
		// body is later made dynamic.
		b.isKinematic = true;
		b.gravityScale = gravity;
		return b;
	}

	static GameObject gameScene(int env)
	{
		string name = GameDefs.GameEnvironmentFiles[env];
		GameObject o = node(name, null, 0, 0);
		// The full 7.68 x 10.24 screen, which is 768 x 1024 design pixels at 100 per unit.
		box(o, 7.68f, 10.24f);
		SceneNodeGameSceneNode s = o.AddComponent<SceneNodeGameSceneNode>();
		s.identifier = env + 1;
		s.background = sprite("Background", o, 0, 0);
		s.background.sprite = blank("background_" + environmentNames[env], GameDefs.SpriteDesignedWidth, GameDefs.SpriteDesignedHeight);

		// stage, its barriers and decorations (Game.loadLevel puts them at the stage's top, 9.64 above the crossbow)
		s.stage = node("Stage", o, 0, 5.34f);
		box(s.stage, 7.68f, 1f);
		s.topBarrierNode = node("TopBarrier", o, 0, 5.34f);
		body(s.topBarrierNode, 0);
		// The offset lifts the 1-unit box so it spans y 5.34 to 6.34, wholly above the stage's top
		// line.
		box(s.topBarrierNode, 7.68f, 1f).offset = new Vector2(0, 0.5f);
		s.bottomBarrierNode = sprite("BottomBarrier", o, 0, -2.3f).gameObject;
		// On the Barrier layer only stage bubbles meet it, through the Stage-Barrier pair.
		s.bottomBarrierNode.layer = LayerMask.NameToLayer(GameDefs.PhysicsLayerBarrier);
		body(s.bottomBarrierNode, 0);
		box(s.bottomBarrierNode, 7.68f, 0.2f);
		s.topBarrierDecorationNode = sprite("TopBarrierDecoration", o, 0, 5.34f).gameObject;
		s.topBarrierDecorationAux1Node = sprite("TopBarrierDecorationAux1", o, -2.5f, 5.34f).gameObject;
		s.topBarrierDecorationAux2Node = sprite("TopBarrierDecorationAux2", o, 2.5f, 5.34f).gameObject;
		// Walls at x ±4.3 with 1-wide bodies put their inner faces at ±3.8, just inside the ±3.84
		// screen edges.
		s.leftWallNode = sprite("LeftWall", o, -4.3f, 0);
		s.leftWallBodyNode = wallBody(s.leftWallNode.gameObject);
		s.rightWallNode = sprite("RightWall", o, 4.3f, 0);
		s.rightWallBodyNode = wallBody(s.rightWallNode.gameObject);
		s.particleSystem = node("WallBounceParticles", o, 0, 0).AddComponent<ParticleSystem>();
		s.effectsNode = node("Effects", o, 0, 0);
		s.shootingSpaceNode = node("ShootingSpace", o, 0, 0);

		// the pad: press anywhere above the crossbow, drag to aim, release to shoot
		s.shootingPadNode = node("ShootingPad", o, 0, 0.45f);
		// Spans y -4.2 to 5.1: from just above the crossbow (-4.3) to just below the stage line
		// (5.34).
		box(s.shootingPadNode, 7.68f, 9.3f);
		s.shootingPadNode.AddComponent<TargetTrackingComponent>();

		s.crossbow = crossbow(o);

		// HUD along the bottom
		// the stripe's slides (level start, cleared, failed) take 2 s: the unused bubbles pop while "cleared" shows
		s.hudStripeNode = animated(sprite("HudStripe", o, 0, 0).gameObject, null);
		// A clip of ClipLength seconds played at speed ClipLength / 2 lasts 2 seconds, whatever
		// that length is.
		s.hudStripeNode.GetComponent<Animator>().speed = Engine.ClipLength / 2f;
		s.scoreNode = labelText("Score", o, -2.6f, -4.75f);
		s.scoreNode.setText("000000");
		GameObject counter = node("BubbleCounter", o, -1.3f, -4.6f);
		s.bubbleCounterNode = counter.AddComponent<SceneNodeBubbleCounterNode>();
		sprite("icon", counter, -0.3f, 0);
		s.bubbleCounterNode.textNode = font("text", counter, 0.2f, 0);
		s.bubbleCounterNode.animator = animator(counter, null);
		GameObject storage = node("PowerupStorage", o, 2.2f, -4.6f);
		storage.AddComponent<SpriteRenderer>();
		storage.AddComponent<CircleCollider2D>().radius = 0.45f;
		s.powerUpStorageNode = storage.AddComponent<SceneNodePowerupStorageNode>();
		s.powerUpStorageNode.callbackFuntionName = "onPowerupStorageSelected";
		// After the start state come state and event pairs: releasedAnimFinished fires at the end
		// of released.
		s.powerUpStorageNode.animator = animator(storage, "PowerupStorage_Idle", "released", "releasedAnimFinished");
		s.powerupClockAnimator = animator(sprite("PowerupClock", o, -3.2f, 4.6f).gameObject, null);
		s.pauseButton = button("ButtonPause", o, 3.3f, -4.75f, null, "onPauseSelected", 0.8f, 0.6f);
		return o;
	}

	static GameObject wallBody(GameObject wall)
	{
		GameObject b = node("Body", wall, 0, 0);
		body(b, 0);
		box(b, 1f, 12f);
		return b;
	}

	static SceneNodeCrossbowNode crossbow(GameObject parent)
	{
		GameObject o = node("Crossbow", parent, 0, -4.3f);
		SceneNodeCrossbowNode c = o.AddComponent<SceneNodeCrossbowNode>();
		c.positionAspectRatioScaler = o.AddComponent<PositionAspectRatioScaler>();
		c.shadowNode1 = sprite("Shadow1", o, -0.3f, -0.3f);
		c.shadowNode2 = sprite("Shadow2", o, 0.3f, -0.3f);
		SpriteRenderer bodySprite = sprite("Body", o, 0, 0);
		bodySprite.sprite = blank("crossbow_body", 80, 80);
		c.bodyNode = bodySprite.gameObject;
		c.leftArm = arm("LeftArm", c.bodyNode, -0.4f);
		c.rightArm = arm("RightArm", c.bodyNode, 0.4f);
		// 0.3 above the body's centre, level with the start of the main target line.
		c.shootingBubbleAnchorNode = node("ShootingBubbleAnchor", c.bodyNode, 0, 0.3f);
		c.targetLineRootNode = node("TargetLine", c.bodyNode, 0, 0);
		c.targetLineNode = targetLine("Line", c.targetLineRootNode, 0.3f);
		c.auxTargetLineNode = targetLine("AuxLine", c.targetLineRootNode, 0);

		// the next bubble, down left, and the area that swaps it with the shooting one
		c.nextShootingBubbleAnchorNode = node("NextShootingBubbleAnchor", o, -0.75f, -0.35f);
		// Same centre as the next bubble's anchor; the swap area is the 0.4-radius circle around
		// it.
		GameObject swap = node("SwapArea", o, -0.75f, -0.35f);
		swap.AddComponent<CircleCollider2D>().radius = 0.4f;
		c.swapBubbleListener = swap.AddComponent<CannonSwapBubbleListener>();
		c.arrowHintInactive = sprite("ArrowHintInactive", swap, 0.5f, 0);
		c.arrowHintActive = sprite("ArrowHintActive", swap, 0.5f, 0);
		return c;
	}

	static SceneNodeCrossbowArmNode arm(string name, GameObject parent, float x)
	{
		GameObject o = sprite(name, parent, x, 0.1f).gameObject;
		animator(o, "CrossbowArm_ArmRelease");
		return o.AddComponent<SceneNodeCrossbowArmNode>();
	}

	// 16 dots, 0.45 apart along its y
	static SceneNodeTargetLineNode targetLine(string name, GameObject parent, float y)
	{
		GameObject o = node(name, parent, 0, y);
		animator(o, null);
		SceneNodeTargetLineNode l = o.AddComponent<SceneNodeTargetLineNode>();
		l.aspectRatioChange = 1f;
		// Dots at 0.45, 0.9 … 7.2, so the line reaches 7.2 above its origin.
		for (int i = 1; i <= 16; i++) {
			sprite("Dot" + i, o, 0, i * 0.45f).sprite = blank("target_dot", 20, 20);
		}
		return l;
	}

	// a bubble: body, solid circle and layer on its root (bubblePhysics); the WobbleCollider child is on only in flight
	static GameObject bubble()
	{
		GameObject o = node("Bubble", null, 0, 0);
		SceneNodeBubbleNode b = o.AddComponent<SceneNodeBubbleNode>();
		b.bubbleSprite = o.AddComponent<SpriteRenderer>();
		b.bubbleSprite.sprite = blank("baloon_black", 68, 68);
		b.rbody = body(o, 0);
		b.circleCollider = o.AddComponent<CircleCollider2D>();
		// A 0.33 radius is 0.66 across, just under the 0.68 of the 68-pixel sprite at 100 per
		// unit.
		b.circleCollider.radius = 0.33f;
		b.bubblePhysics = o;
		// Sits beside the body, since contact handlers are given the helper of each body.
		o.AddComponent<PhysicsContactHelper>();
		b.animator = animator(o, null);
		GameObject wobble = node("WobbleCollider", o, 0, 0);
		// On the Bullet layer, so the trigger meets stage bubbles through the Bullet-Stage pair.
		wobble.layer = LayerMask.NameToLayer(GameDefs.PhysicsLayerBullet);
		b.wobbleCollider = wobble.AddComponent<CircleCollider2D>();
		b.wobbleCollider.radius = 0.3f;
		b.wobbleCollider.isTrigger = true;
		wobble.SetActive(false);
		b.gleamSprite = sprite("Gleam", o, 0, 0).gameObject;
		b.gleamSpriteAnimator = animator(b.gleamSprite, null);
		return o;
	}

	static GameObject laserBeam()
	{
		GameObject o = sprite("LaserBeam", null, 0, 0).gameObject;
		box(o, 7.68f, 0.3f);
		return o;
	}

	// the pause menu's loading stripe (triggers SlideIn, SlideOut)
	static GameObject loadingStripe(string name)
	{
		GameObject o = node(name, null, 0, 0);
		animator(o, null);
		sprite("stripe", o, 0, 0);
		return o;
	}
}
