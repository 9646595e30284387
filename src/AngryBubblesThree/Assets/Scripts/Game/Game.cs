/*
 * Runs one level of the bubble game: it owns the entity world and the message bus, builds the
 * level's entities, times play and reports the outcome to its target. The calls must come in
 * order: prepare sets up the messenger, the world, the entity creators and the level parser;
 * loadLevel lays out the scene and creates the entities, with parser callbacks adding the bubbles;
 * startGame turns on Update; stopGame, unloadLevel and unprepare undo these steps in reverse. Each
 * frame, Update adds up whole seconds of unfrozen play and broadcasts an update-end message
 * carrying the frame time. receiveMessage turns game-over messages into a call on target and
 * freeze messages into a countdown.
 */
using System.Collections.Generic;
using UnityEngine;

/* Game is invoked by Sewers.cs then it does all the processing and game stuff.
 * The information is then passed to GameSceneController to display it graphically.
 */
public class Game : MonoBehaviour, MessangerGameMesageReceiver, ModulesGameLevelParserDelegate {

	/// <summary>
	/// receiveMessage calls gameDidFinishWithResult on this, so it must be set before any game-over
	/// message arrives.
	/// </summary>
	public GameDelegate target; // This is a generic Game delagate that is added in NodesScene which is the parent of Sewers which is the parent of Game lol.

	/// <summary>
	/// Created in prepare and set to null in unprepare; every entity in a level is made and unmade
	/// through it.
	/// </summary>
	public EntityWorld world;
	/// <summary>
	/// Counts only whole seconds, and only while no freeze is running; startGame resets it to zero.
	/// </summary>
	public int totalTimeInSeconds;
	/// <summary>
	/// When true, Update returns at once, so neither the clock nor the update-end message advances.
	/// Message delivery is not blocked.
	/// </summary>
	public bool paused;

	/// <summary>
	/// Its target is this object, so parsing a level calls back into the two level-parser methods
	/// below.
	/// </summary>
	private ModulesGameLevelParser levelParser;

	/// <summary>
	/// Maps the bubble type read from a level file to the type actually placed. It has one slot per
	/// BubbleType. It is the identity mapping except for mixable types, which shuffleBubbleColors
	/// permutes among themselves.
	/// </summary>
	private int[] levelBubbleColorMap;

	public SceneNodeGameSceneNode scene;
	private TopBarrier topBarrier;
	private BottomBarrier bottomBarrier;
	private Stage stage;
	private SideWall leftWall;
	private SideWall rightWall;
	private Canon cannon;
	private ShootingPad shootingPad;
	public GameMaster gameMaster;
	/// <summary>
	/// Set by levelParserDidReadBubblesCount while the level is parsed. loadLevel reads it
	/// afterwards to size the puzzle-mode clip, so parsing must come before the clip is built.
	/// </summary>
	private int shootingBubblesCount;

	/// <summary>
	/// Holds the fraction of a second not yet moved into totalTimeInSeconds.
	/// </summary>
	private float totalTimeInSecondsAccum;

	/// <summary>
	/// A negative value means no freeze is running. startGame sets it to -1, and a freeze message
	/// sets it to a number of seconds that Update counts down.
	/// </summary>
	private float gameFreezeSecondsCounter;

	/// <summary>
	/// Gate set by startGame and cleared by stopGame, so Update does nothing before the game starts
	/// or after it stops.
	/// </summary>
	private bool updateGame;

	public Sprite[] stageSprites;

	/// <summary>
	/// Created in prepare; startGame, loadPowerup and Update all need it to be non-null.
	/// </summary>
	public MessangerGameMessanger messanger {
		get;
		private set;
	}

	void Update() {
		if (!updateGame)
			return;

		if (paused)
			return;

		float elapsedTime = Time.deltaTime;

		// Example: with an accumulator of 0.95 and a 0.35 s frame, it reaches 1.3; one second
		// moves to the total and 0.3 stays. An accumulator of exactly 1.0 waits until the next
		// frame because the test is strictly greater. Time that passes during a freeze is never
		// added.
		if (gameFreezeSecondsCounter < 0.0f) {
			totalTimeInSecondsAccum += elapsedTime;
			if (totalTimeInSecondsAccum > 1.0f) {
				float secondsToAdd = Mathf.Floor(totalTimeInSecondsAccum);
				totalTimeInSecondsAccum -= secondsToAdd;
				totalTimeInSeconds += (int)secondsToAdd;
			}
		} else {
			gameFreezeSecondsCounter -= elapsedTime;

			// In arcade mode the stage stops falling for as long as the counter stays at zero or
			// above. Falling turns back on in the frame where the countdown drops below zero.
			if (gameMaster.mode == GameDefs.GameMode.GameModeArcade) {
				stage.bubblesManager.stageFallEnabled = gameFreezeSecondsCounter < 0.0f;
			}
		}

		// The message is sent every frame that passes the gates, including frames during a freeze.
		// paramF1 carries that frame's delta time.
		MessangerGameMessage updateMessage = messanger.acquireResuseableMessage();
		updateMessage.type = GameMessages.MessageTypeUpdateEnd;
		updateMessage.paramF1 = elapsedTime;
		messanger.sendMessage(updateMessage);
	}

	public void prepare() {
		// The message type ids are set up before anything that might subscribe to them or send
		// them.
		GameMessages.GameMessageTypesInit();

		messanger = new MessangerGameMessanger();

		world = EntityWorld.world();

		// These names must match the type strings passed to makeEntityWithType in loadLevel; a
		// type that is not registered here cannot be created there.
		string[] entityTypes = {"Canon", "Bubble", "SideWall", "TopBarrier", "BottomBarrier", "Stage", "ShootingPad", "GameMaster"};
		foreach (string entityType in entityTypes) {
			world.registerEntityCreatorForEntityType(GameEntityCreator.creatorWithEntityType(entityType, this), entityType);
		}

		levelParser = ModulesGameLevelParser.levelParser();
		levelParser.target = this;
		// Sized to the number of bubble types so that any BubbleType cast to int is a valid index;
		// it is filled in shuffleBubbleColors.
		levelBubbleColorMap = new int[(int)GameDefs.BubbleType.BubbleTypesCount];
	}

	public void unprepare() {
		levelBubbleColorMap = null;
		levelParser = null;

		// Any entity still alive, for example because unloadLevel was never called, is destroyed
		// before the creators are unregistered. The message type ids are torn down last, after the
		// messenger has been dropped.
		List<Entity> entitiesToDelete = world.allEntities();
		if (entitiesToDelete.Count > 0) {
			world.unmakeAllEntities();
		}
		world.unregisterAllEntityCreators();
		world = null;
		messanger = null;

		GameMessages.GameMessageTypesDeinit();
	}

	public void loadLevel(string levelFileName, SceneNodeGameSceneNode gameSceneNode, GameDefs.GameMode gameMode) {
		scene = gameSceneNode;

		// Work out which sprite sheet we need for the background
		// So the cloning procedure can take the new sprite into account.
		stageSprites = SpriteTextureCache.Instance.Stage;

		// We assume below all tiles are square
		Sprite tilespr = GameUtils.getSpriteByName(stageSprites, "baloon_black");
		float bScaleRatio = scene.crossbow.positionAspectRatioScaler.scaleAspectRatioChange;
		// Bubble size in world units: the sprite's rect minus 2 pixels on each axis, scaled by the
		// crossbow's aspect ratio and divided by pixels per unit. For example, a 100-pixel tile
		// with a ratio of 1 and 100 pixels per unit gives 0.98.
		Vector2 bubbleSize = new Vector2( ((tilespr.rect.width-2) * bScaleRatio) / tilespr.pixelsPerUnit ,
		                                 ((tilespr.rect.height-2) * bScaleRatio) / tilespr.pixelsPerUnit);

		// Width is 11 columns of bubbles plus one tenth of a bubble width; height is 17 rows as
		// measured by GameUtils.
		Vector2 stageSize = new Vector2(GameUtils.widthOfRowBubbles(GameDefs.StageColumns, bubbleSize.x) + GameDefs.StagePaddingHorizonalInPercentOfBubbleWidth * bubbleSize.x, GameUtils.heightOfBubbles(GameDefs.StageRows, bubbleSize.y));

		float background9SliceCellHeight = 10.24f;
		Vector3 backgroundSizeAB = scene.background.sprite.bounds.size;
		// requiredShift is half of the background's height beyond 10.24 units, capped at (1 -
		// ratio) × 10.24 and never negative. For example, a 12.24-unit background with a ratio of
		// 0.9 gives min(1.0, 1.024) = 1.0; a ratio of 1 or more gives 0.
		float backgroundShortfall = (backgroundSizeAB.y - background9SliceCellHeight)/2.0f;
		float requiredShift = Mathf.Min(backgroundShortfall, (1.0f - bScaleRatio) * background9SliceCellHeight);
		requiredShift = Mathf.Max(0.0f,requiredShift);

		// The lowest y allowed for the HUD: the world point at the banner's height plus half of
		// 1.2 times the scaled height of the crossbow sprite.
		float minSpaceNeededAtTopOfScreenForHUD = scene.crossbow.bodyNode.GetComponent<SpriteRenderer>().sprite.rect.height*1.2f * bScaleRatio; // Some fudge factor so crossbow isn't too low on screen.
		Vector3 minBarrierPointAB = Camera.main.ScreenToWorldPoint(new Vector3(0,AATKit.Instance.BannerSize.y+minSpaceNeededAtTopOfScreenForHUD/2.0f));

		// The crossbow, bubble counter and power-up store are each moved up by requiredShift and
		// then clamped so that none ends up below minBarrierPointAB.y.
		Vector2 _crossbowPositionAB = (Vector2)scene.crossbow.transform.position;
		_crossbowPositionAB.y += requiredShift;
		_crossbowPositionAB.y = Mathf.Max(_crossbowPositionAB.y,minBarrierPointAB.y);
		scene.crossbow.transform.position = _crossbowPositionAB;

		// Adjust HUD here too.
		Vector2 _bubbleCounterNodePositionAB = (Vector2)scene.bubbleCounterNode.transform.position;
		_bubbleCounterNodePositionAB.y += requiredShift;
		_bubbleCounterNodePositionAB.y = Mathf.Max(_bubbleCounterNodePositionAB.y,minBarrierPointAB.y);
		scene.bubbleCounterNode.transform.position = _bubbleCounterNodePositionAB;

		Vector2 _powerUpStorageNodePositionAB = (Vector2)scene.powerUpStorageNode.gameObject.transform.position;
		_powerUpStorageNodePositionAB.y += requiredShift;
		_powerUpStorageNodePositionAB.y = Mathf.Max(_powerUpStorageNodePositionAB.y,minBarrierPointAB.y);
		scene.powerUpStorageNode.gameObject.transform.position = _powerUpStorageNodePositionAB;

		// Starts from the crossbow's y after the clamp above, adds requiredShift, then places the
		// stage's bottom one stage height further along; the decoration nodes share that y.
		float topBarrierY = scene.crossbow.gameObject.transform.position.y + requiredShift;
		float bottomBarrierY = topBarrierY + stageSize.y;
		float decorationBarrierY = bottomBarrierY;

		// Get node references defined in the scene
		
		// Move the background also
		Vector2 _backgroundAB = (Vector2)scene.background.transform.position;
		_backgroundAB.y += requiredShift;
		scene.background.transform.position = _backgroundAB;

		// Both the top barrier node and the stage node are set to bottomBarrierY.
		Vector2 _topBarrierNodeAB = (Vector2)scene.topBarrierNode.transform.position;
		_topBarrierNodeAB.y = bottomBarrierY;
		scene.topBarrierNode.transform.position = _topBarrierNodeAB;
		
		Vector2 _stageAB = (Vector2)scene.stage.transform.position;
		_stageAB.y = bottomBarrierY;
		scene.stage.transform.position = _stageAB;
		
		// Update wall widths, position
		float _wallWidthForwardHackAB = scene.GetComponent<BoxCollider2D>().size.x - stageSize.x;
		Vector2 _leftWallSizeAB = scene.leftWallBodyNode.GetComponent<BoxCollider2D>().size;
		_leftWallSizeAB.x = _wallWidthForwardHackAB;
		
		float _wallWidthBackHackAB = scene.GetComponent<BoxCollider2D>().size.x - stageSize.x;
		Vector2 _rightWallSizeAB = scene.rightWallBodyNode.GetComponent<BoxCollider2D>().size;
		_rightWallSizeAB.x = _wallWidthBackHackAB;
		
		Vector2 _topBarrierDecorationNodePositionAB = (Vector2)scene.topBarrierDecorationNode.transform.position;
		_topBarrierDecorationNodePositionAB.y = decorationBarrierY;
		scene.topBarrierDecorationNode.transform.position = _topBarrierDecorationNodePositionAB;
		
		Vector2 _topBarrierDecorationAux1NodePositionAB = (Vector2)scene.topBarrierDecorationAux1Node.transform.position;
		_topBarrierDecorationAux1NodePositionAB.y = decorationBarrierY;
		scene.topBarrierDecorationAux1Node.transform.position = _topBarrierDecorationAux1NodePositionAB;
		
		Vector2 _topBarrierDecorationAux2NodePositionAB = (Vector2)scene.topBarrierDecorationAux2Node.transform.position;
		_topBarrierDecorationAux2NodePositionAB.y = decorationBarrierY;
		scene.topBarrierDecorationAux2Node.transform.position = _topBarrierDecorationAux2NodePositionAB;
		
		// Each entity creator reads its settings from a dictionary keyed by these strings. The top
		// barrier tracks the stage node and is made visible only in arcade mode.
		Dictionary<object, object> topBarrierParam = new Dictionary<object, object>();
		topBarrierParam.Add("node", scene.topBarrierNode.gameObject);
		topBarrierParam.Add("trackedNode", scene.stage);

		topBarrier = (TopBarrier)world.makeEntityWithType("TopBarrier", topBarrierParam);
		if (gameMode == GameDefs.GameMode.GameModeArcade) {
			GameUtils.setVisibility(topBarrier.node.transform, true);
		}

		Dictionary<object, object> bottomBarrierParam = new Dictionary<object, object>();
		bottomBarrierParam.Add("node", scene.bottomBarrierNode.gameObject);
		// The bottom barrier is active only in arcade mode.
		bottomBarrierParam.Add("active", (gameMode == GameDefs.GameMode.GameModeArcade));

		bottomBarrier = (BottomBarrier)world.makeEntityWithType("BottomBarrier", bottomBarrierParam);

		Dictionary<object, object> stageParam = new Dictionary<object, object>();
		stageParam.Add("node", scene.stage);
		stageParam.Add("effectsNode", scene.effectsNode);
		stageParam.Add("bubbleSize", bubbleSize);
		stageParam.Add("stageColumnsCount", GameDefs.StageColumns);
		stageParam.Add("topBarrier", topBarrier);
		stageParam.Add("bottomBarrier", bottomBarrier);
		// The walls are created later in this method, so these entries hold whatever the fields
		// held before (null on a first load). The stage gets the new walls by direct assignment
		// after they are made.
		stageParam.Add("leftWall", leftWall);
		stageParam.Add("rightWall", rightWall);
		stageParam.Add("powerupStorage", scene.powerUpStorageNode);

		stage = (Stage)world.makeEntityWithType("Stage", stageParam);
		
		// The visible row limits are set before parsing, while the parser adds bubbles: both are
		// 11 in puzzle mode and 0 in arcade mode.
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			stage.bubblesManager.stageMinVisibleRows = GameDefs.StageMinRows;
			stage.bubblesManager.stageMaxVisibleRows = GameDefs.StageMinRows;
		} else {
			stage.bubblesManager.stageMinVisibleRows = 0;
			stage.bubblesManager.stageMaxVisibleRows = 0;
		}

		// The shuffle must come before parsing, because each bubble read from the level is
		// remapped through levelBubbleColorMap as it is added.
		shuffleBubbleColors();
		levelParser.parseLevelFromTMXFile(levelFileName);

		// After parsing, puzzle mode raises the maximum to 13 visible rows; arcade mode copies the
		// fall speed, fast-fall row limit and fast-fall multiplier into the stage.
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			stage.bubblesManager.stageMaxVisibleRows = GameDefs.StageMaxRows;
		} else {
			// arcade config
			stage.bubblesManager.adjustNodePositionOnRowCountChange = false;
			stage.bubblesManager.stageFallSpeed = GameDefs.StageArcadeFallSpeed;
			stage.bubblesManager.stageFastFallMaxRows = GameDefs.StageArcadeFastFallMaxRows;
			stage.bubblesManager.stageFastFallMultiplier = GameDefs.StageArcadeFastFallMultiplier;
		}

		// The stage node's y, already set to bottomBarrierY, becomes the height passed to both
		// walls.
		float stageTopHeight = stage.node.transform.position.y;

		Dictionary<object, object> leftWallParam = new Dictionary<object, object>();
		leftWallParam.Add("node", scene.leftWallNode);
		leftWallParam.Add("bodyNode", scene.leftWallBodyNode);
		leftWallParam.Add("bounceEffectParticleSystem", scene.particleSystem);
		leftWallParam.Add("height", stageTopHeight);

		leftWall = (SideWall)world.makeEntityWithType("SideWall", leftWallParam);

		Dictionary<object, object> rightWallParam = new Dictionary<object, object>();
		rightWallParam.Add("node", scene.rightWallNode);
		rightWallParam.Add("bodyNode", scene.rightWallBodyNode);
		rightWallParam.Add("bounceEffectParticleSystem", scene.particleSystem);
		rightWallParam.Add("height", stageTopHeight);

		rightWall = (SideWall)world.makeEntityWithType("SideWall", rightWallParam);
		stage.leftWall = leftWall;
		stage.rightWall = rightWall;

		// Place the side walls just outside the stage edges
		Vector2 wallSize = leftWall.bodyNode.GetComponent<BoxCollider2D>().size;
		leftWall.bodyNode.GetComponent<BoxCollider2D>().size = wallSize;
		// The left wall's inner edge goes at 0.99 times the negative half stage width, and the
		// right wall's at 1.01 times the positive half; each centre is pushed out by half its
		// collider width. For example, a 10-unit stage puts the edges at -4.95 and 5.05.
		float wallEdgeX = -stageSize.x / 2.0f * 0.99f;
		float wallHalfWidth = wallSize.x / 2.0f;
		Vector3 wallPosition = leftWall.node.transform.position;
		wallPosition.x = wallEdgeX - wallHalfWidth;
		leftWall.node.transform.position = wallPosition;

		wallSize = rightWall.bodyNode.GetComponent<BoxCollider2D>().size;
		rightWall.bodyNode.GetComponent<BoxCollider2D>().size = wallSize;
		wallEdgeX = stageSize.x / 2.0f * 1.01f;
		wallHalfWidth = wallSize.x / 2.0f;
		wallPosition = rightWall.node.transform.position;
		wallPosition.x = wallEdgeX + wallHalfWidth;
		rightWall.node.transform.position = wallPosition;

		Dictionary<object, object> cannonParam = new Dictionary<object, object>();
		cannonParam.Add("node", scene.crossbow);

		CannonClip clip = null;
		SceneNodeBubbleCounterNode bubbleCounterNode = null;

		// Puzzle mode uses a clip limited to the level's bubble count and starts the counter.
		// Arcade mode uses an unlimited clip, hides the counter and passes a null counter node to
		// the cannon.
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			clip = new CannonRandomClip(shootingBubblesCount) { StageGrid = stage.grid };
			bubbleCounterNode = scene.bubbleCounterNode;
			bubbleCounterNode.start();
		} else {
			clip = new CannonUnlimitedRandomClip() { stageGrid = stage.grid };
			GameUtils.setVisibility(scene.bubbleCounterNode.transform, false);
		}

		cannonParam.Add("clip", clip);
		cannonParam.Add("bubbleCounterNode", bubbleCounterNode);

		cannon = (Canon)world.makeEntityWithType("Canon", cannonParam);
		stage.canon = cannon;

		Dictionary<object, object> shootingPadParam = new Dictionary<object, object>();
		shootingPadParam.Add("node", scene.shootingPadNode);
		shootingPad = (ShootingPad)world.makeEntityWithType("ShootingPad", shootingPadParam);

		Dictionary<object, object> gameMasterParam = new Dictionary<object, object>();
		gameMasterParam.Add("cannon", cannon);
		gameMasterParam.Add("stage", stage);
		gameMasterParam.Add("sceneNode", scene);
		gameMasterParam.Add("scoreNode", scene.scoreNode);
		gameMasterParam.Add("mode", gameMode);
		gameMasterParam.Add("bubbleColorMap", levelBubbleColorMap);

		// GameMaster gets the same color map used while parsing. In arcade mode the end-of-game
		// bonus is turned off.
		gameMaster = (GameMaster)world.makeEntityWithType("GameMaster", gameMasterParam);
		if (gameMode == GameDefs.GameMode.GameModeArcade) {
			gameMaster.disableGameEndBonus = true;
		}

	}

	public void unloadLevel() {
		// Tears down the entities roughly in reverse order of creation; the scene node objects
		// themselves are not destroyed.
		world.unmakeEntity(gameMaster);
		gameMaster = null;
		world.unmakeEntity(shootingPad);
		shootingPad = null;
		world.unmakeEntity(cannon);
		cannon = null;
		world.unmakeEntity(leftWall);
		leftWall = null;
		world.unmakeEntity(rightWall);
		rightWall = null;

		// The grid's bubble list is copied before the stage is unmade, so the bubbles can still be
		// reached and destroyed afterwards.
		List<Bubble> bubblesToDelete = new List<Bubble>(stage.grid.gridBubbles);

		world.unmakeEntity(stage);
		stage = null;

		foreach (Bubble bubble in bubblesToDelete) {
			world.unmakeEntity(bubble);
		}

		world.unmakeEntity(bottomBarrier);
		bottomBarrier = null;
		world.unmakeEntity(topBarrier);
		topBarrier = null;

		scene = null;
	}

	/// <summary>
	/// Counters are reset before subscribing, and updateGame is set last, so the first Update
	/// starts from zero and is not frozen.
	/// </summary>
	public void startGame() {
		totalTimeInSeconds = 0;
		totalTimeInSecondsAccum = 0.0f;

		gameFreezeSecondsCounter = -1.0f;


		// Both subscriptions use priority 100; stopGame must remove them before the messenger is
		// dropped in unprepare.
		messanger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeGameOver, 100);
		messanger.subscribeReceiverForMessageTypeWithPriority(this, GameMessages.MessageTypeFreezeGameForXSeconds, 100);

		updateGame = true;
	}

	public void stopGame() {
		updateGame = false;
		messanger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeGameOver);
		messanger.unsubscribeReceiverForMessageType(this, GameMessages.MessageTypeFreezeGameForXSeconds);
	}

	public void pauseGame() {
		// This only gates Update; entities driven by messages other than update-end keep getting
		// them.
		paused = true;
	}

	public void resumeGame() {
		paused = false;
	}

	/// <summary>
	/// Rebuilds the map from scratch, so each level load gets a fresh permutation. With the current
	/// table, the eight plain colored balloons are shuffled among themselves and every other type
	/// maps to itself. With fewer than two mixable types, the map stays the identity.
	/// </summary>
	private void shuffleBubbleColors() {
		int numColor = 0;

		// initial one to one color mapping
		for (int i = 0; i < (int)GameDefs.BubbleType.BubbleTypesCount; i++) {
			// numColor equals i at each step, so this writes the identity mapping.
			levelBubbleColorMap[numColor] = i;
			numColor++;
		}

		numColor = 0;
		int numMixableTypes = 0;

		// count mixable bubble types
		for (int i = 0; i < (int)GameDefs.BubbleType.BubbleTypesCount; i++) {
			if (GameDefs.BubbleTypeInfos[i].participateInInitialMixing)
				numMixableTypes++;
		}

		numColor = 0;
		if (numMixableTypes > 1) {
			// get actual numbers of selected bubble kinds
			int[] mixArray = new int[numMixableTypes];
			for (int i = 0; i < (int)GameDefs.BubbleType.BubbleTypesCount; i++) {
				if (GameDefs.BubbleTypeInfos[i].participateInInitialMixing) {
					mixArray[numColor] = i;
					numColor++;
				}
			}

			// For example, if the shuffle puts the orange index in the black slot, every black
			// bubble in the level file is placed as orange.
			GameUtils.shuffleArrayI(mixArray);

			// shuffle them in level map
			numColor = 0;
			for (int i = 0; i < (int)GameDefs.BubbleType.BubbleTypesCount; i++) {
				if (GameDefs.BubbleTypeInfos[i].participateInInitialMixing) {
					levelBubbleColorMap[i] = mixArray[numColor];
					numColor++;
				}
			}
		}
	}

	public void loadPowerup(int selectedPowerup)
	{
		// Announces the chosen power-up by index in paramI1; prepare must have run so the
		// messenger exists.
		MessangerGameMessage message = messanger.acquireResuseableMessage();
		message.type = GameMessages.MessageTypePowerupChoosed;
		message.paramI1 = selectedPowerup;
		messanger.sendMessage(message);
	}

	// ModulesGameLevelParserDelegate selectors
		
	public void levelParserDidReadBubbleWithType(ModulesGameLevelParser levelParser, GameDefs.BubbleType bubbleType, int row, int column) {
		// The file's type is remapped first, so a level that asks for black may get any mixable
		// color, while stones, pins and power-ups stay as written.
		bubbleType = (GameDefs.BubbleType)levelBubbleColorMap[(int)bubbleType];
		Dictionary<object, object> bubbleParam = new Dictionary<object, object>();
		bubbleParam.Add("type", bubbleType);

		Bubble bubble = (Bubble)world.makeEntityWithType("Bubble", bubbleParam);

		stage.bubblesManager.addBubble(bubble, row, column);
	}
	public void levelParserDidReadBubblesCount(ModulesGameLevelParser levelParser, int bubblesCount) {
		// Only stored here; loadLevel reads it once parsing finishes.
		shootingBubblesCount = bubblesCount;
	}

	// MessangerGameMesageReceiver selector
	
	public void receiveMessage(MessangerGameMessage message) {
		// paramI1 is cast to GameResult, so 0 means the stage is resolved and 1 means no shooting
		// bubbles are left. Score, shots fired, elapsed seconds and the GameMaster log go to
		// target in one call.
		if (message.type == GameMessages.MessageTypeGameOver) {
			GameDefs.GameResult result = (GameDefs.GameResult)message.paramI1;
			target.gameDidFinishWithResult(this, result, gameMaster.score, gameMaster.scoreAux, cannon.firedBubblesCount, totalTimeInSeconds, gameMaster.log.ToArray());
		} else if (message.type == GameMessages.MessageTypeFreezeGameForXSeconds) {
			// The integer seconds become the countdown. A value of 0 still counts as frozen until
			// the next Update subtracts a frame's time and makes it negative.
			gameFreezeSecondsCounter = message.paramI1;
		}
	}
}
