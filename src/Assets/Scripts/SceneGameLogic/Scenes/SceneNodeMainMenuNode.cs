/*
 * Drives the menu scene through its screens: the root menu, the puzzle environment picker, the
 * per-environment and arcade level carousels, the in-game state and the end-of-level summary,
 * tracked in menuState. Button handlers, the back key and carousel callbacks change that state and
 * start transitions built from GAAnimate, GABlock, GADelay, GASequence and GAParallel actions. The
 * transition held in action doubles as a busy flag, and most handlers ignore input while it runs.
 * A second track, levelStatisticsAction, hides and reshows the score panel on its own. Starting a
 * level hands mode, environment and level file to the scene controller, and the game's finish and
 * cancel callbacks come back here to show the summary or restore the carousel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serves as delegate and data source for both carousels at once; each callback tells them apart by
/// comparing the carousel's GameObject with the puzzle and arcade front nodes.
/// </summary>
public class SceneNodeMainMenuNode : SceneEnabler, GameDelegate, ModulesCarouselMenuDelegate, ModulesCarouselMenuDataSource
{
	//
	// Enums and structures
	//
	public enum MenuState
	{
		/// <summary>
		/// Which screen the menu is on; OnBackKeyPressed maps each value to a back action, for
		/// example Level and Environment call onBack while None quits the application.
		/// </summary>
		None, About, Help, Environment, Level, Game, Summary, Pause
	}
	
	//
	// Private properties
	//
	private GameObject menuHelpAbout;
	/// <summary>
	/// Survives an Android pause, so OnApplicationPause can read it on resume and rebuild the help
	/// or about overlay.
	/// </summary>
	public MenuState menuState;
	private Animator mainMenuAnimator;
	
	//
	// Public properties
	//
	public SceneNodeStarsCounterNode starsCounterNode;
	public SpriteFader buttonBackSpriteFader;
	public SpriteFader starsSpriteFader;
	
	public ControlSpriteButton buttonSound;
	
	public GameObject environmentArcadeIconNode;
	
	public GameObject[] environmentIconNodes;
	public GameObject[] environmentHeaderParents;
	public GameObject[] starsNodes;
	
	public GameObject puzzleHeaderParent;
	public GameObject arcadeHeaderParent;
	
	public GameObject puzzleLevelSelectionCarouselFrontNode;
	public GameObject arcadeLevelSelectionCarouselFrontNode;
	
	public SceneNodeLevelStatisticsNode levelStatisticsNode;
	public SceneNodeMoreLevelStatsNode moreLevelsStatsNode;
	public SceneNodeMainMenuLoadingNode loadingNode;
	
	public SceneControllerGameSceneController scene;
	
	public SpriteRenderer summaryBackgroundNode;
	public SpriteRenderer summaryBackground2Node;
	public BitmapFont summaryScoreTextNode;
	public BitmapFont summaryScoreTextOutlineNode;
	public GameObject summaryStageLabelNode;
	public SpriteRenderer summaryStageTextNode;
	public BitmapFont summaryStageNumberNode;
	public BitmapFont summaryStageNumberOutlineNode;
	public SpriteRenderer summaryTextFailedNode;
	public SpriteRenderer summaryStar1Node;
	public SpriteRenderer summaryStar2Node;
	public SpriteRenderer summaryStar3Node;
	public SpriteRenderer summaryLeftStampNode;
	public SpriteRenderer summaryRightStampNode;
	public ControlSpriteButton summaryPlayNextButton;
	public GameObject summaryAreaButton;
	
	/// <summary>
	/// Stamp sprite names chosen by setupSummaryStampsUsingUnlockFlag; null leaves that stamp's
	/// step out of the summary sequence.
	/// </summary>
	private string summaryLeftStampName;
	private string summaryRightStampName;
	
	private ModulesGameDataBase database;
	private ModulesGameProgress progress;
	
	/// <summary>
	/// Last carousel level for each puzzle environment, indexed by environment id minus one
	/// (environment 3 uses slot 2); used when an environment has no unplayed level left.
	/// </summary>
	private int[] lastSelectedLevelIdInPuzzleEnvironment;
	private int lastSelectedLevelIdInArcade;
	
	private GameObject[] puzzleLevelSelectionCarouselItems;
	private GameObject[] arcadeLevelSelectionCarouselItems;
	
	private Sprite[] menuSprites;
	private Sprite[] menuTextSprites;
	
	/// <summary>
	/// Puzzle environment id, counted from 1. In arcade it is set to a random unlocked environment
	/// when a level starts, and the scene receives it as environmentId - 1.
	/// </summary>
	private int environmentId;
	
	/// <summary>
	/// environmentScreen is true while an environment's level carousel is shown, arcadeScreen while
	/// the arcade carousel is; onBack and carouselMenuDidScrollToItemAtIndex branch on them.
	/// </summary>
	private bool environmentScreen;
	private bool arcadeScreen;
	
	private ModulesCarouselMenu carouselPuzzleMenu;
	private ModulesCarouselMenu carouselArcadeMenu;
	
	private GameDefs.GameMode gameMode;
	/// <summary>
	/// Level id counted from 1, always carousel index plus one; the summary, restart, play-next and
	/// statistics code all rebuild level names from it.
	/// </summary>
	private int levelId;
	/// <summary>
	/// Returned by progress at the end of a game and read for the summary's stars, high-score flag
	/// and unlock stamp.
	/// </summary>
	private GameEndResult gameEndResult;
	private GameDefs.GameResult gameResult;
	private int gameScore;
	
	private GameAction waitForEndOfTransitionAction;
	
	/// <summary>
	/// Main transition; each new one replaces it, and handlers check actionRunning first so that a
	/// tap during a transition is dropped.
	/// </summary>
	private GameAction action;
	/// <summary>
	/// Separate track for the statistics panel, so it can be hidden or reshown without cancelling
	/// or waiting on the main transition.
	/// </summary>
	private GameAction levelStatisticsAction;
	
	//
	// Private
	//
	private bool actionRunning
	{
		// A null action, as before the first transition, counts as idle; otherwise the action's
		// own running flag decides.
		get
		{
			if (action == null) {
				return false;
			}
			if (action.running == true) {
				return true;
			}
			return false;
		}
	}

	private bool levelStatisticsActionRunning
	{
		// Same idle/busy rule for the statistics track.
		get
		{
			if (levelStatisticsAction == null) {
				return false;
			}
			if (levelStatisticsAction.running == true) {
				return true;
			}
			return false;
		}
	}
	
	//
	// MonoBehaviour
	//
	// Use this for initialization
	private void Awake()
	{
		// Created up front so that the first call to handleGameLevelEndWithResult receives an
		// existing result object.
		gameEndResult = new GameEndResult();
		
		menuSprites = SpriteTextureCache.Instance.Menu;
		menuTextSprites = SpriteTextureCache.Instance.MenuText;
		
		mainMenuAnimator = GetComponent<Animator>();
		
		database = new ModulesGameDataBase();
		
		// Progress wraps the database; handleGameStart runs before any environment or level query
		// made by the menu.
		progress = new ModulesGameProgress(database);
		progress.handleGameStart();
		
		// Every environment and the arcade start at level 1 until the player scrolls somewhere
		// else.
		lastSelectedLevelIdInPuzzleEnvironment = new int[GameDefs.GameEnvironmentsCount];
		lastSelectedLevelIdInArcade = 1;
		for (int i = 1; i <= GameDefs.GameEnvironmentsCount; i++) {
			lastSelectedLevelIdInPuzzleEnvironment[i-1] = 1;
		}
		
		// Builds 25 puzzle icons. Balloon sprites cycle in fives while the numbers count up: item
		// i = 7 gets stage_baloon_3 and stage_num_8.
		puzzleLevelSelectionCarouselItems = new GameObject[25];
		for (int i = 0; i < 25; i++) {
			GameObject puzzleLevelSelectionCarouselItem = (GameObject)Instantiate(Resources.Load("Prefabs/Menu/PuzzleLevelIconNode"));
			
			GameObject baloonHolder = GameUtils.replaceSpriteInParent(menuSprites, puzzleLevelSelectionCarouselItem, "stage_baloon_1", string.Format("stage_baloon_{0}", i % 5 + 1));
			GameUtils.replaceSpriteInParent(menuSprites, baloonHolder, "stage_num_1", string.Format("stage_num_{0}", i + 1));
			
			puzzleLevelSelectionCarouselItem.transform.parent = puzzleLevelSelectionCarouselFrontNode.transform;
			puzzleLevelSelectionCarouselItems[i] = puzzleLevelSelectionCarouselItem;
		}
		
		SceneControllerLevelSelectionCarouselLayouter puzzleLevelSelectionCarouselLayouter = new SceneControllerLevelSelectionCarouselLayouter();
		
		// Both carousels share a radius of 16.896002 / 2 = 8.448001 but differ in pitchAngle and
		// itemSpacing.
		puzzleLevelSelectionCarouselLayouter.radius = 16.896002f/2f;
		puzzleLevelSelectionCarouselLayouter.pitchAngle = -1.3613569f;
		puzzleLevelSelectionCarouselLayouter.itemSpacing = 1.65f;
		
		puzzleLevelSelectionCarouselLayouter.setup();
		
		// The carousel component on the front node takes its layouter, delegate and data source
		// from here; numberOfItemsInCarouselMenu and carouselMenuNodeForItemAtIndex then hand it
		// the items built above.
		carouselPuzzleMenu = puzzleLevelSelectionCarouselFrontNode.GetComponent<ModulesCarouselMenu>();
		carouselPuzzleMenu.setUp();
		carouselPuzzleMenu.layouter = puzzleLevelSelectionCarouselLayouter;
		carouselPuzzleMenu.carouselDelegate = this;
		carouselPuzzleMenu.DataSource = this;
		
		// The 100 arcade icons are numbered by text instead of sprites: item i shows i + 1.
		arcadeLevelSelectionCarouselItems = new GameObject[100];
		for (int i = 0; i < 100; i++) {
			GameObject arcadeLevelSelectionCarouselItem = (GameObject)Instantiate(Resources.Load("Prefabs/Menu/ArcadeLevelIconNode"));
			SceneNodeLevelIconNode arcadeLevelSelectionCarouselItemNode = arcadeLevelSelectionCarouselItem.GetComponent<SceneNodeLevelIconNode>();
			
			string number = (i+1).ToString();
			arcadeLevelSelectionCarouselItemNode.numberTextNode.setText(number);
			
			arcadeLevelSelectionCarouselItem.transform.parent = arcadeLevelSelectionCarouselFrontNode.transform;
			arcadeLevelSelectionCarouselItems[i] = arcadeLevelSelectionCarouselItem;
		}
		
		SceneControllerLevelSelectionCarouselLayouter arcadeLevelSelectionCarouselLayouter = new SceneControllerLevelSelectionCarouselLayouter();
		
		arcadeLevelSelectionCarouselLayouter.radius = 16.896002f/2f;
		arcadeLevelSelectionCarouselLayouter.pitchAngle = -1.2566371f;
		arcadeLevelSelectionCarouselLayouter.itemSpacing = 1.5f;
		
		arcadeLevelSelectionCarouselLayouter.setup();
		
		carouselArcadeMenu = arcadeLevelSelectionCarouselFrontNode.GetComponent<ModulesCarouselMenu>();
		carouselArcadeMenu.setUp();
		carouselArcadeMenu.layouter = arcadeLevelSelectionCarouselLayouter;
		carouselArcadeMenu.carouselDelegate = this;
		carouselArcadeMenu.DataSource = this;
	}

	void Start()
	{
		// Requests banners in Start, which Unity calls after every Awake in the scene has run.
		AATKit.Instance.addBanners();
	}
	
	void OnApplicationPause(bool pauseStatus) {
		//
		// On Android the help/about object is destroyed when the application is paused
		// and recreated on resume if it was active just before pausing.
		//
		
		if (Application.platform == RuntimePlatform.Android) {
			if (pauseStatus == true) {
				//
				// Negative notification - game paused
				//
				if (menuHelpAbout != null) {
					DestroyImmediate(menuHelpAbout);
					menuHelpAbout = null;
				}
			} else {
				//
				// Positive notification - game resumed
				//
				if (menuState == MenuState.About) {
					onSelectShowAbout();
				}
				if (menuState == MenuState.Help) {
					onSelectShowHelp();
				}
			}
		}
	}

	//
	// SceneEnabler
	//
	public override void onEnter(GameSceneEnabler enabler, string name, GameSceneEnabler.GameSceneState prevState, GameSceneEnabler.GameSceneState currentState) {
		base.onEnter(enabler, name, prevState, currentState);
		// Menu music starts each time the scene is entered, and onExit stops it.
		SoundSystem.Instance.playMusic("bubble_shooter_menu");
	}

	public override void onExit(GameSceneEnabler enabler, string name, GameSceneEnabler.GameSceneState prevState, GameSceneEnabler.GameSceneState currentState) {
		base.onExit(enabler, name, prevState, currentState);
		SoundSystem.Instance.stopBackgroundMusic();
		
		if (prevState == GameSceneEnabler.GameSceneState.StateMenu && currentState == GameSceneEnabler.GameSceneState.StateGame) {
		}
	}
	
	public void checkReward()
	{
		scene.checkReward();
	}
	
	public void OnBackKeyPressed()
	{
		// Pause and Game swap with each other through the scene controller; help and about close
		// through the overlay's OK handler; the summary closes as if OK were pressed.
		switch (menuState) {
			case MenuState.Pause: 
				menuState = MenuState.Game;
				scene.onResumeSelected();
				break;
			case MenuState.Game:
				menuState = MenuState.Pause;
				scene.onPauseSelected();
				break;
			case MenuState.About:
			case MenuState.Help:
				menuHelpAbout.GetComponent<SceneNodeMenuHelpNode>().buttonOkOnClick();
				break;
			case MenuState.Environment:
			case MenuState.Level:
				onBack();
				break;
			case MenuState.None:
				Application.Quit();
				break;
			case MenuState.Summary:
				onSelectSummaryOk();
				break;

		}
	}

	//
	// SceneControllerMainMenu
	//
	public void onBack()
	{
		Debug.Log ("onBack");
		
		if (actionRunning == false) {
			
			SoundSystem.Instance.playSfx("button_pressed");
			
			// Inside an environment's level carousel, back returns to the environment picker.
			// Otherwise it leaves the puzzle or arcade screen for the root menu, picking the
			// animation by gameMode.
			if (environmentScreen == true) {
				
				menuState = MenuState.Environment;
				
				action = envitonmentStepOutWithEnvironmentId(environmentId);
				action.run();
				
			} else {
				
				menuState = MenuState.None;
				
				if (gameMode == GameDefs.GameMode.GameModePuzzle) {
					action = puzzleStepOutAction();
					action.run();
					
				} else {
					action = arcadeStepOutAction();
					action.run();
				}
				
			}
		}
	}
	
	public void onSelectArcade()
	{
		Debug.Log ("onSelectArcade");
		
		if (actionRunning == false) {
			
			SoundSystem.Instance.playSfx("button_pressed");
			
			gameMode = GameDefs.GameMode.GameModeArcade;
			menuState = MenuState.Level;

			// Icons are refreshed before the step-in, so stars and padlocks match current progress
			// when the carousel appears.
			setupArcadeLevelSelectionCarousel();
			
			action = arcadeStepInAction();
			action.run();
		}
		
	}
	
	public void onSelectPuzzle()
	{
		Debug.Log ("onSelectPuzzle");
		
		if (actionRunning == false) {
			
			// Restores every header and icon that a previous summary may have hidden.
			setupSummaryHeader(0);
			
			SoundSystem.Instance.playSfx("button_pressed");
			
			// gameMode must be set before onExitSummaryScreen, because that method re-enables the
			// puzzle environment icons only in puzzle mode.
			gameMode = GameDefs.GameMode.GameModePuzzle;
			
			onExitSummaryScreen();
			
			// Padlocks are refreshed before the environment picker animates in.
			setupPuzzleEnvironments();
			
			menuState = MenuState.Environment;
			
			action = puzzleStepInAction();
			action.run();
		}
		
	}
	
	public void onSelectSoundOnOff(ControlSpriteButton button)
	{
		Debug.Log ("onSelectSoundOnOff");
		
		// Toggled means muted; the click sound plays only when sound is switched back on.
		if (button.Toggled == true) {
			SoundSystem.Instance.Mute = true;
		} else {
			SoundSystem.Instance.Mute = false;
			SoundSystem.Instance.playSfx("button_pressed");
		}
	}
	
	public void onSelectGetMoreGames()
	{
		Debug.Log ("onSelectGetMoreGames");
		
		SoundSystem.Instance.playSfx("button_pressed");
		
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL("http://moregames.example/android");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("http://moregames.example/ios");
		}
	}
	
	public void onSelectShowHelp()
	{
		Debug.Log ("onSelectShowHelp");
		
		// Creates a new overlay on each call and gives it the touch dispatcher and a reference
		// back to this menu, which its OK handler uses.
		menuHelpAbout = (GameObject)Instantiate(Resources.Load("Prefabs/Menu/MenuHelp"));
		SceneNodeMenuHelpNode menuHelpNode = menuHelpAbout.GetComponent<SceneNodeMenuHelpNode>();
		menuHelpNode.touchDispatcher = TouchDispatcher.Instance;
		
		menuHelpAbout.GetComponent<SceneNodeMenuHelpNode>().menuNode = this;
		
		menuHelpAbout.SetActive(true);
		menuState = MenuState.Help;
		
		SoundSystem.Instance.playSfx("button_pressed");
	}
	
	public void onSelectShowAbout()
	{
		Debug.Log ("onSelectShowAbout");
		
		// Same steps as onSelectShowHelp, using the about prefab and the About state.
		menuHelpAbout = (GameObject)Instantiate(Resources.Load("Prefabs/Menu/MenuAbout"));
		SceneNodeMenuHelpNode menuHelpNode = menuHelpAbout.GetComponent<SceneNodeMenuHelpNode>();
		menuHelpNode.touchDispatcher = TouchDispatcher.Instance;
		
		menuHelpAbout.GetComponent<SceneNodeMenuHelpNode>().menuNode = this;
		
		menuHelpAbout.SetActive(true);
		menuState = MenuState.About;
		
		SoundSystem.Instance.playSfx("button_pressed");
	}

	public void onSelectEnvironmentCastle()
	{
		Debug.Log ("onSelectEnvironmentCastle");
		// The four environment buttons map to fixed ids 1 to 4, which also index
		// environmentIconNodes as id minus one.
		onSelectEnvironment(1);
	}
	
	public void onSelectEnvironmentWoods()
	{
		Debug.Log ("onSelectEnvironmentWoods");
		onSelectEnvironment(2);
	}
	
	public void onSelectEnvironmentRocks()
	{
		Debug.Log ("onSelectEnvironmentRocks");
		onSelectEnvironment(3);
	}
	
	public void onSelectEnvironmentCrystal()
	{
		Debug.Log ("onSelectEnvironmentCrystal");
		onSelectEnvironment(4);
	}
	
	public void onSelectArcadeIconNode()
	{
		Debug.Log ("onSelectArcadeIconNode");
		menuState = MenuState.None;
		// Routes to onBack, which decides by environmentScreen and gameMode and sets menuState
		// again itself.
		onBack();
	}

	private void onSelectEnvironment(int envId)
	{
		// check envitonment state
		bool unlocked = progress.isEnvironmentUnlocked(envId);
		// Locked environments are rejected before the busy check, so tapping one only logs, even
		// during a transition.
		if (unlocked == false) {
			Debug.Log("environmentId " + envId + " locked");
			return;
		}
		
		if (actionRunning == false) {
			
			SoundSystem.Instance.playSfx("button_pressed");
			
			environmentId = envId;
			
			// Tapping the environment that is already open steps back out to the picker.
			if (environmentScreen == false) {
				
				menuState = MenuState.Level;
				
				// Stars and padlocks are set before the step-in, whose first step picks the level
				// to scroll to.
				setupPuzzleLevelSelectionCarouselForEnvironment(environmentId);
				
				action = envitonmentStepInWithEnvironmentId(environmentId);
				action.run();
				
			} else {
				
				menuState = MenuState.Environment;
				
				action = envitonmentStepOutWithEnvironmentId(environmentId);
				action.run();
			}
		}
	}
	
	//
	// Summary
	//
	void onEnterSummaryScreen()
	{
		// Turns off the control component on every environment icon and on the arcade icon;
		// onExitSummaryScreen turns back on only the set for the current gameMode.
		foreach (GameObject nodeObj in environmentIconNodes) {
			SceneNodeEnvironmentIconNode node = nodeObj.GetComponent<SceneNodeEnvironmentIconNode>();
			node.controlNode.enabled = false;
		}
		
		SceneNodeEnvironmentArcadeIconNode arcadeNode = environmentArcadeIconNode.GetComponent<SceneNodeEnvironmentArcadeIconNode>();
		arcadeNode.controlNode.enabled = false;
	}
	
	void onExitSummaryScreen()
	{
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			foreach (GameObject nodeObj in environmentIconNodes) {
				SceneNodeEnvironmentIconNode node = nodeObj.GetComponent<SceneNodeEnvironmentIconNode>();
				node.controlNode.enabled = true;
			}
		} else {
			SceneNodeEnvironmentArcadeIconNode arcadeNode = environmentArcadeIconNode.GetComponent<SceneNodeEnvironmentArcadeIconNode>();
			arcadeNode.controlNode.enabled = true;
		}
	}
	
	public void onSelectSummaryRestart()
	{
		onExitSummaryScreen();
			
		SoundSystem.Instance.playSfx("button_pressed");
		
		string levelName = null;
		
		// Rebuilds the level name from the stored ids, for example puzzle level 5 of environment 2
		// via makePuzzleLevelNameWithId(5, 2). Arcade names ignore the environment, but the
		// environment id still goes to the scene.
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			levelName = GameUtils.makePuzzleLevelNameWithId(levelId, environmentId);
		} else {
			levelName = GameUtils.makeArcadeLevelNameWithId(levelId);
		}
		
		runGameWithMode(gameMode, environmentId, levelName);
	}
	
	public void onSelectSummaryPlayNext()
	{
		SoundSystem.Instance.playSfx("button_pressed");
		
		// The id is advanced before the restart path builds the name, so after level 7 the game
		// starts level 8.
		levelId++;
		
		onSelectSummaryRestart();
	}
	
	public void onSelectSummaryOk()
	{
		if (actionRunning == false) {
			
			SoundSystem.Instance.playSfx("button_pressed");
			
			// Starts the step-out from the stored result and sets Level right after, since the
			// step-out makes the level carousel visible again.
			action = summaryStepOutAction(gameEndResult.starsCount, gameEndResult.newHighScore);
			action.run();
			
			menuState = MenuState.Level;
		}
	}
	
	public void summaryAreaButtonOnPressed()
	{
		// Replays the summary from the stored result; showSummary hides this area button first.
		showSummary();
	}
	
	//
	// Utility
	//
	public void setupPuzzleStarsCounter()
	{
		// Shows collected stars against a fixed 300; 42 stars gives "42/300".
		string starsCounterString = string.Format("{0}/300", database.StarsAccountPuzzle);
		starsCounterNode.setText(starsCounterString);
	}
	
	public void setupArcadeStarsCounter()
	{
		string starsCounterString = string.Format("{0}/300", database.StarsAccountArcade);
		starsCounterNode.setText(starsCounterString);
	}
	
	void setupSoundButton()
	{
		// Brings the button's toggle into line with the mute flag, assigning only when the two
		// differ.
		if (SoundSystem.Instance.Mute == true)
		{
			if (buttonSound.Toggled == false) {
				buttonSound.Toggled = true;
			}
		}
		else
		{
			if (buttonSound.Toggled == true) {
				buttonSound.Toggled = false;
			}
		}
	}
	
	void setupPuzzleEnvironments()
	{
		int envId = 1;
		
		// Walks the icons in order, so index 0 is environment 1; a padlock shows when that
		// environment is locked, and icons without a padlock object are skipped.
		foreach (GameObject nodeObj in environmentIconNodes) {
			SceneNodeEnvironmentIconNode node = nodeObj.GetComponent<SceneNodeEnvironmentIconNode>();
			if (node.padlock != null) {
				node.padlock.SetActive(progress.isEnvironmentUnlocked(envId) == false);
			}
			envId++;
		}
	}
	
	void setupPuzzleLevelSelectionCarouselForEnvironment(int envId)
	{
		// Item i is level i + 1. Stars show only for levels that are both unlocked and available:
		// starsCollected 2 turns on star1 and star2 and hides star3. Any other level shows only
		// its padlock.
		for (int i = 0; i < puzzleLevelSelectionCarouselItems.Length; i++) {
			SceneNodeLevelIconNode puzzleLevelSelectionCarouselItemNode = puzzleLevelSelectionCarouselItems[i].GetComponent<SceneNodeLevelIconNode>();
			
			string levelName = GameUtils.makePuzzleLevelNameWithId(i+1, envId);
			ModulesGameLevelStats levelsStats = database.levelsStats[levelName];
			ModulesGameLevelProperties levelsProperties = database.levelsProperties[levelName];
			
			if (levelsStats.unlocked == true && levelsProperties.available == true) {
				puzzleLevelSelectionCarouselItemNode.star1Node.SetActive(levelsStats.starsCollected > 0);
				puzzleLevelSelectionCarouselItemNode.star2Node.SetActive(levelsStats.starsCollected > 1);
				puzzleLevelSelectionCarouselItemNode.star3Node.SetActive(levelsStats.starsCollected > 2);

				puzzleLevelSelectionCarouselItemNode.padlockNode.SetActive(false);
			} else {
				puzzleLevelSelectionCarouselItemNode.star1Node.SetActive(false);
				puzzleLevelSelectionCarouselItemNode.star2Node.SetActive(false);
				puzzleLevelSelectionCarouselItemNode.star3Node.SetActive(false);

				puzzleLevelSelectionCarouselItemNode.padlockNode.SetActive(true);
			}
		}
	}
	
	void setupArcadeLevelSelectionCarousel()
	{
		// Same rules as the puzzle carousel, applied to the 100 arcade levels.
		for (int i = 0; i < arcadeLevelSelectionCarouselItems.Length; i++) {
			SceneNodeLevelIconNode arcadeLevelSelectionCarouselItemNode = arcadeLevelSelectionCarouselItems[i].GetComponent<SceneNodeLevelIconNode>();
			
			string levelName = GameUtils.makeArcadeLevelNameWithId(i+1);
			ModulesGameLevelStats levelsStats = database.levelsStats[levelName];
			ModulesGameLevelProperties levelsProperties = database.levelsProperties[levelName];
			
			if (levelsStats.unlocked == true && levelsProperties.available == true) {
				arcadeLevelSelectionCarouselItemNode.star1Node.SetActive(levelsStats.starsCollected > 0);
				arcadeLevelSelectionCarouselItemNode.star2Node.SetActive(levelsStats.starsCollected > 1);
				arcadeLevelSelectionCarouselItemNode.star3Node.SetActive(levelsStats.starsCollected > 2);

				arcadeLevelSelectionCarouselItemNode.padlockNode.SetActive(false);
			} else {
				arcadeLevelSelectionCarouselItemNode.star1Node.SetActive(false);
				arcadeLevelSelectionCarouselItemNode.star2Node.SetActive(false);
				arcadeLevelSelectionCarouselItemNode.star3Node.SetActive(false);

				arcadeLevelSelectionCarouselItemNode.padlockNode.SetActive(true);
			}
		}
	}
	
	void setupStatisticsForLevel(string levelName)
	{
		ModulesGameLevelStats levelStats = database.levelsStats[levelName];
		
		// Scores appear only for a level won at least once; otherwise both fields show "0".
		if (levelStats.wins > 0) {
			levelStatisticsNode.bestScoreNode.setText(levelStats.scoreBest.ToString());
			levelStatisticsNode.lastScoreNode.setText(levelStats.scoreLast.ToString());
		} else {
			levelStatisticsNode.bestScoreNode.setText("0");
			levelStatisticsNode.lastScoreNode.setText("0");
		}
	}
	
	void setupSummaryStampsUsingUnlockFlag()
	{
		string leftStamp	= null;
		string rightStamp	= null;

		// The left stamp marks a new high score. The right stamp appears whenever the unlock flag
		// reports anything: the stages sprite for new stages, the island sprite for every other
		// unlock value.
		if (gameEndResult.newHighScore == true) {
			leftStamp = "icon_hiscore";
		}
		if (gameEndResult.unlockFlag != GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNothingHappend) {
			if (gameEndResult.unlockFlag == GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNewStagesUnlocked) {
				rightStamp = "icon_unlock_stages";
			} else {
				rightStamp = "icon_unlock_island";
			}
		}
		
		summaryLeftStampName = leftStamp;
		summaryRightStampName = rightStamp;
	}
	
	void setupSummaryLabelsWithLevelId(int levelId, int score)
	{
		string levelNumberString = levelId.ToString();
		summaryStageNumberNode.setText(levelNumberString);
		summaryStageNumberOutlineNode.setText(levelNumberString);

		string scoreString = score.ToString();
		summaryScoreTextNode.setText(scoreString);
		summaryScoreTextOutlineNode.setText(scoreString);
	}
	
	void setupSummaryEnvIslandsSortingLayers(int summaryActive)
	{
		foreach (GameObject nodeObj in environmentIconNodes) {
			SpriteSortingLayerUpdater node = nodeObj.GetComponent<SpriteSortingLayerUpdater>();
			// 0 restores each icon's original sorting layer; any other value moves the environment
			// and arcade icons to the Summary1 layer.
			if (summaryActive == 0) {
				node.revertToOriginalSortingLayer();
			} else {
				node.setSortingLayer(nodeObj.transform, "Summary1");
			}
		}
		
		SpriteSortingLayerUpdater arcadeNode = environmentArcadeIconNode.GetComponent<SpriteSortingLayerUpdater>();
		if (summaryActive == 0) {
			arcadeNode.revertToOriginalSortingLayer();
		} else {
			arcadeNode.setSortingLayer(environmentArcadeIconNode.transform, "Summary1");
		}
	}
	
	void setupSummaryHeader(int summaryActive)
	{
		//
		// We hide all
		//
		foreach (GameObject parent in environmentHeaderParents) {
			// With 0, every environment header and icon, the arcade icon and both mode headers are
			// shown. Any other value hides them all, then reveals only the current mode's pair.
			GameUtils.setVisibility(parent.transform, summaryActive == 0);
		}
		
		foreach (GameObject parent in environmentIconNodes) {
			GameUtils.setVisibility(parent.transform, summaryActive == 0);
		}
		GameUtils.setVisibility(environmentArcadeIconNode.transform, summaryActive == 0);

		GameUtils.setVisibility(arcadeHeaderParent.transform, summaryActive == 0);
		
		GameUtils.setVisibility(puzzleHeaderParent.transform, summaryActive == 0);
		
		if (summaryActive == 0) {
			setupPuzzleEnvironments();
			return;
		}
		
		//
		// Or show only the one that belongs to summary that is currently visible
		//
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			// Puzzle shows only the played environment's icon and header; environment 4 uses index
			// 3.
			GameUtils.setVisibility(environmentIconNodes[environmentId-1].transform, true);
			GameUtils.setVisibility(environmentHeaderParents[environmentId-1].transform, true);
		} else {
			GameUtils.setVisibility(environmentArcadeIconNode.transform, true);
			GameUtils.setVisibility(arcadeHeaderParent.transform, true);
		}

		// Padlocks are refreshed in both branches, because the icons were just shown again.
		setupPuzzleEnvironments();
	}
	
	public void clearScene()
	{
		// Plays the clear state at normalized time 1.0, which jumps to its end without animating.
		mainMenuAnimator.Play("MainMenu_Clear", 0, 1.0f);
	}
	
	public void showSummary()
	{
		summaryAreaButton.SetActive(false);
		
		// Stamps and labels are set before the step-in that shows them, and the carousel is
		// refreshed so it shows the just-finished level once the summary leaves.
		setupSummaryStampsUsingUnlockFlag();
		setupSummaryLabelsWithLevelId(levelId, gameScore);
		
		setupPuzzleEnvironments();
		
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			setupPuzzleLevelSelectionCarouselForEnvironment(environmentId);
		} else {
			setupArcadeLevelSelectionCarousel();
		}
		
		onEnterSummaryScreen();
		
		// A running transition is finished first, so the summary starts even while another
		// animation is playing.
		if (actionRunning == true) {
			action.finish();
		}
		
		action = summaryStepInActionWithGameResult(gameResult, gameEndResult.starsCount, gameEndResult.newHighScore);
		action.run();
	}
	
	int findLowestNotPlayedLevelInEnvironment(int envId)
	{
		// Returns the first level id that is unlocked, available and has no stars, or -1 if none.
		// With stars on levels 1 to 3 and level 4 open but unstarred, it returns 4. The scan
		// length follows the 25 carousel items.
		for (int i = 0; i < puzzleLevelSelectionCarouselItems.Length; i++) {
			
			string levelName = GameUtils.makePuzzleLevelNameWithId(i+1, envId);
			ModulesGameLevelStats levelsStats = database.levelsStats[levelName];
			ModulesGameLevelProperties levelsProperties = database.levelsProperties[levelName];
			
			if (levelsStats.unlocked == true && levelsProperties.available == true && levelsStats.starsCollected == 0) {
				return i+1;
			}
		}
		
		return -1;
	}

	int findLowestNotPlayedLevelInArcade()
	{
		// Same search over the 100 arcade levels.
		for (int i = 0; i < arcadeLevelSelectionCarouselItems.Length; i++) {
			
			string levelName = GameUtils.makeArcadeLevelNameWithId(i+1);
			ModulesGameLevelStats levelsStats = database.levelsStats[levelName];
			ModulesGameLevelProperties levelsProperties = database.levelsProperties[levelName];
			
			if (levelsStats.unlocked == true && levelsProperties.available == true && levelsStats.starsCollected == 0) {
				return i+1;
			}
		}
		
		return -1;
	}

	//
	// Perform actions
	//
	private GameAction puzzleStepInAction()
	{
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		animateAction.triggerName = "puzzleStepIn";
		// The back button fades in for the puzzle screen; puzzleStepOutAction fades it out again
		// and resyncs the sound toggle.
		animateAction.animationDidRunDelegate = delegate() {
			buttonBackSpriteFader.fadeIn(0.5f);
		};

		return animateAction;
	}
	
	private GameAction puzzleStepOutAction()
	{
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		animateAction.triggerName = "puzzleStepOut";
		animateAction.animationDidRunDelegate = delegate() {
			buttonBackSpriteFader.fadeOut(0.5f);

			setupSoundButton();
		};

		return animateAction;
	}
	
	private GameAction arcadeStepInAction()
	{
		// Picks the starting level: the lowest unplayed arcade level, or else the last one
		// scrolled to. The carousel then jumps to index levelId - 1 without animation, before the
		// step-in plays.
		GABlock preCheckLevel = GABlock.actionWithBlock(delegate() {
			int lowestLevel = findLowestNotPlayedLevelInArcade();
			if (lowestLevel == -1)
			{
				levelId = lastSelectedLevelIdInArcade;
			}
			else
			{
				levelId = lowestLevel;
			}
			carouselArcadeMenu.scrollToItemAtIndex(levelId - 1, false);
		});

		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		animateAction.triggerName = "arcadeStepIn";
		animateAction.animationDidRunDelegate = delegate() {
			buttonBackSpriteFader.fadeIn(0.5f);

		};

		// arcadeScreen is set only after the animation, while arcadeStepOutAction clears it before
		// its own.
		GABlock postUpdateState = GABlock.actionWithBlock(delegate() {
			arcadeScreen = true;
		});
		
		return GASequence.sequenceWithActions(preCheckLevel, animateAction, postUpdateState);
	}
	
	private GameAction arcadeStepOutAction()
	{
		GABlock preUpdateState = GABlock.actionWithBlock(delegate() {
			arcadeScreen = false;
		});
		
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		animateAction.triggerName = "arcadeStepOut";
		animateAction.animationDidRunDelegate = delegate() {
			buttonBackSpriteFader.fadeOut(0.5f);

			setupSoundButton();
		};

		// Hides the statistics panel as part of leaving, finishing any statistics animation still
		// running.
		GABlock resetStatisticsAction = GABlock.actionWithBlock(delegate() {
			if (levelStatisticsActionRunning == true) {
				levelStatisticsAction.finish();
			}
			levelStatisticsAction = levelStatisticsHideAction();
			levelStatisticsAction.run();
		});

		return GASequence.sequenceWithActions(preUpdateState, resetStatisticsAction, animateAction);
	}
	
	private GameAction envitonmentStepInWithEnvironmentId(int envId)
	{
		// Same level choice as the arcade step-in, but falls back to this environment's own
		// remembered slot.
		GABlock preCheckLevel = GABlock.actionWithBlock(delegate() {
			int lowestLevel = findLowestNotPlayedLevelInEnvironment(envId);
			if (lowestLevel == -1)
			{
				levelId = lastSelectedLevelIdInPuzzleEnvironment[envId-1];
			}
			else
			{
				levelId = lowestLevel;
			}
			carouselPuzzleMenu.scrollToItemAtIndex(levelId - 1, false);
		});

		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		// Triggers are built from the id, for example environment 3 fires environmentStepIn_3; the
		// other icons fade out so only the chosen one stays visible.
		animateAction.triggerName = "environmentStepIn_" + envId;
		animateAction.animationDidRunDelegate = delegate() {
			for (int i = 0; i < environmentIconNodes.Length; i++) {
				int currentEnvId = i+1;
				if (currentEnvId != envId) {
					environmentIconNodes[i].GetComponent<SpriteFader>().fadeOut(0.3f);
				}
			}
		};

		GABlock postUpdateState = GABlock.actionWithBlock(delegate() {
			environmentScreen = true;
		});

		return GASequence.sequenceWithActions(preCheckLevel, animateAction, postUpdateState);
	}
	
	private GameAction envitonmentStepOutWithEnvironmentId(int envId)
	{
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		animateAction.triggerName = "environmentStepOut_" + envId;
		// Reverses the step-in by fading the other icons back in; environmentScreen is cleared
		// before the animation starts.
		animateAction.animationDidRunDelegate = delegate() {
			for (int i = 0; i < environmentIconNodes.Length; i++) {
				int currentEnvId = i+1;
				if (currentEnvId != envId) {
					environmentIconNodes[i].GetComponent<SpriteFader>().fadeIn(0.3f);
				}
			}
		};

		GABlock resetStatisticsAction = GABlock.actionWithBlock(delegate() {
			if (levelStatisticsAction.running == true) {
				levelStatisticsAction.finish();
			}
			levelStatisticsAction = levelStatisticsHideAction();
			levelStatisticsAction.run();
		});

		GABlock preUpdateState = GABlock.actionWithBlock(delegate() {
			environmentScreen = false;
		});

		return GASequence.sequenceWithActions(preUpdateState, resetStatisticsAction, animateAction);
	}
	
	GameAction levelStatisticsShowAction()
	{
		// Fills best and last score for the current levelId and mode before the panel becomes
		// visible and the show state plays.
		GABlock preUpdateLevelStats = GABlock.actionWithBlock(delegate() {
			string levelName = null;
			if (gameMode == GameDefs.GameMode.GameModePuzzle) {
				levelName = GameUtils.makePuzzleLevelNameWithId(levelId, environmentId);
			} else {
				levelName = GameUtils.makeArcadeLevelNameWithId(levelId);
			}
			setupStatisticsForLevel(levelName);
			levelStatisticsNode.Visible = true;
		});
		
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = levelStatisticsNode.GetComponent<Animator>();
		animateAction.stateName = "MainMenuLevelStatistics_Show";
		
		return GASequence.sequenceWithActions(preUpdateLevelStats, animateAction);
	}

	GameAction levelStatisticsHideAction()
	{
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = levelStatisticsNode.GetComponent<Animator>();
		animateAction.stateName = "MainMenuLevelStatistics_Hide";
		
		// The panel is made invisible only after the hide state's step completes.
		GABlock postUpdateLevelStats = GABlock.actionWithBlock(delegate() {
			levelStatisticsNode.Visible = false;
		});
		
		return GASequence.sequenceWithActions(animateAction, postUpdateLevelStats);
	}

	private GameAction summaryStepInActionWithGameResult(GameDefs.GameResult gameResult, int starsCount, bool newHighScore)
	{
		// Builds one sequence whose steps play in order; most steps pair an animator state with a
		// sound timed in parallel. For 2 stars, a new high score and no unlock, it holds board,
		// star 1, star 2, pulse, score, left stamp, end and the final block: 8 steps.
		List<GameAction> outActions = new List<GameAction>();
		
		//
		// Move boards and fade out
		//
		GAAnimate animateActionBoard = GAAnimate.createAction();
		animateActionBoard.animator = mainMenuAnimator;
		animateActionBoard.stateName = "MainMenu_SummaryStepStart";
		// The back button and stars counter vanish at once; the full-screen item is shown only
		// when isFullScreanReady reports it is ready.
		animateActionBoard.animationDidRunDelegate = delegate() {
			buttonBackSpriteFader.fadeOut(0f);
			starsSpriteFader.fadeOut(0f);
			
			setupSummaryHeader(1);
			
			if (AATKit.Instance.isFullScreanReady()) {
				AATKit.Instance.showFullScreen(this);
			}
		};
		
		GADelay stepDelay = GADelay.actionWithDuration(GameDefs.GameSummaryStageWhooshDelay);
		GABlock stepDelayTrigger = GABlock.actionWithBlock(delegate() {
			SoundSystem.Instance.playSfx("summary_whoosh");
		});
		
		outActions.Add(GAParallel.parallelWithTwoActions(animateActionBoard, GASequence.sequenceWithTwoActions(stepDelay, stepDelayTrigger)));

		//		
		// Next Add start state for per-stage stamp
		//
		if (starsCount > 0) {
			// These visibility changes happen right away, while the sequence is being built, not
			// when the step plays.
			GameUtils.setVisibility(summaryTextFailedNode.transform, false);
			
			// Add start state for per-stage stamp
			for (int i = 1; i <= starsCount; i++) {
				// Copies the counter because a C# for loop shares one variable across iterations;
				// without the copy every delegate would read starsCount + 1 after the loop ends.
				int localTag = i;
				
				GameUtils.setVisibility(starsNodes[i-1].transform, true);
				
				GAAnimate animateAction = GAAnimate.createAction();
				animateAction.animator = mainMenuAnimator;
				animateAction.stateName = "MainMenu_SummaryStepInStar" + localTag;
				animateAction.animationDidRunDelegate = delegate() {
					
					setupSummaryHeader(1);
					
				};
				
				GADelay actionDelay = GADelay.actionWithDuration(GameDefs.GameSummaryHitEffectDelay);
				GABlock actionDelayTrigger = GABlock.actionWithBlock(delegate() {
					// Star n plays GameSummaryHitEffectsFiles[n - 1] after
					// GameSummaryHitEffectDelay.
					SoundSystem.Instance.playSfx(GameDefs.GameSummaryHitEffectsFiles[localTag-1]);
				});
				
				outActions.Add(GAParallel.parallelWithTwoActions(animateAction, GASequence.sequenceWithTwoActions(actionDelay, actionDelayTrigger)));
			}
			
			//
			// Show all collected stars and pulse them
			//
			GAAnimate animateActionStarsPulse = GAAnimate.createAction();
			animateActionStarsPulse.animator = mainMenuAnimator;
			animateActionStarsPulse.stateName = "MainMenu_SummaryStepInStarsPulse";
			animateActionStarsPulse.animationDidRunDelegate = delegate() {
				
				setupSummaryHeader(1);
				
			};
			
			outActions.Add(animateActionStarsPulse);
			
		} else {
			
			// With no stars, the failed text shows and the whoosh plays alongside the failed
			// animation with no delay.
			GameUtils.setVisibility(summaryTextFailedNode.transform, true);
			
			GAAnimate animateAction = GAAnimate.createAction();
			animateAction.animator = mainMenuAnimator;
			animateAction.stateName = "MainMenu_SummaryStepInFailed";
			animateAction.animationDidRunDelegate = delegate() {
				
				setupSummaryHeader(1);
				
			};
			
			GABlock actionDelayTrigger = GABlock.actionWithBlock(delegate() {
				SoundSystem.Instance.playSfx("summary_whoosh");
			});
			
			outActions.Add(GAParallel.parallelWithTwoActions(animateAction, actionDelayTrigger));
		}
		
		//
		// Slide in level number
		//
		GAAnimate animateActionLevelNumber = GAAnimate.createAction();
		animateActionLevelNumber.animator = mainMenuAnimator;
		animateActionLevelNumber.stateName = "MainMenu_SummaryStepInScore";
		animateActionLevelNumber.animationDidRunDelegate = delegate() {
			
			setupSummaryHeader(1);
			
		};
		
		GABlock actionDelayTriggerR1 = GABlock.actionWithBlock(delegate() {
			SoundSystem.Instance.playSfx("summary_whoosh");
		});
		
		// 24f / 24.0f gives a duration of 1.0 between the whoosh and the low hit sound.
		GADelay actionDelayR1 = GADelay.actionWithDuration(24f / 24.0f);
		
		GABlock actionDelayTriggerR1_ = GABlock.actionWithBlock(delegate() {
			SoundSystem.Instance.playSfx("summary_hit_lo");
		});
		
		outActions.Add(GAParallel.parallelWithTwoActions(animateActionLevelNumber, GASequence.sequenceWithActions(actionDelayTriggerR1, actionDelayR1, actionDelayTriggerR1_)));
		
		//
		// Slide in left stamp
		// 
		if (summaryLeftStampName != null) {
			// Stamp steps exist only when setupSummaryStampsUsingUnlockFlag chose a sprite; the
			// sprite is swapped in when the animation runs.
			GAAnimate animateActionLeftStamp = GAAnimate.createAction();
			animateActionLeftStamp.animator = mainMenuAnimator;
			animateActionLeftStamp.stateName = "MainMenu_SummaryStepInLeftStamp";
			animateActionLeftStamp.animationDidRunDelegate = delegate() {
				
				setupSummaryHeader(1);
				
				GameUtils.replaceSprite(menuTextSprites, summaryLeftStampNode.gameObject, summaryLeftStampName);
			};
			
			GADelay actionDelayR2 = GADelay.actionWithDuration(GameDefs.GameSummaryNewHighscoreHitEffectDelay);
			GABlock actionDelayTrigger2 = GABlock.actionWithBlock(delegate() {
				SoundSystem.Instance.playSfx("summary_hit_hi");
			});
			
			outActions.Add(GAParallel.parallelWithTwoActions(animateActionLeftStamp, GASequence.sequenceWithTwoActions(actionDelayR2, actionDelayTrigger2)));
		}
		
		//
		// Slide in right stamp
		//    
		if (summaryRightStampName != null) {
			GAAnimate animateActionRightStamp = GAAnimate.createAction();
			animateActionRightStamp.animator = mainMenuAnimator;
			animateActionRightStamp.stateName = "MainMenu_SummaryStepInRightStamp";
			animateActionRightStamp.animationDidRunDelegate = delegate() {
				
				setupSummaryHeader(1);
				
				GameUtils.replaceSprite(menuTextSprites, summaryRightStampNode.gameObject, summaryRightStampName);
			};
			
			GADelay actionDelayR2 = GADelay.actionWithDuration(GameDefs.GameSummaryHitEffectDelay);
			GABlock actionDelayTrigger2 = GABlock.actionWithBlock(delegate() {
				SoundSystem.Instance.playSfx("summary_hit_hi");
			});
			
			outActions.Add(GAParallel.parallelWithTwoActions(animateActionRightStamp, GASequence.sequenceWithTwoActions(actionDelayR2, actionDelayTrigger2)));
		}
		
		
		GAAnimate animateActionEnd = GAAnimate.createAction();
		animateActionEnd.animator = mainMenuAnimator;
		animateActionEnd.stateName = "MainMenu_SummaryStepInEnd";
		animateActionEnd.animationDidRunDelegate = delegate() {
			
			setupSummaryHeader(1);
			
			//
			// Enable play next button if there is a next level available
			//
			bool nextLevelAvailable = false;
			
			string nextLevelName;
			if (gameMode == GameDefs.GameMode.GameModePuzzle) {
				nextLevelName = GameUtils.makePuzzleLevelNameWithId(levelId + 1, environmentId);
			} else {
				nextLevelName = GameUtils.makeArcadeLevelNameWithId(levelId + 1);
			}
			
			ModulesGameLevelStats nextLevelStats = database.levelsStats[nextLevelName];
			ModulesGameLevelProperties nextLevelProperties = database.levelsProperties[nextLevelName];
			
			// Enables play-next only when the next id has both a stats and a properties entry and
			// is available and unlocked. This code only ever sets enabled to true.
			if (nextLevelStats != null && nextLevelProperties != null && nextLevelProperties.available == true && nextLevelStats.unlocked == true) {
				
				nextLevelAvailable = true;
				
			}
			
			if (nextLevelAvailable == true) {
				
				summaryPlayNextButton.enabled = true;
				
			}
			
		};
		
		outActions.Add(animateActionEnd);
		
		GABlock transitionEnded = GABlock.actionWithBlock(delegate() {
			// menuState becomes Summary only after every earlier step has played; the same block
			// enables promo and calls rateThisGame.
			menuState = MenuState.Summary;
			
			AATKitBinding.EnablePromo();
			
			UnityWebViewPluginBindings.Instance.rateThisGame();
		});
		
		outActions.Add(transitionEnded);
		
		return GASequence.sequenceWithActionArray(outActions.ToArray());
	}
		
	private GameAction summaryStepOutAction(int starsCount, bool newHighScore)
	{
		GAAnimate animateAction = GAAnimate.createAction();
		animateAction.animator = mainMenuAnimator;
		// Arcade uses its own step-out state.
		animateAction.stateName = gameMode == GameDefs.GameMode.GameModePuzzle ? "MainMenu_SummaryStepOut" : "MainMenu_SummaryStepOutArcade";
		animateAction.animationDidRunDelegate = delegate() {
			buttonBackSpriteFader.fadeIn(0.5f);
			starsSpriteFader.fadeIn(0.5f);
			
			setupSummaryHeader(1);
			
			// Restores the three star nodes from starsCount (2 shows indices 0 and 1 and hides 2),
			// and each stamp node from whether a name was chosen.
			for (int i = 0; i < 3; i++) {
				GameUtils.setVisibility(starsNodes[i].transform, i < starsCount);
			}
			
			GameUtils.setVisibility(summaryTextFailedNode.transform, starsCount == 0);
			
			GameUtils.setVisibility(summaryLeftStampNode.transform, summaryLeftStampName != null);
			if (summaryLeftStampName != null) {
				GameUtils.replaceSprite(menuTextSprites, summaryLeftStampNode.gameObject, summaryLeftStampName);
			}
			
			GameUtils.setVisibility(summaryRightStampNode.transform, summaryRightStampName != null);
			if (summaryRightStampName != null) {
				GameUtils.replaceSprite(menuTextSprites, summaryRightStampNode.gameObject, summaryRightStampName);
			}

			if (gameMode == GameDefs.GameMode.GameModePuzzle) {
				GameUtils.setVisibility(puzzleLevelSelectionCarouselFrontNode.transform, true);
			} else {
				GameUtils.setVisibility(arcadeLevelSelectionCarouselFrontNode.transform, true);
			}
			
			//
			// Enable play next button if there is a next level available
			//
			bool nextLevelAvailable = false;
			
			string nextLevelName;
			if (gameMode == GameDefs.GameMode.GameModePuzzle) {
				nextLevelName = GameUtils.makePuzzleLevelNameWithId(levelId + 1, environmentId);
			} else {
				nextLevelName = GameUtils.makeArcadeLevelNameWithId(levelId + 1);
			}
			
			ModulesGameLevelStats nextLevelStats = database.levelsStats[nextLevelName];
			ModulesGameLevelProperties nextLevelProperties = database.levelsProperties[nextLevelName];
			
			if (nextLevelStats != null && nextLevelProperties != null && nextLevelProperties.available == true && nextLevelStats.unlocked == true) {
				
				nextLevelAvailable = true;
				
			}
			
			if (nextLevelAvailable == true) {
				
				summaryPlayNextButton.enabled = true;
				
			}
		};
		
		// After the step-out, the carousel scrolls with animation to the level just played.
		GABlock preUpdateLevelSelectionCarousel = GABlock.actionWithBlock(delegate() {
			if (gameMode == GameDefs.GameMode.GameModePuzzle) {
				puzzleLevelSelectionCarouselFrontNode.GetComponent<ModulesCarouselMenu>().scrollToItemAtIndex(levelId-1, true);
			} else {
				arcadeLevelSelectionCarouselFrontNode.GetComponent<ModulesCarouselMenu>().scrollToItemAtIndex(levelId-1, true);
			}
		});
		
		return GASequence.sequenceWithTwoActions(animateAction, preUpdateLevelSelectionCarousel);
	}
	
	//
	//	Transition to game
	//
	private void runGameWithMode(GameDefs.GameMode gameMode, int environmentId, string levelName)
	{
		// Steps run in order: show loading and set Game, hide statistics, slide the loading bar
		// in, configure and load the scene, hide loading, then start the game, restore the icon
		// sorting layers and jump the menu animator to its clear state.
		GABlock preUpdateState = GABlock.actionWithBlock(delegate() {
			AATKitBinding.DisablePromo();
			
			loadingNode.Visible = true;
			menuState = MenuState.Game;
		});
		
		GABlock updateStatisticsTrigger = GABlock.actionWithBlock(delegate() {
			if (levelStatisticsActionRunning == true) {
				levelStatisticsAction.finish();
			}
			levelStatisticsAction = levelStatisticsHideAction();
			levelStatisticsAction.run();
		});
		
		GAAnimate slideInLoadingBar = GAAnimate.createAction();
		slideInLoadingBar.triggerName = "loadingSlideIn";
		slideInLoadingBar.animator = loadingNode.GetComponent<Animator>();
		slideInLoadingBar.animationDidRunDelegate = delegate () {
		};
		
		GABlock postUpdateState = GABlock.actionWithBlock(delegate() {
			loadingNode.Visible = false;
			slideInLoadingBar.animator.SetTrigger("loadingHide");
		});

		GABlock scenePreStart = GABlock.actionWithBlock(delegate() {
			scene.gameMode = gameMode;
			// The scene takes a zero-based environment, so id 1 becomes 0.
			scene.environment = environmentId - 1;
			scene.levelFileName = GameUtils.makeLevelFileName(levelName);
			scene.target = this;
			scene.load();
			scene.notifyEnablerGameStarted();
		});
		
		GABlock scenePostStart = GABlock.actionWithBlock(delegate() {
			scene.startGame();
			setupSummaryEnvIslandsSortingLayers(0);
			
			clearScene();
			animatorStateNameHash = Animator.StringToHash("MainMenu_Clear");
		});

		// A running transition is finished here rather than blocking the start.
		if (actionRunning == true) {
			action.finish();
		}
		action = GASequence.sequenceWithActions(preUpdateState, updateStatisticsTrigger, slideInLoadingBar, scenePreStart, postUpdateState, scenePostStart);
		action.run();
	}
	
	//
	// GameDelegate
	//
	
	public void gameDidFinishWithResult(Game game, GameDefs.GameResult gameResult, int score, int scoreAux, int bubblesUsed, int totalTimeInseconds, string[] log) {
		
		string levelNameForFlurry;
		// The level name is rebuilt from the stored mode, levelId and environmentId, not from the
		// game object.
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			levelNameForFlurry = GameUtils.makePuzzleLevelNameWithId(levelId, environmentId);
		} else {
			levelNameForFlurry = GameUtils.makeArcadeLevelNameWithId(levelId);
		}
		// Logs gameWon or gameLost with that level name before progress is updated.
		if (gameResult == GameDefs.GameResult.GameResultWin) {
			UnityWebViewPluginBindings.Instance.flurryLogEvent("gameWon", "levelName", levelNameForFlurry);
		} else {
			UnityWebViewPluginBindings.Instance.flurryLogEvent("gameLost", "levelName", levelNameForFlurry);
		}
		
		gameScore = score;
		// Progress receives the previous gameEndResult and returns the one the summary reads for
		// stars, stamps and high score; gameResult is stored before showSummary reads it.
		gameEndResult = progress.handleGameLevelEndWithResult(gameResult, score, scoreAux, bubblesUsed, totalTimeInseconds, levelNameForFlurry, gameEndResult, log);
		this.gameResult = gameResult;
		
		showSummary();
	}
	
	public void gameDidCancel(Game game) {
		
		buttonBackSpriteFader.fadeIn(0f);
		starsSpriteFader.fadeIn(0f);
		
		string key = null;
		string levelNameForFlurry;
		
		menuState = MenuState.Level;
		
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			
			setupPuzzleStarsCounter();
			
			// Chooses the step-in state for the level screen (environment 2 gives
			// MainMenu_Environment2StepIn) and plays it at normalized time 1.0 to land on its end
			// pose.
			key = "MainMenu_Environment" + environmentId + "StepIn";
			levelNameForFlurry = GameUtils.makePuzzleLevelNameWithId(levelId, environmentId);
			
		} else {
			
			setupArcadeStarsCounter();
			
			key = "MainMenu_ArcadeStepIn";
			levelNameForFlurry = GameUtils.makeArcadeLevelNameWithId(levelId);
			
		}
		
		UnityWebViewPluginBindings.Instance.flurryLogEvent("gameCanceled", "levelName", levelNameForFlurry);
		
		mainMenuAnimator.Play(key, 0, 1.0f);
		
		if (gameMode == GameDefs.GameMode.GameModePuzzle) {
			// The carousel scrolls back to the cancelled level's index.
			carouselPuzzleMenu.scrollToItemAtIndex(levelId - 1, true);
		} else {
			carouselArcadeMenu.scrollToItemAtIndex(levelId - 1, true);
		}
	}
	
	public void gameDidRestart(Game game) {
		// On restart only the icon sorting layers are restored.
		setupSummaryEnvIslandsSortingLayers(0);
	}
	
	//
	// ModulesCarouselMenuDelegate
	//
	public float carouselMenenuItemWidth(ModulesCarouselMenu carouselMenu)
	{
		// Width comes from the first item's BoxCollider2D, so all items are treated as equal
		// width; an unknown carousel gets 0.
		if (carouselMenu.gameObject.Equals(puzzleLevelSelectionCarouselFrontNode)) {
			return puzzleLevelSelectionCarouselItems[0].GetComponent<BoxCollider2D>().size.x;			
		} else if (carouselMenu.gameObject.Equals(arcadeLevelSelectionCarouselFrontNode)) {
			return arcadeLevelSelectionCarouselItems[0].GetComponent<BoxCollider2D>().size.x;
		}
		return 0;
	}
	
	public void carouselMenuDidSelectItemAtIndex(ModulesCarouselMenu carouselMenu, int itemIndex)
	{
		if (actionRunning == false) {
			SoundSystem.Instance.playSfx("button_pressed");
			
			// Tapping the current item starts its level if it is unlocked and available; tapping
			// any other item only scrolls it into place. The tap sound plays in both cases.
			if (carouselMenu.CurrentItemIndex == itemIndex) {
				levelId = itemIndex + 1;
				
				if (gameMode == GameDefs.GameMode.GameModeArcade) {
					// Arcade draws Random.Range(1, 5), which yields 1 to 4, until it lands on an
					// unlocked environment.
					environmentId = UnityEngine.Random.Range(1, 5);
					while (progress.isEnvironmentUnlocked(environmentId) == false) {
						environmentId = UnityEngine.Random.Range(1, 5);
					}
				}
				
				string levelName = null;
				
				if (gameMode == GameDefs.GameMode.GameModePuzzle) {
					levelName = GameUtils.makePuzzleLevelNameWithId(levelId, environmentId);
				} else {
					levelName = GameUtils.makeArcadeLevelNameWithId(levelId);
				}
				
				ModulesGameLevelStats levelStats = database.levelsStats[levelName];
				ModulesGameLevelProperties levelProperties = database.levelsProperties[levelName];
				if (levelStats.unlocked == true && levelProperties.available == true) {
					runGameWithMode(gameMode, environmentId, levelName);
				}
			} else {
				carouselMenu.scrollToItemAtIndex(itemIndex, true);
			}
		}
	}

	public void carouselMenuDidScrollToItemAtIndex(ModulesCarouselMenu carouselMenu, int itemIndex)
	{	
		// Remembers the level for the screen in use: environment 2 scrolled to index 6 stores 7 in
		// slot 1. Then the statistics panel replays hide followed by show for the new level.
		levelId = itemIndex + 1;
		if (environmentScreen == true) {
			lastSelectedLevelIdInPuzzleEnvironment[environmentId-1] = levelId;
		} else if (arcadeScreen == true) {
			lastSelectedLevelIdInArcade = levelId;
		}
		
		if (levelStatisticsActionRunning == true) {
			levelStatisticsAction.finish();
		}
		levelStatisticsAction = GASequence.sequenceWithActions(levelStatisticsHideAction(), levelStatisticsShowAction());
		levelStatisticsAction.run();
	}
	
	//
	// ModulesCarouselMenuDataSource
	//
	public int numberOfItemsInCarouselMenu(ModulesCarouselMenu carouselMenu)
	{
		// Counts come from the fixed item arrays, 25 puzzle and 100 arcade, and 0 for any other
		// carousel.
		if (carouselMenu.gameObject.Equals(puzzleLevelSelectionCarouselFrontNode)) {
			return puzzleLevelSelectionCarouselItems.Length;
		} else if (carouselMenu.gameObject.Equals(arcadeLevelSelectionCarouselFrontNode)) {
			return arcadeLevelSelectionCarouselItems.Length;
		}
		return 0;
	}
	
	public GameObject carouselMenuNodeForItemAtIndex(ModulesCarouselMenu carouselMenu, int index)
	{
		// The index goes straight into the array, so it must be below the count returned above;
		// any other carousel gets null.
		if (carouselMenu.gameObject.Equals(puzzleLevelSelectionCarouselFrontNode)) {
			return puzzleLevelSelectionCarouselItems[index];
		} else if (carouselMenu.gameObject.Equals(arcadeLevelSelectionCarouselFrontNode)) {
			return arcadeLevelSelectionCarouselItems[index];
		}
		return null;
	}
}
