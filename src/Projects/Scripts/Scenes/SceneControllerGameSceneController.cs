/*
 * Runs one gameplay session: it loads an environment scene prefab and a Game instance, points
 * their callbacks at this object, and passes results on to its own target delegate. Pause, resume,
 * restart, menu, powerup-selector and reward-dialog input is turned into GameAction chains made
 * from GABlock, GAAnimate, GASequence and GAParallel. Each chain is stored in action, and most
 * handlers refuse new input while that chain is running. Reward dialogs come from
 * ModulesRewardsSystem, through checkReward and rewardStatus, when the app returns from pause.
 * load must run before startGame, because game and gameSceneNode are only created in loadGame.
 */
using UnityEngine;

public class SceneControllerGameSceneController : MonoBehaviour, GameDelegate, ModulesRewardSystemProtocol, PowerupStorageSelectorProtocol
{
	public GameDefs.GameMode gameMode;
	public int environment;
	public string levelFileName;
	public GameDelegate target;
	public SceneNodeGamePauseMenuNode pauseMenuNode;
	public SceneNodePowerupStorageSelector powerupStorageSelector;
	public GameObject actions;

	private Game game;
	private SceneNodeGameSceneNode gameSceneNode;
	/// <summary>
	/// The chain currently playing; actionRunning reads it, and it is replaced each time a handler
	/// accepts input.
	/// </summary>
	private GameAction action;
	private bool hadTransition;
	private ModulesRewardsSystem modulesRewardSystem;
	/// <summary>
	/// Last visit count from rewardStatus, kept so the OK and cancel handlers can save it and log
	/// its level.
	/// </summary>
	private int contVisit;
	/// <summary>
	/// Set in Awake so the first OnApplicationPause call after waking does not check rewards; any
	/// call that skips the check clears it.
	/// </summary>
	private bool wasAwaken;
	
	private void Awake()
	{
		modulesRewardSystem = new ModulesRewardsSystem(this);
		powerupStorageSelector.target = this;
		wasAwaken = true;
	}
	
	/// <summary>
	/// Only an unpause that follows an earlier pause call checks rewards: the sequence false, true,
	/// false skips, clears, then calls checkReward.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus && !wasAwaken)
		{
			checkReward();
		}
		else
		{
			wasAwaken = false;
		}
	}
	
	/// <summary>
	/// False before any action has been built, so the first input is always accepted.
	/// </summary>
	private bool actionRunning
	{
        get 
		{ 
			if(action == null)
			{
				return false; 
			}
			if(action.running)
			{
				return true;
			}
			return false; 
		}
    }
	
	public void startGame()
	{
		game.startGame();
	}
	
	/// <summary>
	/// Order matters: loadResources reads environment for the loading node, and loadGame creates
	/// game and gameSceneNode, which later handlers use.
	/// </summary>
	public void load()
	{
		loadResources();
		loadGame();
		attachEventsHandlers();
	}
	
	public void notifyEnablerGameStarted()
	{
		// Hands the new scene node and its shooting pad to the shared enabler before switching it
		// to game input.
		GameSceneEnabler.Instance.GameScene = gameSceneNode;
		GameSceneEnabler.Instance.TargetTrackingComponent = gameSceneNode.shootingPadNode;
		GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StateGame);
	}
	
	private void loadGame()
	{
		// environment indexes GameEnvironmentFiles directly, so it must be a valid index for that
		// array.
		string gameSceneFilename = GameDefs.GameEnvironmentFiles[environment];
		GameObject gameSceneNodePrefab = Resources.Load<GameObject>("Prefabs/Scenes/"+gameSceneFilename);
		gameSceneNode = Instantiate(gameSceneNodePrefab).GetComponent<SceneNodeGameSceneNode>();
		
		gameSceneNode.pauseButton.callbackObject = this.gameObject;
		gameSceneNode.powerUpStorageNode.callbackObject = this.gameObject;
		
		// The Game instance is created once and reused on restart, because unloadGame destroys
		// only the scene node.
		if(game == null)
		{
			GameObject gamePrefab = Resources.Load<GameObject>("Prefabs/Game/Game");
			game = Instantiate(gamePrefab).GetComponent<Game>();
		}
		
		game.target = this;
		game.prepare();
		game.loadLevel(levelFileName, gameSceneNode, gameMode);
		
		if(gameMode == GameDefs.GameMode.GameModePuzzle)
		{
			UnityWebViewPluginBindings.Instance.flurryLogEvent("pathPuzzle", null, null);
		}
		else if(gameMode == GameDefs.GameMode.GameModeArcade)
		{
			UnityWebViewPluginBindings.Instance.flurryLogEvent("pathArcade", null, null);
		}
		

		// Reassigned on every load so the selector counts powerups of the level just loaded.
		powerupStorageSelector.GamePowerupManager = game.gameMaster.powerupManager;
	}
	
	/// <summary>
	/// Reverses loadGame: the level is unloaded and the game unprepared, then target is cleared;
	/// the Game object itself survives.
	/// </summary>
	private void unloadGame()
	{
		game.unloadLevel();
		game.unprepare();
		game.target = null;
		
		Destroy(gameSceneNode.gameObject);
	}

	private void attachEventsHandlers()
	{
		
	}
	
	private void detachEventsHandlers()
	{
		
	}
	
	private void loadResources()
	{
		// Any loading node from an earlier load is destroyed first, so only one exists under the
		// pause menu.
		if(pauseMenuNode.LoadingNode != null)
			Destroy(pauseMenuNode.LoadingNode);

		pauseMenuNode.LoadingNode = Instantiate(Resources.Load<GameObject>(GameDefs.GameEnvironmentPauseMenuLoadingNodesFiles[environment]));

		// Kept inactive until the restart chain shows it.
		pauseMenuNode.LoadingNode.SetActive(false);
		pauseMenuNode.LoadingNode.transform.parent = (pauseMenuNode).transform;
	}
	
	private void unloadResources()
	{
	}
	
	public void checkReward()
	{
		modulesRewardSystem.checkStatus(this);
	}
	
	/// <summary>
	/// A negative count shows nothing, and the request is dropped while another chain runs;
	/// "slotMachine" picks the slot-machine dialog, any other method the automatic reward.
	/// </summary>
	public void rewardStatus(string method, int contvisit)
	{
		contVisit = contvisit;
		if(contvisit >= 0 && !actionRunning)
		{
			if(method.Equals("slotMachine"))
				action = pauseMenuShowRewardSlotMachine();
			else
				action = pauseMenuShowReward(contvisit);
			action.run();
		}
	}
	
	public void buttonRewardCancelOnClick()
	{
		if(!actionRunning)
		{
			// Dismissing stores 0 with the current time, where accepting stores contVisit.
			modulesRewardSystem.saveDB(0, System.DateTime.Now);
			
			if(modulesRewardSystem.Retention.Equals("slotMachine"))
			{
				UnityWebViewPluginBindings.Instance.flurryLogEvent("rewardDismissedSlotMachine", "rewardLevel", pauseMenuNode.rewardNotificationNodeSlotMachine.getSelectedPowerupTag() );
				action = pauseMenuHideRewardSlotMachine();
			}
			else
			{
				// The logged level is contVisit % 7 + 1, so a count of 9 logs "3".
				UnityWebViewPluginBindings.Instance.flurryLogEvent("rewardDismissed", "rewardLevel", (contVisit%7+1).ToString() );
				action = pauseMenuHideReward();
			}
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void buttonRewardOkOnClick()
	{
		if(!actionRunning)
		{
			modulesRewardSystem.saveDB(contVisit, System.DateTime.Now);
			
			if(modulesRewardSystem.Retention.Equals("slotMachine"))
			{
				UnityWebViewPluginBindings.Instance.flurryLogEvent("rewardAcceptedSlotMachine", "rewardLevel", pauseMenuNode.rewardNotificationNodeSlotMachine.getSelectedPowerupTag() );
				// The node's own OK handling runs before the hide animation is started.
				pauseMenuNode.rewardNotificationNodeSlotMachine.buttonOkOnClick();
				action = pauseMenuHideRewardSlotMachine();
			}
			else
			{
				UnityWebViewPluginBindings.Instance.flurryLogEvent("rewardAcceptedAutomatic", "rewardLevel", (contVisit%7+1).ToString() );
				pauseMenuNode.rewardNotificationNode.buttonOkOnClick();
				action = pauseMenuHideReward();
			}
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void onPowerupSelectorOk()
	{
		// The selector's OK and cancel act only while the game is paused, and opening it needs the
		// game running.
		if(!actionRunning && game.paused)
		{
			action = pauseMenuHidePowerupSelectorAndUseSelectedPowerupAction();
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void onPowerupSelectorCancel()
	{
		if(!actionRunning && game.paused)
		{
			action = pauseMenuHidePowerupSelectorAction();
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void onPowerupStorageSelected()
	{
		if(!actionRunning && !game.paused)
		{
			action = pauseMenuShowingPowerupSelectorAction();
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void onPauseSelected()
	{
		if(!actionRunning && !game.paused)
		{
			action = pauseMenuShowingAction();
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void onResumeSelected()	
	{
		if(!actionRunning && game.paused)
		{
			action = pauseMenuHideAction();
			action.run();
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	/// <summary>
	/// Unlike pause and resume, restart does not depend on the paused state, only on no chain
	/// running.
	/// </summary>
	public void onRestartSelected()
	{
		Debug.Log("Restart");
		if(!actionRunning)
		{
			SoundSystem.Instance.stopBackgroundMusic();
			SoundSystem.Instance.playSfx("button_pressed");
			action = pauseMenuRestartAciton();
			action.run();
		}
	}
	
	public void onMenuSelected()
	{
		if(!actionRunning)
		{
			// Tears the session down directly rather than through a chain, then reports a cancel
			// to target.
			game.stopGame();
			game.resumeGame();
			
			detachEventsHandlers();
			unloadGame();
			unloadResources();
			
			SoundSystem.Instance.playSfx("button_pressed");
			
			gameDidCancel(game);
		}
	}
	
	public void onSoundSelected (ControlSpriteButton button)
	{
		Debug.Log("onSelectSoundOnOff");
		// A toggled button means muted; the click sound is played only when unmuting.
		if(button.Toggled)
		{
			SoundSystem.Instance.Mute = true;
		}
		else
		{
			SoundSystem.Instance.Mute = false;
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	private GameAction pauseMenuHideRewardSlotMachine()
	{
		// Resumes only after the hide animation step, then resets the slot machine last.
		GABlock hideRewardNotificationBlockAction = GABlock.actionWithBlock(delegate() {
			if(game != null)
			{
				game.resumeGame();
			}
		});
		
		GAAnimate hideRewardNotificationAnimation = GAAnimate.createAction();
		hideRewardNotificationAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		hideRewardNotificationAnimation.triggerName = "hideRewardNotificationSlotMachine";
		
		GABlock resetSlotMachine = GABlock.actionWithBlock(delegate() 
		{
			pauseMenuNode.resetSlotMachine();	
		});
		
		return GASequence.sequenceWithActions(hideRewardNotificationAnimation, hideRewardNotificationBlockAction, resetSlotMachine);
	}
	
	private GameAction pauseMenuShowRewardSlotMachine()
	{
		// Pauses first, and passes the current contVisit field to the dialog when the block runs.
		GABlock showRewardNotificationActionBlock = GABlock.actionWithBlock(delegate() {
			if(game != null)
			{
				game.pauseGame();
			}
			pauseMenuNode.rewardNotificationNodeSlotMachine.contVisit = contVisit;
		});
		
		GAAnimate showRewardNotificationAnimation = GAAnimate.createAction();
		showRewardNotificationAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		showRewardNotificationAnimation.triggerName = "showRewardNotificationSlotMachine";
		
		return GASequence.sequenceWithActions(showRewardNotificationActionBlock, showRewardNotificationAnimation);
	}
	
	private GameAction pauseMenuHideReward()
	{
		GABlock hideRewardNotificationBlockAction = GABlock.actionWithBlock(delegate() {
			if(game != null)
			{
				game.resumeGame();
			}
		});
		
		GAAnimate hideRewardNotificationAnimation = GAAnimate.createAction();
		hideRewardNotificationAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		hideRewardNotificationAnimation.triggerName = "hideRewardNotification";
		
		return GASequence.sequenceWithActions(hideRewardNotificationAnimation, hideRewardNotificationBlockAction);
	}
	
	/// <summary>
	/// The parameter hides the field; setReward receives contVisit % 7, which is 0 to 6 for
	/// non-negative counts, and the full count.
	/// </summary>
	private GameAction pauseMenuShowReward(int contVisit)
	{
		GABlock showRewardNotificationActionBlock = GABlock.actionWithBlock(delegate() {
			if(game != null)
			{
				game.pauseGame();
			}
			pauseMenuNode.rewardNotificationNode.setReward(contVisit % 7, contVisit);
		});
		
		GAAnimate showRewardNotificationAnimation = GAAnimate.createAction();
		showRewardNotificationAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		showRewardNotificationAnimation.triggerName = "showRewardNotification";
		
		return GASequence.sequenceWithActions(showRewardNotificationActionBlock, showRewardNotificationAnimation);
	}
	
	private GameAction pauseMenuHidePowerupSelectorAndUseSelectedPowerupAction()
	{
		// The powerup is read when the chain is built, not when it runs, so later changes to the
		// selection are ignored.
		int selectedPowerup = powerupStorageSelector.SelectedPowerup;
		
		GABlock usePowerup = GABlock.actionWithBlock(delegate()
		{
			game.loadPowerup(selectedPowerup);		
		});
		
		// The powerup is loaded before the selector hides and the game resumes.
		return GASequence.sequenceWithTwoActions(usePowerup, this.pauseMenuHidePowerupSelectorAction());
	}
	
	private GameAction pauseMenuHidePowerupSelectorAction()
	{
		GAAnimate hideAnimation = GAAnimate.createAction();
		hideAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		hideAnimation.triggerName = "hidePowerUpSelector";
		
		GABlock enableGameSceneInput = GABlock.actionWithBlock(delegate()
		{
			GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StateGame);
		});
		
		GABlock enableGame = GABlock.actionWithBlock(delegate()
		{
			game.resumeGame();
		});
		
		return GASequence.sequenceWithActions(hideAnimation, enableGameSceneInput, 
											  enableGame);
	}
	
	private GameAction pauseMenuShowingPowerupSelectorAction()
	{
		GABlock disableGame = GABlock.actionWithBlock(delegate()
		{
			game.pauseGame();
			// Counts are refreshed while paused, before the selector is shown.
			powerupStorageSelector.setCountsForPowerups();
		});
		
		GABlock disableGameSceneInput = GABlock.actionWithBlock(delegate() 
		{
			GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StatePauseMenu);
		});
		
		GAAnimate showAnimation = GAAnimate.createAction();
		showAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		showAnimation.triggerName = "showPowerUpSelector";
		
		return GASequence.sequenceWithActions(disableGame, disableGameSceneInput, showAnimation);
	}
	
	/// <summary>
	/// Restart order: stop, show the loading node, slide it in, reload the level, start, then slide
	/// the loader out and hide it while the pause menu hides in parallel; the hide also restores
	/// game input and resumes.
	/// </summary>
	private GameAction pauseMenuRestartAciton()
	{	
		GABlock stopGameStage = GABlock.actionWithBlock(delegate()
			{
				game.stopGame();
				detachEventsHandlers();
			});
		
		GABlock loadingNodeRun = GABlock.actionWithBlock(delegate()
			{
				pauseMenuNode.LoadingNode.SetActive(true);
			});
		

		GAAnimate loadingAnimationIn = GAAnimate.createAction();
		// Both loading animators are taken from the current LoadingNode at build time; restart
		// does not rerun loadResources, so that node stays valid through the reload.
		loadingAnimationIn.animator = pauseMenuNode.LoadingNode.GetComponent<Animator>();
		loadingAnimationIn.triggerName = "SlideIn";
					
		GAAnimate loadingAnimationOut = GAAnimate.createAction();
		loadingAnimationOut.animator = pauseMenuNode.LoadingNode.GetComponent<Animator>();
		loadingAnimationOut.triggerName = "SlideOut";
		
		GABlock changeLevel = GABlock.actionWithBlock(delegate()
		                                                        {
			unloadGame();
			loadGame();
																
		});

		GABlock loadingNodeStop = GABlock.actionWithBlock(delegate()
			{
				pauseMenuNode.LoadingNode.SetActive(false);
			});

		GABlock startGameStage = GABlock.actionWithBlock(delegate()
			{
				attachEventsHandlers();
				game.startGame();
			});
		
		GameAction loadingSequenceNode = GASequence.sequenceWithActions(loadingAnimationOut, loadingNodeStop);
		GameAction finalAction = GAParallel.parallelWithActions(loadingSequenceNode, pauseMenuHideAction());
		
		return GASequence.sequenceWithActions(stopGameStage, loadingNodeRun, loadingAnimationIn, changeLevel, startGameStage, finalAction);
	}
	
	private GameAction pauseMenuShowingAction()
	{
		GABlock disableGame = GABlock.actionWithBlock(delegate()
		{
			game.pauseGame();
		});
		
		GABlock disableGameSceneInput = GABlock.actionWithBlock(delegate() 
		{
			GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StatePauseMenu);
		});
		
		GAAnimate showAnimation = GAAnimate.createAction();
		showAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		showAnimation.triggerName = "showPauseMenu";
		// After the menu appears, the sound button's toggle is made to match the actual mute
		// state.
		showAnimation.animationDidRunDelegate = delegate ()
		{
			ControlSpriteButton cSprBtn = pauseMenuNode.ButtonSound.GetComponent<ControlSpriteButton>();
			bool toggled = cSprBtn.Toggled;
			
			if(SoundSystem.Instance.Mute)
			{
				if(!toggled)
				{
					cSprBtn.Toggled = true;
				}
			}
			else 
			{
				if(toggled)
				{
					cSprBtn.Toggled = false;
				}
			}
		};
		
		return GASequence.sequenceWithActions(disableGame, disableGameSceneInput, showAnimation);
	}
	
	private GameAction pauseMenuHideAction()
	{
		GAAnimate hideAnimation = GAAnimate.createAction();
		hideAnimation.animator = GameSceneEnabler.Instance.PauseMenu.GetComponent<Animator>();
		hideAnimation.triggerName = "hidePauseMenu";
			
		GABlock enableGameSceneInput = GABlock.actionWithBlock(delegate()
		{
			GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StateGame);
		});
		
		GABlock enableGame = GABlock.actionWithBlock(delegate()
		{
			game.resumeGame();
		});
		
		return GASequence.sequenceWithActions(hideAnimation, enableGameSceneInput, enableGame);
	}
	
	/// <summary>
	/// Switches to menu state and notifies target first, then tears down; target is called without
	/// a null check, so it must be assigned.
	/// </summary>
	public void gameDidFinishWithResult (Game game, GameDefs.GameResult gameResult, int score, int scoreAux, int bubblesUsed, int totalTimeInseconds, string[] log)
	{
		GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StateMenu);
		target.gameDidFinishWithResult(game, gameResult, score, scoreAux, bubblesUsed, totalTimeInseconds, log);
		
		game.stopGame();
		
		detachEventsHandlers();
		unloadGame();
		unloadResources();
	}

	public void gameDidCancel (Game game)
	{
		GameSceneEnabler.Instance.setGameState(GameSceneEnabler.GameSceneState.StateMenu);
		// A null target is tolerated here, so a cancel still resets the enabler state.
		if(target != null)
		{
			target.gameDidCancel(game);
		}
	}
	
	public void gameDidRestart (Game game)
	{

	}
	
	/// <summary>
	/// Acts only when the chosen powerup has a positive count, then takes the same path as the
	/// selector's OK button.
	/// </summary>
	public void powerupSelected(int powerupType, int powerupsNo)
	{
		if(powerupsNo > 0)
		{
			onPowerupSelectorOk();
		}
	}
}
