/*
 * Runs one round of play as a tree of game actions and keeps the score. Preparation connects a
 * logger, scoring and a powerup manager to the messanger, reads the mode, cannon, stage and scene
 * nodes from the parameters, then builds and runs the gameplay action. That action introduces the
 * stage, plays the level-start animation, enables input, then repeats turns until the grid is
 * cleared, the clip is empty or the stage hits the barrier. At that point the field action is
 * finished and replaced by a cleared or failed sequence that ends in a GameOver message. Teardown
 * finishes whichever action is running before deactivating the components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameMaster : Entity, GameEntityPreparable {
	public int score;

	/// <summary>
	/// Copy of score taken when a round is decided, before the cleared or failed sequence runs.
	/// </summary>
	public int scoreAux;

	public GameDefs.GameMode mode;

	/// <summary>
	/// When true, the cleared sequence skips firing the remaining clip bubbles and resetting the
	/// cannon rotation.
	/// </summary>
	public bool disableGameEndBonus;

	public List<string> log;

	public Canon cannon;

	public Stage stage;

	public SceneNodeGameSceneNode sceneNode;

	public SceneNodeTextWithLabelNode scoreNode;

	public GameMasterScoring scoring;

	public GamePowerupManager powerupManager;

	public GameLogger logger;

	private string entityType;

	/// <summary>
	/// The one top-level action currently running; each end-of-round branch finishes it and then
	/// overwrites it.
	/// </summary>
	private GameAction action;

	public override string EntityType
	{
		get
		{
			return "GameMaster";
		}
		set
		{
			this.entityType = value;
		}
	}

	public GameMaster()
	{
	}

	public void prepareUsingParameters(Dictionary<object, object> parameters, Game game)
	{
		this.score = 0;
		this.log = new List<string>();
		this.logger = new GameLogger();
		this.logger.log = this.log;
		this.logger.bubbleColorMap = (int[])parameters["bubbleColorMap"];
		this.logger.messenger = game.messanger;
		this.logger.activate();
		// The mode entry must be a boxed int; it is unboxed before being converted to GameMode.
		this.mode = (GameDefs.GameMode)((int)parameters["mode"]);
		this.cannon = (Canon)parameters["cannon"];
		this.stage = (Stage)parameters["stage"];
		this.sceneNode = (SceneNodeGameSceneNode)parameters["sceneNode"];
		this.scoreNode = (SceneNodeTextWithLabelNode)parameters["scoreNode"];
		this.scoring = new GameMasterScoring();
		this.scoring.gameMaster = this;
		this.scoring.messenger = game.messanger;
		this.scoring.activate();
		this.powerupManager = new GamePowerupManager();
		this.powerupManager.gameMaster = this;
		this.powerupManager.messenger = game.messanger;
		this.powerupManager.activate();
		// Built only after cannon, stage and sceneNode are set, because building reads sceneNode
		// (for example to fetch the hud stripe animator) and the delegates read all three.
		this.action = this.gameplayActionWithGame(game, this.mode);
		this.action.run();
	}

	public void unprepareUsingGame(Game game)
	{
		if (this.action != null)
		{
			// Only a running action is finished, so an action that has already ended is not
			// finished twice.
			if (this.action.running)
			{
				this.action.finish();
			}
			this.action = null;
		}
		this.powerupManager.deactivate();
		this.powerupManager = null;
		this.scoring.deactivate();
		this.scoring = null;
		this.scoreNode = null;
		this.sceneNode = null;
		this.stage = null;
		this.cannon = null;
		this.logger.deactivate();
		this.logger = null;
		this.log = null;
	}

	private GameAction gameplayActionWithGame(Game game, GameDefs.GameMode mode)
	{
		float duration = 0f;
		// Any mode other than arcade uses the puzzle introduction delay.
		if (mode == GameDefs.GameMode.GameModeArcade)
		{
			duration = GameDefs.StageIntroductionDelayArcade;
		}
		else
		{
			duration = GameDefs.StageIntroductionDelayPuzzle;
		}
		// Adapts the callback-based stage introduction so that the sequence moves on only after
		// introduceStageWithDelay calls its completion, which invokes finish.
		GABlockWithFinish.block block = delegate(GABlockWithFinish.finishBlock finish)
		{
			this.stage.bubblesManager.introduceStageWithDelay(duration, GameDefs.StageIntroductionSpeed, delegate
			{
				finish();
			});
		};
		GameAction introduceStageAction = GABlockWithFinish.actionWithBlocks(block);
		GAAnimate levelStartAnimate = GAAnimate.createAction();
		levelStartAnimate.animator = this.sceneNode.hudStripeNode.GetComponent<global::UnityEngine.Animator>();
		// identifier is 1-based: identifier 1 selects HudStripeNames[0], and the state name is
		// that entry followed by "_SlideLevelStart".
		levelStartAnimate.stateName = GameDefs.HudStripeNames[this.sceneNode.identifier - 1] + "_SlideLevelStart";
		levelStartAnimate.animationDidRunDelegate = delegate
		{
			SoundSystem.Instance.playSfx(GameDefs.GameEnvironmentsSounds[this.sceneNode.identifier - 1, (int)GameDefs.GameEnvironmentSoundType.GameEnvironmentSoundTypeStart]);
		};
		GameAction levelStartAction = levelStartAnimate;
		// Enables play once the intro and level-start animation are done: music by mode, the
		// loader, target tracking, the powerup storage and the pause button. Only arcade mode also
		// turns on stage falling.
		GameAction startGameplayAction = GABlock.actionWithBlock(delegate
		{
			if (this.mode == GameDefs.GameMode.GameModePuzzle)
			{
				SoundSystem.Instance.playMusic("bubble_shooter_puzzle");
			}
			else
			{
				SoundSystem.Instance.playMusic("bubble_shooter_arcade");
			}
			this.cannon.loader.activate();
			this.sceneNode.shootingPadNode.GetComponent<TargetTrackingComponent>().activate();
			this.sceneNode.powerUpStorageNode.activate();
			this.sceneNode.pauseButton.TouchEnabled = true;
			if (this.mode == GameDefs.GameMode.GameModeArcade)
			{
				this.stage.bubblesManager.stageFallEnabled = true;
			}
		});
		GameAction turnAction = GABlock.actionWithBlock(delegate
		{
			// Each turn checks in this order: an empty grid means cleared, otherwise an empty clip
			// means failed, otherwise a bubble is loaded and the shooter is armed. Because
			// clearing is checked first, a last shot that empties both the grid and the clip
			// counts as a win.
			if (this.stage.grid.numberOfBubblesToDestroy() == 0)
			{
				this.stage.bubblesManager.stageFallSpeed = 0f;
				this.scoreAux = this.score;
				// The gameplay action is finished from inside its own turn step, then replaced by
				// the cleared sequence.
				if (this.action != null)
				{
					this.action.finish();
				}
				this.action = this.gameClearedActionWithGame(game);
				this.action.run();
			}
			else
			{
				if (this.cannon.clip.empty())
				{
					this.stage.bubblesManager.stageFallSpeed = 0f;
					this.scoreAux = this.score;
					if (this.action != null)
					{
						this.action.finish();
					}
					this.action = this.gameFailedActionWithGame(game);
					this.action.run();
				}
				else
				{
					this.cannon.loader.loadShootingBubble();
					this.cannon.shooter.activate();
				}
			}
		});
		// The shoot wait uses priority 200 and the resolved wait uses 100; the barrier wait keeps
		// its default priority.
		GAWaitForMessage waitForShoot = GAWaitForMessage.createAction();
		waitForShoot.messageType = GameMessages.MessageTypeShoot;
		waitForShoot.priority = 200;
		waitForShoot.messanger = game.messanger;
		GABlock deactivateShooter = GABlock.actionWithBlock(delegate
		{
			this.cannon.shooter.deactivate();
		});
		GAWaitForMessage waitForStageResolved = GAWaitForMessage.createAction();
		waitForStageResolved.messageType = GameMessages.MessageTypeStageResolved;
		waitForStageResolved.priority = 100;
		waitForStageResolved.messanger = game.messanger;
		GAWaitForMessage waitForBarrierHit = GAWaitForMessage.createAction();
		waitForBarrierHit.messageType = GameMessages.MessageTypeStageHitBarrier;
		waitForBarrierHit.messanger = game.messanger;
		GameAction barrierHitAction = GABlock.actionWithBlock(delegate
		{
			// A barrier hit stops falling and switches to the failed sequence; unlike the turn
			// branches, it does not copy score into scoreAux.
			this.stage.bubblesManager.stageFallSpeed = 0f;
			if (this.action != null)
			{
				this.action.finish();
			}
			this.action = this.gameFailedActionWithGame(game);
			this.action.run();
		});
		// The turn loop runs in parallel with a barrier watcher. Because the loop repeats forever,
		// the round ends only through a branch that finishes this.action.
		return GASequence.sequenceWithActions(new GameAction[]
		{
			introduceStageAction,
			levelStartAction,
			startGameplayAction,
			GAParallel.parallelWithActions(new GameAction[]
			{
				GARepeatForever.actionWithAction(GASequence.sequenceWithActions(new GameAction[]
				{
					turnAction,
					waitForShoot,
					deactivateShooter,
					waitForStageResolved
				})),
				GASequence.sequenceWithActions(new GameAction[]
				{
					waitForBarrierHit,
					barrierHitAction
				})
			})
		});
	}

	private GameAction gameClearedActionWithGame(Game game)
	{
		GABlock deactivateShooter = GABlock.actionWithBlock(delegate
		{
			if (this.cannon.shooter.active())
			{
				this.cannon.shooter.deactivate();
			}
		});
		// The bonus loop repeats while the clip holds any bubble.
		GARepeatWhile.predicate predicate = () => this.cannon.clip.numOfBubbles() > 0;
		GameAction endBubblesSoundAction = GABlock.actionWithBlock(delegate
		{
			SoundSystem.Instance.playSfx("puzzle_endbubbles");
		});
		GameAction loadAndAimAction = GABlock.actionWithBlock(delegate
		{
			this.cannon.loader.loadShootingBubble();
			// Each bonus shot is aimed at a random angle within plus or minus
			// CannonBurstSpreadAngle; for example, a roll of 0.5 with a spread of 30 gives 15
			// degrees around Z.
			this.cannon.node.bodyNode.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-1f, 1f) * GameDefs.CannonBurstSpreadAngle);
		});
		// Short 0.01 s delays separate loading, shooting and the next load.
		GADelay delayAfterLoad = GADelay.actionWithDuration(0.01f);
		GameAction shootAndDestroyAction = GABlock.actionWithBlock(delegate
		{
			this.cannon.shooter.shootAndDestroy();
		});
		GADelay delayAfterShoot = GADelay.actionWithDuration(0.01f);
		// Sits inside the same bonus branch, so the rotation is reset only when the bonus shots
		// ran.
		GameAction resetCannonRotationAction = GABlock.actionWithBlock(delegate
		{
			this.cannon.node.bodyNode.transform.rotation = Quaternion.identity;
		});
		GAAnimate levelClearedAnimate = GAAnimate.createAction();
		levelClearedAnimate.animator = this.sceneNode.hudStripeNode.GetComponent<global::UnityEngine.Animator>();
		levelClearedAnimate.stateName = GameDefs.HudStripeNames[this.sceneNode.identifier - 1] + "_SlideLevelCleared";
		levelClearedAnimate.animationDidRunDelegate = delegate
		{
			SoundSystem.Instance.stopBackgroundMusic();
			SoundSystem.Instance.playSfx(GameDefs.GameEnvironmentsSounds[this.sceneNode.identifier - 1, (int)GameDefs.GameEnvironmentSoundType.GameEnvironmentSoundTypeWon]);
		};
		GameAction levelClearedAction = levelClearedAnimate;
		GameAction gameOverAction = GABlock.actionWithBlock(delegate
		{
			MessangerGameMessage messangerGameMessage = game.messanger.acquireResuseableMessage();
			messangerGameMessage.type = GameMessages.MessageTypeGameOver;
			// Both end sequences send the same GameOver message type and differ only in paramI1.
			messangerGameMessage.paramI1 = (int)GameDefs.GameResult.GameResultStageResolved;
			game.messanger.sendMessage(messangerGameMessage);
		});
		List<GameAction> list = new List<GameAction>();
		list.Add(deactivateShooter);
		if (!this.disableGameEndBonus)
		{
			list.Add(endBubblesSoundAction);
			list.Add(GARepeatWhile.actionWithPredicate(predicate, GASequence.sequenceWithActions(new GameAction[]
			{
				loadAndAimAction,
				delayAfterLoad,
				shootAndDestroyAction,
				delayAfterShoot
			})));
			list.Add(resetCannonRotationAction);
		}
		list.Add(levelClearedAction);
		list.Add(gameOverAction);
		return GASequence.sequenceWithActionArray(list.ToArray());
	}

	private GameAction gameFailedActionWithGame(Game game)
	{
		GABlock deactivateShooter = GABlock.actionWithBlock(delegate
		{
			if (this.cannon.shooter.active())
			{
				this.cannon.shooter.deactivate();
			}
		});
		// Pops the bottom row (index NumberOfRows - 1) with a 0.1 s pause after each pop, for as
		// long as visibleRowsCount reports any row.
		GARepeatWhile popRowsAction = GARepeatWhile.actionWithPredicate(() => this.stage.bubblesManager.visibleRowsCount() > 0, GASequence.sequenceWithActions(new GameAction[]
		{
			GABlock.actionWithBlock(delegate
			{
				this.stage.bubblesManager.popBubblesAtRow(this.stage.grid.NumberOfRows - 1);
			}),
			GADelay.actionWithDuration(0.1f)
		}));
		GAAnimate levelFailedAnimate = GAAnimate.createAction();
		levelFailedAnimate.animator = this.sceneNode.hudStripeNode.GetComponent<global::UnityEngine.Animator>();
		levelFailedAnimate.stateName = GameDefs.HudStripeNames[this.sceneNode.identifier - 1] + "_SlideLevelFailed";
		levelFailedAnimate.animationDidRunDelegate = delegate
		{
			SoundSystem.Instance.stopBackgroundMusic();
			SoundSystem.Instance.playSfx(GameDefs.GameEnvironmentsSounds[this.sceneNode.identifier - 1, (int)GameDefs.GameEnvironmentSoundType.GameEnvironmentSoundTypeLost]);
		};
		GameAction levelFailedAction = levelFailedAnimate;
		GameAction gameOverAction = GABlock.actionWithBlock(delegate
		{
			MessangerGameMessage messangerGameMessage = game.messanger.acquireResuseableMessage();
			messangerGameMessage.type = GameMessages.MessageTypeGameOver;
			// This result value is sent for both failure causes: an empty clip and a barrier hit.
			messangerGameMessage.paramI1 = (int)GameDefs.GameResult.GameResultNoMoreShootingBubbles;
			game.messanger.sendMessage(messangerGameMessage);
		});
		return GASequence.sequenceWithActions(new GameAction[]
		{
			deactivateShooter,
			popRowsAction,
			levelFailedAction,
			gameOverAction
		});
	}
}
