// The main scene: singletons (touch, sound, sprites, texts, web view bindings, FPS), the background, the main menu with its
// islands, carousels, summary and buttons, the pause menu and the game scene controller. Layout on the 7.68 x 10.24 screen
// (rows): y 4.7 back and stars; 3.6 islands; 2.4 puzzle/arcade; 0.3..1.5 the items of the carousel on screen; -2.2
// help/about buttons; -3.2 summary buttons; -4 level statistics; -4.7 sound/more games/help/about. The pause menu's
// panels wait off screen to the right (x 8, 16, 24, 32), where a slide-in starts (PauseMenuAnimationCurves moves them).
using UnityEngine;
using System.Collections.Generic;

public static partial class GameStart
{
	/// <summary>
	/// clips() turns these names into the clips of sound.music, in this same order.
	/// </summary>
	static readonly string[] musicNames = { "bubble_shooter_menu", "bubble_shooter_puzzle", "bubble_shooter_arcade" };
	/// <summary>
	/// The 33 sound effect names become sound.sfx in this order, so inserting one shifts the
	/// position of every later entry.
	/// </summary>
	static readonly string[] sfxNames = {
		"button_pressed", "bomb", "crossbow_changebubble", "crossbow_shot", "powerup_coin", "powerup_laser", "powerup_obtain",
		"puzzle_endbubbles", "summary_whoosh", "summary_hit_lo", "summary_hit_med", "summary_hit_hi", "wall_bounce",
		"pop_single1", "pop_groupsmall1", "pop_groupmedium1", "pop_grouplarge1", "pop_single2", "pop_groupsmall2", "pop_groupmedium2", "pop_grouplarge2",
		"env_castle_start", "env_castle_won", "env_castle_lost", "env_forest_start", "env_forest_won", "env_forest_lost",
		"env_rocks_start", "env_rocks_won", "env_rocks_lost", "env_crystals_start", "env_crystals_won", "env_crystals_lost" };
	/// <summary>
	/// Indexed by environment from 0; each name goes into object names, the icon callback
	/// "onSelectEnvironment" + name (for example onSelectEnvironmentCastle) and the game scene's
	/// background sprite name, so renaming one changes the method its icon calls.
	/// </summary>
	static readonly string[] environmentNames = { "Castle", "Woods", "Rocks", "Crystal" };
	/// <summary>
	/// Five tags, indexed 0 to 4 by the reward, slot machine and selector loops; the order also
	/// decides which bonus renderer field gets which button (0 pause through 4 dynamite).
	/// </summary>
	static readonly string[] powerupTags = { "powerup_pause", "powerup_bounce", "powerup_rainbow", "powerup_laser", "powerup_dynamite" };

	/// <summary>
	/// Makes a root object of that name holding just the component T and returns the component, for
	/// the scene-wide services below.
	/// </summary>
	static T single<T>(string name) where T : Component
	{
		return node(name, null, 0, 0).AddComponent<T>();
	}

	/// <summary>
	/// Each clip carries only its name: one sample on one channel at 44100 Hz, not streamed.
	/// </summary>
	static AudioClip[] clips(string[] names)
	{
		AudioClip[] a = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) {
			a[i] = AudioClip.Create(names[i], 1, 1, 44100, false);
		}
		return a;
	}

	/// <summary>
	/// Order matters here: the menu object must exist before the buttons that target it, the
	/// summary before MainMenuAnimationCurves looks it up by name, and the scene controller before
	/// the pause menu that links to it.
	/// </summary>
	static void buildMainScene()
	{
		camera();
		single<TouchDispatcher>("TouchDispatcher");
		SoundSystem sound = single<SoundSystem>("SoundSystem");
		// SoundSystem's object also gets the AudioSource.
		sound.gameObject.AddComponent<AudioSource>();
		sound.music = clips(musicNames);
		sound.sfx = clips(sfxNames);
		single<SpriteTextureCache>("SpriteTextureCache");
		single<TextLocalizer>("TextLocalizer");
		single<UnityWebViewPluginBindings>("UnityWebViewPluginBindings");
		single<FPSDisplay>("FPSDisplay");

		// background
		GameObject mainScene = node("MainScene", null, 0, 0);
		SceneNodeMainSceneNode mainSceneNode = mainScene.AddComponent<SceneNodeMainSceneNode>();
		SpriteGradient sky = node("Sky", mainScene, 0, 0).AddComponent<SpriteGradient>();
		sky.transform.localScale = new Vector3(768, 1024, 1);
		sky.color1 = new Color(0.3f, 0.6f, 1f);
		sky.color2 = new Color(0.8f, 0.9f, 1f);
		for (int i = 0; i < 2; i++) {
			// Two cloud strips: i = 0 sits at x 0, y 4 with speed 0.1; i = 1 sits one screen width
			// to the right at x 7.68, y 3.4 with speed 0.2.
			SpriteRenderer clouds = sprite("Clouds" + (i + 1), mainScene, i * 7.68f, 4f - i * 0.6f);
			clouds.sprite = blank("clouds", 768, 100);
			clouds.gameObject.AddComponent<SpriteParalax>().speed = 0.1f + i * 0.1f;
		}

		// The menu is a root object, not a child of MainScene, so it is not moved or hidden with
		// the background.
		GameObject menu = node("MainMenu", null, 0, 0);
		SceneNodeMainMenuNode m = menu.AddComponent<SceneNodeMainMenuNode>();
		// the intro ends with the daily reward check; the puzzle and arcade step-ins, and the summary's step-outs back to them,
		// show their stars counters
		animator(menu, "MainMenu_Idle", "MainMenu_Idle", "checkReward", "puzzleStepIn", "setupPuzzleStarsCounter", "arcadeStepIn", "setupArcadeStarsCounter",
			"MainMenu_SummaryStepOut", "setupPuzzleStarsCounter", "MainMenu_SummaryStepOutArcade", "setupArcadeStarsCounter");
		// The handler is given the menu object and the method name OnBackKeyPressed.
		BackKeycodeHandler backKey = node("BackKeyHandler", null, 0, 0).AddComponent<BackKeycodeHandler>();
		backKey.gameObject = menu;
		backKey.methodName = "OnBackKeyPressed";

		// A full-screen 7.68 x 10.24 collider whose touches go to the menu; it lies in no screen
		// list, so the curves show it on every screen and hide it only in MainMenu_Clear.
		SceneNodeMainMenuTouchLayerNode touchLayer = node("TouchLayer", menu, 0, 0).AddComponent<SceneNodeMainMenuTouchLayerNode>();
		touchLayer.pCollider = box(touchLayer.gameObject, 7.68f, 10.24f);
		touchLayer.callbackObject = menu;

		// top bar
		GameObject backButton = button("ButtonBack", menu, -3f, 4.7f, menu, "onBack").gameObject;
		m.buttonBackSpriteFader = backButton.AddComponent<SpriteFader>();
		// With the stars node at x 2.6, the star icon lands at x 1.9 and both counter fonts at x
		// 2.9.
		GameObject stars = node("Stars", menu, 2.6f, 4.7f);
		sprite("star", stars, -0.7f, 0);
		m.starsSpriteFader = stars.AddComponent<SpriteFader>();
		m.starsCounterNode = stars.AddComponent<SceneNodeStarsCounterNode>();
		m.starsCounterNode.textOutline = font("outline", stars, 0.3f, 0);
		m.starsCounterNode.text = font("text", stars, 0.3f, 0);

		// headers and islands
		m.puzzleHeaderParent = node("PuzzleHeader", menu, 0, 4.0f);
		sprite("header", m.puzzleHeaderParent, 0, 0);
		m.arcadeHeaderParent = node("ArcadeHeader", menu, 0, 4.0f);
		sprite("header", m.arcadeHeaderParent, 0, 0);
		m.environmentHeaderParents = new GameObject[GameDefs.GameEnvironmentsCount];
		m.environmentIconNodes = new GameObject[GameDefs.GameEnvironmentsCount];
		// Icons step 1.8 apart from -2.7, so four environments give x -2.7, -0.9, 0.9 and 2.7 on
		// row 3.6.
		for (int i = 0; i < GameDefs.GameEnvironmentsCount; i++) {
			m.environmentHeaderParents[i] = node("EnvironmentHeader" + environmentNames[i], menu, 0, 4.0f);
			sprite("header", m.environmentHeaderParents[i], 0, 0);
			ControlSpriteButton icon = button("EnvironmentIcon" + environmentNames[i], menu, -2.7f + i * 1.8f, 3.6f, menu, "onSelectEnvironment" + environmentNames[i], 1.6f, 1.2f);
			SceneNodeEnvironmentIconNode iconNode = icon.gameObject.AddComponent<SceneNodeEnvironmentIconNode>();
			iconNode.controlNode = icon;
			island(icon.gameObject);
			// The padlock is a child of the icon, 0.3 below its centre, so it moves and hides with
			// it.
			iconNode.padlock = sprite("padlock", icon.gameObject, 0, -0.3f).gameObject;
			icon.gameObject.AddComponent<SpriteFader>();
			icon.gameObject.AddComponent<SpriteSortingLayerUpdater>().origninalSortingLayerName = "Menu1";
			m.environmentIconNodes[i] = icon.gameObject;
		}

		// mode buttons and the arcade island
		GameObject puzzleButton = button("ButtonPuzzle", menu, -2.4f, 2.4f, menu, "onSelectPuzzle", 2f, 0.8f).gameObject;
		GameObject arcadeButton = button("ButtonArcade", menu, 0, 2.4f, menu, "onSelectArcade", 2f, 0.8f).gameObject;
		// The arcade island sits on the mode buttons' row at x 2.4 but belongs only to the Arcade
		// screen list.
		ControlSpriteButton arcadeIcon = button("EnvironmentIconArcade", menu, 2.4f, 2.4f, menu, "onSelectArcadeIconNode", 2f, 0.8f);
		arcadeIcon.gameObject.AddComponent<SceneNodeEnvironmentArcadeIconNode>().controlNode = arcadeIcon;
		arcadeIcon.gameObject.AddComponent<SpriteSortingLayerUpdater>().origninalSortingLayerName = "Menu1";
		island(arcadeIcon.gameObject);
		m.environmentArcadeIconNode = arcadeIcon.gameObject;

		// level carousels
		m.puzzleLevelSelectionCarouselFrontNode = carousel("PuzzleLevelSelectionCarousel", menu, 1.85f, -1f);
		// Both carousels share one spot; the screen lists decide which is shown: the puzzle one
		// for every EnvironmentN screen, the arcade one for Arcade.
		m.arcadeLevelSelectionCarouselFrontNode = carousel("ArcadeLevelSelectionCarousel", menu, 1.85f, -1f);

		// level statistics and loading stripe
		GameObject statistics = node("LevelStatistics", menu, 0, -4f);
		m.levelStatisticsNode = statistics.AddComponent<SceneNodeLevelStatisticsNode>();
		animator(statistics, null);
		m.levelStatisticsNode.bestScoreNode = labelText("BestScore", statistics, -1.8f, 0);
		m.levelStatisticsNode.lastScoreNode = labelText("LastScore", statistics, 1.8f, 0);
		m.moreLevelsStatsNode = node("MoreLevelStats", menu, 0, -4f).AddComponent<SceneNodeMoreLevelStatsNode>();
		// Loading is skipped when panels are collected, so the curves never hide or show it.
		GameObject loading = node("Loading", menu, 0, 0);
		m.loadingNode = loading.AddComponent<SceneNodeMainMenuLoadingNode>();
		animator(loading, null);
		sprite("stripe", loading, 0, 0);

		// Must run before the lookup of the child named "Summary" below.
		summary(m, menu);

		// bottom bar
		m.buttonSound = button("ButtonSound", menu, -3f, -4.7f, menu, "onSelectSoundOnOff");
		button("ButtonMoreGames", menu, -1.5f, -4.7f, menu, "onSelectGetMoreGames");
		button("ButtonHelp", menu, 0, -4.7f, menu, "onSelectShowHelp");
		button("ButtonAbout", menu, 1.5f, -4.7f, menu, "onSelectShowAbout");

		// what the menu's animations show and hide (the loading stripe stays: it runs while the menu is cleared)
		MainMenuAnimationCurves curves = menu.AddComponent<MainMenuAnimationCurves>();
		curves.animator = menu.GetComponent<Animator>();
		// Finds the summary by the name summary() gives it; if that name changes, FindChild finds
		// nothing and reading gameObject throws.
		curves.summary = menu.transform.FindChild("Summary").gameObject;
		List<GameObject> panels = new List<GameObject>();
		// Only direct children of the menu are walked, so every panel above becomes one entry;
		// anything added to the menu after this loop is never shown or hidden by the curves.
		foreach (Transform child in menu.transform) {
			if (child.gameObject != curves.summary && child.gameObject != loading) {
				panels.Add(child.gameObject);
			}
		}
		curves.panels = panels.ToArray();
		curves.carousels = new GameObject[] { m.puzzleLevelSelectionCarouselFrontNode, m.arcadeLevelSelectionCarouselFrontNode };
		// A panel in no list (back button, stars, statistics, bottom buttons) shows on every
		// screen; a listed one shows only while its screen is current.
		curves.screens = new Dictionary<string, GameObject[]> {
			{ "Main", new GameObject[] { puzzleButton, arcadeButton } },
			{ "Islands", new GameObject[] { m.environmentIconNodes[0], m.environmentIconNodes[1], m.environmentIconNodes[2], m.environmentIconNodes[3], m.puzzleHeaderParent } },
			{ "Arcade", new GameObject[] { m.environmentArcadeIconNode, m.arcadeHeaderParent, m.arcadeLevelSelectionCarouselFrontNode } } };
		// Keys start at Environment1 to match the state names: environmentStepIn_2 gives
		// "Environment2", whose list holds icon 1, header 1 and the puzzle carousel; every name
		// screenOf can return must have a key, or reading screens throws.
		for (int i = 0; i < GameDefs.GameEnvironmentsCount; i++) {
			curves.screens["Environment" + (i + 1)] = new GameObject[] { m.environmentIconNodes[i], m.environmentHeaderParents[i], m.puzzleLevelSelectionCarouselFrontNode };
		}

		// pause menu and the game scene controller
		GameObject controller = node("SceneControllerGameSceneController", null, 0, 0);
		SceneControllerGameSceneController scene = controller.AddComponent<SceneControllerGameSceneController>();
		// The controller gets its own Actions child node.
		scene.actions = node("Actions", controller, 0, 0);
		m.scene = scene;
		// pauseMenu links itself to scene and targets its buttons at scene's object, so scene must
		// be set up first.
		SceneNodeGamePauseMenuNode pause = pauseMenu(scene);

		// GameSceneEnabler receives the background, the menu and the pause menu built above.
		GameSceneEnabler enabler = single<GameSceneEnabler>("GameSceneEnabler");
		enabler.MainScene = mainSceneNode;
		enabler.MainMenu = m;
		enabler.PauseMenu = pause;
	}

	// the island of an environment icon: idles in a loop, now and then a random animation that goes back to idle
	// (animation event "playAnim" at each idle's end)
	static void island(GameObject icon)
	{
		GameObject o = node("Island", icon, 0, 0);
		o.AddComponent<SpriteRenderer>();
		SceneNodeEnvironmentIslandNode island = o.AddComponent<SceneNodeEnvironmentIslandNode>();
		// Starts in Island_Idle and sends playAnim when an idle ends.
		Animator a = animator(o, "Island_Idle", "Island_Idle", "playAnim");
		// Idle transitions back to idle, so with no other animation chosen the island keeps
		// idling.
		Engine.AddStateTransition(a, "Island_Idle", "Island_Idle");
		// Three clips named Island_Anim1 to Island_Anim3, each given a transition back to
		// Island_Idle.
		island.animations = new AnimationClip[3];
		for (int i = 0; i < 3; i++) {
			island.animations[i] = new AnimationClip();
			island.animations[i].name = "Island_Anim" + (i + 1);
			Engine.AddStateTransition(a, island.animations[i].name, "Island_Idle");
		}
	}

	// a level carousel drawn at 0.7 scale; its items lie below its centre, where its pan area is
	static GameObject carousel(string name, GameObject parent, float y, float panY)
	{
		GameObject o = node(name, parent, 0, y);
		o.transform.localScale = new Vector3(0.7f, 0.7f, 1);
		// A 10.97 x 2.4 box at 0.7 scale covers about 7.68 x 1.68 units, the full screen width.
		box(o, 10.97f, 2.4f);
		o.AddComponent<ModulesCarouselMenu>();
		ModulesPanGestureRecognizer pan = o.AddComponent<ModulesPanGestureRecognizer>();
		// With panY -1 at 0.7 scale, the pan area's centre sits 0.7 below the carousel, at y 1.15
		// for a carousel at 1.85.
		pan.pCollider = box(node("PanArea", o, 0, panY), 10.97f, 2.4f);
		pan.touchPriority = 2;
		pan.swallowsTouches = true;
		return o;
	}

	static void summary(SceneNodeMainMenuNode m, GameObject menu)
	{
		// This name is what the curves lookup searches for.
		GameObject s = node("Summary", menu, 0, 0);
		m.summaryBackgroundNode = sprite("background", s, 0, 0.5f);
		m.summaryBackground2Node = sprite("background2", s, 0, 0.5f);
		m.summaryStageLabelNode = node("stageLabel", s, 0, 1.5f);
		m.summaryStageTextNode = m.summaryStageLabelNode.AddComponent<SpriteRenderer>();
		m.summaryStageNumberOutlineNode = font("stageNumberOutline", m.summaryStageLabelNode, 1f, 0);
		m.summaryStageNumberNode = font("stageNumber", m.summaryStageLabelNode, 1f, 0);
		m.summaryScoreTextOutlineNode = font("scoreOutline", s, 0, 0.2f);
		m.summaryScoreTextNode = font("score", s, 0, 0.2f);
		m.summaryTextFailedNode = sprite("textFailed", s, 0, 1f);
		// The middle star sits 0.2 higher than the outer two.
		m.summaryStar1Node = sprite("star1", s, -1f, 1f);
		m.summaryStar2Node = sprite("star2", s, 0, 1.2f);
		m.summaryStar3Node = sprite("star3", s, 1f, 1f);
		// Star order 1 to 3 matches the first three summary step-in states in
		// MainMenuAnimationCurves, which pairs them by index.
		m.starsNodes = new GameObject[] { m.summaryStar1Node.gameObject, m.summaryStar2Node.gameObject, m.summaryStar3Node.gameObject };
		// Left then right stamp match the last two summary step-in states, which the curves also
		// read through these fields.
		m.summaryLeftStampNode = sprite("leftStamp", s, -2f, -1f);
		m.summaryRightStampNode = sprite("rightStamp", s, 2f, -1f);
		m.summaryLeftStampNode.sprite = blank("icon_hiscore", 150, 100);
		m.summaryRightStampNode.sprite = blank("icon_unlock_stages", 150, 100);
		// The localizer covers only the two stamp renderers, from the MenuText atlas, with an
		// empty image list.
		SpriteLocalizer localizer = s.AddComponent<SpriteLocalizer>();
		localizer.spriteAtlas = SpriteLocalizer.SpriteAtlas.MenuText;
		localizer.spriteRenderers = new SpriteRenderer[] { m.summaryLeftStampNode, m.summaryRightStampNode };
		localizer.images = new UnityEngine.UI.Image[0];
		button("ButtonSummaryOk", s, -3f, -3.2f, menu, "onSelectSummaryOk");
		button("ButtonSummaryRestart", s, -1.5f, -3.2f, menu, "onSelectSummaryRestart");
		// Kept in a field because the curves turn it off at MainMenu_SummaryStepStart.
		m.summaryPlayNextButton = button("ButtonSummaryPlayNext", s, 0, -3.2f, menu, "onSelectSummaryPlayNext");
		m.summaryAreaButton = button("ButtonSummaryArea", s, 1.5f, -3.2f, menu, "summaryAreaButtonOnPressed").gameObject;
	}

	static SceneNodeGamePauseMenuNode pauseMenu(SceneControllerGameSceneController scene)
	{
		// Most buttons below send to the scene controller's object; the slot stop button and the
		// selector's powerup buttons send to their own panel instead.
		GameObject target = scene.gameObject;
		GameObject o = node("PauseMenu", null, 0, 0);
		SceneNodeGamePauseMenuNode p = o.AddComponent<SceneNodeGamePauseMenuNode>();
		// This one animator is shared by the pause menu, the slot machine and
		// PauseMenuAnimationCurves.
		Animator pauseAnimator = animator(o, "GamePauseMenu_Idle");
		scene.pauseMenuNode = p;

		// Pause buttons step 1.2 down from y 1.5: 1.5, 0.3, -0.9, -2.1.
		GameObject panel = node("PausePanel", o, 8f, 0);
		p.ButtonResume = button("ButtonResume", panel, 0, 1.5f, target, "onResumeSelected").gameObject;
		p.ButtonRetry = button("ButtonRetry", panel, 0, 0.3f, target, "onRestartSelected").gameObject;
		p.ButtonMenu = button("ButtonMenu", panel, 0, -0.9f, target, "onMenuSelected").gameObject;
		p.ButtonSound = button("ButtonPauseSound", panel, 0, -2.1f, target, "onSoundSelected").gameObject;

		// daily reward
		GameObject reward = node("RewardNotification", o, 16f, 0);
		SceneNodeRewardNotificationNode r = reward.AddComponent<SceneNodeRewardNotificationNode>();
		p.rewardNotificationNode = r;
		// Six entries: the five bonus buttons' renderers, then the ripple.
		SpriteRenderer[] bonus = new SpriteRenderer[6];
		// Bonus buttons step 0.7 from -1.4, giving x -1.4, -0.7, 0, 0.7, 1.4; each sends
		// rewardSelected to the reward node itself and carries its powerup tag.
		for (int i = 0; i < 5; i++) {
			ControlSpriteButton b = button("Bonus_" + powerupTags[i], reward, -1.4f + i * 0.7f, 0.22f, reward, "rewardSelected", 0.6f, 0.6f);
			b.gameObject.tag = powerupTags[i];
			// The renderer comes from the button, which button() always gives a SpriteRenderer.
			bonus[i] = b.GetComponent<SpriteRenderer>();
		}
		bonus[5] = sprite("BonusRipple", reward, 0, 0.22f);
		r.bonusPauseSpriteRenderer = bonus[0];
		r.bonusBounceSpriteRenderer = bonus[1];
		r.bonusRainbowSpriteRenderer = bonus[2];
		r.bonusLaserSpriteRenderer = bonus[3];
		r.bonusDynamiteSpriteRenderer = bonus[4];
		r.bonusRippleSpriteRenderer = bonus[5];
		// The reward node has no Renderer, so these text meshes get no sorting helper.
		r.text = textMesh("Text", reward, 0, 1.5f);
		r.textBottom = textMesh("TextBottom", reward, 0, -1f);
		button("ButtonRewardOk", reward, -0.8f, -2f, target, "buttonRewardOkOnClick");
		button("ButtonRewardCancel", reward, 0.8f, -2f, target, "buttonRewardCancelOnClick");

		// daily reward, slot machine
		GameObject slot = node("RewardSlotMachine", o, 24f, 0);
		SceneNodeRewardNotificationSlotMachine sm = slot.AddComponent<SceneNodeRewardNotificationSlotMachine>();
		p.rewardNotificationNodeSlotMachine = sm;
		sm.rewardText = textMesh("RewardText", slot, 0, 2f);
		sm.gamePauseMenuAnimator = pauseAnimator;
		sm.powerupList = node("PowerupList", slot, 0, 0.5f);
		// This animator also goes to the curves as powerupListAnimator.
		sm.powerupListAnimator = animator(sm.powerupList, "SlotMachine_Rotate");
		sm.powerups = new GameObject[5];
		// powerup i on the wheel, so that it comes to the top when the list has turned i * 72 degrees
		for (int i = 0; i < 5; i++) {
			// For i = 1 the angle is 72 degrees, placing the sprite at about (0.76, 0.25); i = 0
			// sits straight up at (0, 0.8).
			float angle = i * 72 * Mathf.Deg2Rad;
			sm.powerups[i] = sprite("Slot_" + powerupTags[i], sm.powerupList, 0.8f * Mathf.Sin(angle), 0.8f * Mathf.Cos(angle)).gameObject;
			sm.powerups[i].tag = powerupTags[i];
		}
		// The stop button sends stopRotating to the slot machine node itself.
		GameObject slotStop = button("ButtonSlotStop", slot, 0, -1f, slot, "stopRotating").gameObject;
		// Ok and cancel call the same controller methods as the plain reward panel's; both objects
		// are kept for the curves.
		GameObject slotOk = button("ButtonSlotOk", slot, -0.8f, -2.2f, target, "buttonRewardOkOnClick").gameObject;
		GameObject slotCancel = button("ButtonSlotCancel", slot, 0.8f, -2.2f, target, "buttonRewardCancelOnClick").gameObject;

		// powerup selector
		GameObject selector = node("PowerupStorageSelector", o, 32f, 0);
		SceneNodePowerupStorageSelector ps = selector.AddComponent<SceneNodePowerupStorageSelector>();
		scene.powerupStorageSelector = ps;
		ps.powerupsButtons = new GameObject[5];
		ps.powerupsCounterNo = new TextMesh[5];
		for (int i = 0; i < 5; i++) {
			// Selector buttons step 1.2 down from y 2.4 to -2.4 and send powerupPressed to the
			// selector itself.
			ps.powerupsButtons[i] = button("Selector_" + powerupTags[i], selector, 0, 2.4f - i * 1.2f, selector, "powerupPressed").gameObject;
			ps.powerupsButtons[i].tag = powerupTags[i];
			// The parent button has a SpriteRenderer, so each count gets a renderer and the
			// sorting helper.
			ps.powerupsCounterNo[i] = textMesh("Count", ps.powerupsButtons[i], 0.8f, 0);
			ps.powerupsCounterNo[i].gameObject.tag = powerupTags[i];
		}
		button("ButtonSelectorOk", selector, -0.8f, -3.6f, target, "onPowerupSelectorOk");
		button("ButtonSelectorCancel", selector, 0.8f, -3.6f, target, "onPowerupSelectorCancel");

		PauseMenuAnimationCurves curves = o.AddComponent<PauseMenuAnimationCurves>();
		curves.animator = pauseAnimator;
		// Listed in the order of their x positions: 8, 16, 24, 32.
		curves.panels = new GameObject[] { panel, reward, slot, selector };
		curves.slotMachineButtonNodes = new GameObject[] { slotOk, slotCancel };
		curves.slotMachineStopButton = slotStop;
		curves.powerupListAnimator = sm.powerupListAnimator;
		return p;
	}

	// a TextMesh drawn in its parent's sorting layer (the renderer beside it stands for the TextMesh's mesh renderer)
	static TextMesh textMesh(string name, GameObject parent, float x, float y)
	{
		GameObject o = node(name, parent, x, y);
		TextMesh t = o.AddComponent<TextMesh>();
		// Only a parent with a Renderer gets the helper at order 1; under a plain node the text
		// mesh stands alone.
		if (parent.GetComponent<Renderer>() != null) {
			o.AddComponent<SpriteRenderer>();
			o.AddComponent<TextMeshSortingLayerHelper>().sortingLayerOrder = 1;
		}
		return t;
	}
}
