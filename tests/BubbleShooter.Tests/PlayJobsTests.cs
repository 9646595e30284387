using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Player;
using State = SceneNodeMainMenuNode.MenuState;

// One test per play job (J5-J12, J14), through the start and the player's input, on the shipped levels:
// PuzzleEnv1Level01 (20 shots; two colours of five; PuzzleEnv2Level01 of the Woods is laid out alike), Level02, Level03
// (three colours of six; its bottom row's third bubble hangs on the second colour only), ArcadeLevel001, ArcadeLevel002
// (a bouncing-line powerup bubble under its third row). Colours are shuffled at load, so each level is seeded.
[Collection("Engine")]
public class PlayJobsTests {
	/// <summary>
	/// One file for all tests; every bootToday rewrites it.
	/// </summary>
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "playtests.prefs");

	static SceneNodeMainMenuNode menu { get { return find<SceneNodeMainMenuNode>("MainMenu"); } }

	static ModulesGameDataBase database { get { return (ModulesGameDataBase)typeof(SceneNodeMainMenuNode).GetField("database", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu); } }

	static Game game { get { return (Game)typeof(SceneControllerGameSceneController).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu.scene); } }

	static GameMaster master { get { return game.gameMaster; } }

	static Canon cannon { get { return master.cannon; } }

	static StageGrid grid { get { return master.stage.grid; } }

	static string text(BitmapFont font) {
		return font.GetComponent<TextMesh>().text;
	}

	// boots with today's daily reward taken already (so none pops up over the menu), puzzle levels 1..first-1 played
	static void bootToday(int first = 1) {
		// Overwrites the whole file with this key alone, so all other progress starts fresh.
		File.WriteAllText(prefs, "s\tRewardsSystemLastVisit\t" + DateTime.Now.ToString("yyyy-MM-dd") + "\n");
		boot(prefs);
		for (int l = 1; l < first; l++) {
			// One star marks a level as played; the carousel opens on the lowest level that has
			// none.
			database.levelsStats[GameUtils.makePuzzleLevelNameWithId(l, 1)].starsCollected = 1;
		}
	}

	// island 1's carousel opens on its lowest unplayed level; a tap on its centre starts it (setup runs after the boot)
	static void playPuzzle(int seed, int first = 1, Action setup = null) {
		bootToday(first);
		// Runs after the boot, so the boot does not overwrite it, and before the level starts, so
		// the level reads it.
		setup?.Invoke();
		tap("ButtonPuzzle");
		tap("EnvironmentIconCastle");
		wait(1f);
		// Seeded just before the tap that loads the level, as the colours are shuffled at load.
		UnityEngine.Random.InitState(seed);
		tap(0f, 0.77f);
		wait(3f);
	}

	// a touch on the pad, held: the crossbow aims through the point
	static void hold(float x, float y) {
		Engine.SetMouse(Engine.WorldToScreen(new Vector3(x, y)), true);
		// 0.2 s for the crossbow to turn and the line to draw.
		Engine.Run(0.2f);
	}

	// taps at a point (the crossbow shoots through it) and runs until the shot is resolved or the game is over
	static void shoot(Vector3 point) {
		tap(point.x, point.y);
		// Up to 300 frames. It stops when the next bubble is loaded or when the game is over and
		// gameMaster is null.
		for (int i = 0; i < 300 && game.gameMaster != null && cannon.shootingBubble == null; i++) {
			Engine.Frame();
		}
	}

	static int dots(SceneNodeTargetLineNode line) {
		// Only dots that are active and drawn count.
		return Engine.SceneObjects.Count(o => o.transform.parent == line.transform && o.activeInHierarchy && o.GetComponent<SpriteRenderer>().enabled);
	}

	// the lowest stage bubble of the shooting bubble's colour, after a swap when there is none
	static Bubble target() {
		Func<Bubble> lowest = () => grid.gridBubbles.Where(b => b.Type == cannon.shootingBubble.Type).OrderBy(b => b.node.transform.position.y).FirstOrDefault();
		if (lowest() == null) {
			// Swaps when the loaded colour has no bubble left on the stage.
			tap("SwapArea");
		}
		return lowest();
	}

	// shoots each bubble at its colour until the stage is clear; the score when it cleared
	static int clear() {
		while (grid.gridBubbles.Count > 0) {
			Bubble t = target();
			tap(t.node.transform.position.x, t.node.transform.position.y);
			// Waits for the shot to resolve, the stage to clear, or the game to end.
			while (game.gameMaster != null && grid.gridBubbles.Count > 0 && cannon.shootingBubble == null) {
				Engine.Frame();
			}
		}
		return master.score;
	}

	static void waitForSummary() {
		for (int i = 0; i < 40 && menu.menuState != State.Summary; i++) {
			wait(0.5f);
		}
		Assert.Equal(State.Summary, menu.menuState);
	}

	[Fact]
	public void J5_PlayingALevelShowsTheLoadingStripeThenItsBubblesHudAndLoadedCannon() {
		bootToday();
		tap("ButtonPuzzle");
		tap("EnvironmentIconCastle");
		wait(1f);
		UnityEngine.Random.InitState(1);
		Vector3 centre = Engine.WorldToScreen(new Vector3(0f, 0.77f));
		Engine.SetMouse(centre, true);
		// Press and release one frame apart, then 0.1 s, to catch loadingSlideIn before it ends.
		Engine.Frame();
		Engine.SetMouse(centre, false);
		Engine.Run(0.1f);
		Assert.Equal(State.Game, menu.menuState);
		Assert.Equal("loadingSlideIn", Engine.StateName(menu.loadingNode.GetComponent<Animator>()));
		wait(3f);
		Assert.Equal("loadingHide", Engine.StateName(menu.loadingNode.GetComponent<Animator>()));
		Assert.Equal("HudStripeCastle_SlideLevelStart", Engine.StateName(find<Animator>("HudStripe")));
		Assert.Contains("env_castle_start", Engine.SoundsPlayed);

		// PuzzleEnv1Level01: row 0 columns 3-8, row 1 columns 3-6, in two colours (5 5 5 2 2 2 / 5 5 2 2)
		Assert.Equal(new[] { "0,3", "0,4", "0,5", "0,6", "0,7", "0,8", "1,3", "1,4", "1,5", "1,6" }, grid.gridBubbles.Select(b => b.rowIdx + "," + b.columnIdx).OrderBy(s => s));
		GameDefs.BubbleType a = grid.bubbleAt(0, 3).Type, b2 = grid.bubbleAt(0, 8).Type;
		Assert.NotEqual(a, b2);
		Assert.Equal(5, grid.numberOfBubblesWithType(a));
		Assert.Equal(5, grid.numberOfBubblesWithType(b2));
		Assert.Equal(a, grid.bubbleAt(1, 4).Type);
		Assert.Equal(b2, grid.bubbleAt(1, 5).Type);

		Assert.Equal("000000", text(find<SceneNodeTextWithLabelNode>("Score").textNode));
		Assert.Equal("20", text(find<SceneNodeBubbleCounterNode>("BubbleCounter").textNode));
		Assert.Contains(cannon.shootingBubble.Type, new[] { a, b2 });
		Assert.Contains(cannon.nextShootingBubble.Type, new[] { a, b2 });
		Assert.Equal("Bubble_Load", Engine.StateName(cannon.shootingBubble.node.animator));
		Assert.Equal(cannon.node.shootingBubbleAnchorNode.transform.position, cannon.shootingBubble.node.transform.position);
		Assert.Equal(cannon.node.nextShootingBubbleAnchorNode.transform.position, cannon.nextShootingBubble.node.transform.position);

		// island 2 unlocked as the game does it after enough stars: Woods level 1 plays in the Woods scene
		bootToday();
		// 42 stars plus the unlock, set as the game sets them.
		database.StarsAccountPuzzle = 42;
		database.levelsStats["PuzzleEnv2Level01"].unlocked = true;
		tap("ButtonPuzzle");
		tap("EnvironmentIconWoods");
		wait(1f);
		tap(0f, 0.77f);
		wait(3f);
		Assert.NotNull(find("GameSceneWoods(Clone)"));
		Assert.Contains("env_forest_start", Engine.SoundsPlayed);
		Assert.Equal(10, grid.gridBubbles.Count);
	}

	[Fact]
	public void J6_DragTurnsTheCrossbowWithinSixtyDegreesAndShowsTheTargetLineCutAtTheWallOrReflected() {
		playPuzzle(1, 1, () => PlayerPrefs.SetInt(GameUtils.getNameForPowerup(GameDefs.BubbleType.BubbleTypePowerupBouncingLine), 1));
		SceneNodeCrossbowNode crossbow = cannon.node;
		Assert.Equal(0, dots(crossbow.targetLineNode));

		hold(0f, 3f);
		// Straight up is 0 degrees.
		Assert.Equal(0f, crossbow.bodyNode.transform.eulerAngles.z, 2);
		int straight = dots(crossbow.targetLineNode);
		Assert.InRange(straight, 15, 16);
		// Low points far left and far right clamp at 60 degrees; 300 is -60.
		hold(-3.5f, -4f);
		Assert.Equal(60f, crossbow.bodyNode.transform.eulerAngles.z, 2);
		hold(3.5f, -4f);
		Assert.Equal(300f, crossbow.bodyNode.transform.eulerAngles.z, 2);
		hold(-2f, -2f);
		// The angle whose tangent is 2/2.3, about 41 degrees: 2 across and 2.3 down from the
		// crossbow to the point.
		Assert.Equal(Mathf.Atan2(2f, 2.3f) * Mathf.Rad2Deg, crossbow.bodyNode.transform.eulerAngles.z, 2);
		// Cut at the wall: fewer dots than the straight line.
		Assert.InRange(dots(crossbow.targetLineNode), 1, straight - 1);
		Assert.Equal(0, dots(crossbow.auxTargetLineNode));
		shoot(new Vector3(-2f, -2f));
		Assert.Equal(0, dots(crossbow.targetLineNode));

		// the bouncing-line powerup, chosen in the powerup selector, shows the reflection from the wall
		tap("PowerupStorage");
		wait(1f);
		tap("Selector_powerup_bounce");
		wait(1f);
		Assert.True(cannon.targeting.showReflectionLine);
		hold(-2f, -2f);
		Assert.InRange(dots(crossbow.auxTargetLineNode), 1, 16);
		// The reflection line starts at the left wall, about x -3.8.
		Assert.Equal(-3.8f, crossbow.auxTargetLineNode.transform.position.x, 1);

		// on a screen of another aspect ratio the line reaches its farthest dot, scaled
		GameObject scaledLine = new GameObject("ScaledLine");
		scaledLine.SetActive(false);
		scaledLine.AddComponent<Animator>();
		SceneNodeTargetLineNode scaled = scaledLine.AddComponent<SceneNodeTargetLineNode>();
		// The farthest dot sits at 2 × 0.45 = 0.9; scaled by 2, that is 1.8.
		scaled.aspectRatioChange = 2f;
		for (int i = 1; i <= 2; i++) {
			Transform dot = new GameObject("Dot").transform;
			dot.parent = scaledLine.transform;
			dot.localPosition = new Vector3(0f, i * 0.45f);
			dot.gameObject.AddComponent<SpriteRenderer>();
		}
		scaledLine.SetActive(true);
		wait(0.1f);
		Assert.Equal(1.8f, scaled.maxLineLength, 3);
	}

	[Fact]
	public void J7_ShotsBounceOffWallsAttachPopGroupsAndDropFloatingBubbles() {
		// Seed 2 on level 3, with levels 1-2 played.
		playPuzzle(2, 3);
		Assert.Equal(18, grid.gridBubbles.Count);
		Bubble hanging = grid.bubbleAt(2, 4);
		GameDefs.BubbleType middle = grid.bubbleAt(2, 3).Type;
		Assert.NotEqual(middle, hanging.Type);

		// off the left wall: the bubble bounces and still attaches to the stage
		Bubble shot = cannon.shootingBubble;
		shoot(new Vector3(-1.8f, -0.5f));
		Assert.True(master.sceneNode.particleSystem.isPlaying);
		Assert.InRange(master.sceneNode.particleSystem.transform.position.x, -3.8f, -3f);
		Assert.Contains("wall_bounce", Engine.SoundsPlayed);
		Assert.Equal(19, grid.gridBubbles.Count);
		Assert.Equal(shot, grid.bubbleAt(shot.rowIdx, shot.columnIdx));
		// Nothing popped, so the score is still 0.
		Assert.Equal(0, master.score);

		// into the middle colour: its group of six and the shot pop (+10 each), the bubble hanging on it falls (+10, drop bonus)
		if (cannon.shootingBubble.Type != middle) {
			tap("SwapArea");
		}
		Assert.Equal(middle, cannon.shootingBubble.Type);
		shoot(grid.bubbleAt(2, 3).node.transform.position);
		Assert.Equal(0, grid.numberOfBubblesWithType(middle));
		Assert.DoesNotContain(hanging, grid.gridBubbles);
		Assert.Equal(-1, hanging.rowIdx);
		Assert.Equal(12, grid.gridBubbles.Count);
		// 70 is seven pops (six and the shot) at 10 each.
		Assert.Equal(70 + 10 + 100 + 60, master.score);
		Assert.Equal("Bubble_Pop", Engine.StateName(hanging.node.animator));
	}

	[Fact]
	public void J8_SwapAreaSwapsTheBubblesHidesTheHintAfterThreeAndIgnoresTapsWhileOneIsMissing() {
		playPuzzle(1);
		SceneNodeCrossbowNode crossbow = cannon.node;
		// The hint shows until the third swap.
		Assert.True(crossbow.arrowHintInactive.enabled);
		for (int i = 1; i <= 3; i++) {
			Bubble shooting = cannon.shootingBubble, next = cannon.nextShootingBubble;
			Engine.SoundsPlayed.Clear();
			tap("SwapArea");
			Assert.Equal(next, cannon.shootingBubble);
			Assert.Equal(shooting, cannon.nextShootingBubble);
			Assert.Equal(crossbow.shootingBubbleAnchorNode.transform.position, cannon.shootingBubble.node.transform.position);
			Assert.Contains("crossbow_changebubble", Engine.SoundsPlayed);
			Assert.Equal(i < 3, crossbow.arrowHintInactive.enabled);
		}

		// while the shot flies there is no shooting bubble: a tap on the swap area does nothing
		Bubble waiting = cannon.nextShootingBubble;
		// Press and release fire the shot; during its flight shootingBubble is null.
		Engine.SetMouse(Engine.WorldToScreen(new Vector3(0f, 3f)), true);
		Engine.Frame();
		Engine.SetMouse(Engine.WorldToScreen(new Vector3(0f, 3f)), false);
		Engine.Frame();
		Assert.Null(cannon.shootingBubble);
		tap("SwapArea");
		Assert.Equal(waiting, cannon.nextShootingBubble);
	}

	[Fact]
	public void J9_AShotThroughAPowerupBubbleStoresItAndTheHudStorageShowsIt() {
		// ArcadeLevel002 (arcade level 1 played, so its carousel opens there) holds a bouncing line under its third row
		bootToday();
		database.levelsStats["ArcadeLevel001"].starsCollected = 1;
		tap("ButtonArcade");
		wait(1f);
		UnityEngine.Random.InitState(1);
		tap(0f, 0.77f);
		wait(5f);
		// it is still near the top of the screen: the crossbow aims through a point half-way
		Bubble powerup = grid.gridBubbles.Single(b => b.Type == GameDefs.BubbleType.BubbleTypePowerupBouncingLine);
		shoot(Vector3.Lerp(cannon.node.shootingBubbleAnchorNode.transform.position, powerup.node.transform.position, 0.5f));
		Assert.DoesNotContain(powerup, grid.gridBubbles);
		Assert.Contains("powerup_obtain", Engine.SoundsPlayed);
		Assert.Equal(1, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupBouncingLine));

		// the bubble flies into the HUD storage, which turns; the selector counts it
		SceneNodePowerupStorageNode storage = find<SceneNodePowerupStorageNode>("PowerupStorage");
		wait(1f);
		// Unity's == null is true once the node is destroyed.
		Assert.True(powerup.node == null);
		Assert.Equal("rotate", Engine.StateName(storage.animator));
		tap("PowerupStorage");
		Assert.Equal("1", find("Selector_powerup_bounce").transform.FindChild("Count").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void J9_DynamiteChosenInTheSelectorIsLoadedAndBlowsUpBubblesOfAnyColourWhereItLands() {
		playPuzzle(1, 1, () => GameUtils.savePowerupNo(GameDefs.BubbleType.BubbleTypePowerupDynamite, 1));
		tap("PowerupStorage");
		tap("Selector_powerup_dynamite");
		wait(0.5f);
		Assert.Equal(GameDefs.BubbleType.BubbleTypeBaloonDynamite, cannon.shootingBubble.Type);
		Assert.Equal(0, GameUtils.getPowerupNoFromPrefs(GameDefs.BubbleType.BubbleTypePowerupDynamite));

		// under the bottom row of PuzzleEnv1Level01: it and the bubbles of both colours within two cells pop (+10 each)
		GameDefs.BubbleType a = grid.bubbleAt(0, 3).Type, b2 = grid.bubbleAt(0, 8).Type;
		shoot(grid.bubbleAt(1, 4).node.transform.position);
		// Seven stage bubbles and the dynamite pop: 8 × 10 = 80, leaving three.
		Assert.Equal(new[] { "0,3", "0,7", "0,8" }, grid.gridBubbles.Select(b => b.rowIdx + "," + b.columnIdx).OrderBy(s => s));
		Assert.Equal(a, grid.bubbleAt(0, 3).Type);
		Assert.Equal(b2, grid.bubbleAt(0, 7).Type);
		Assert.Equal(80, master.score);
		Assert.Contains("bomb", Engine.SoundsPlayed);
	}

	[Fact]
	public void J10_ClearingTheStageShootsTheClipForTheBonusThenShowsStarsStampsAndSavesTheUnlocks() {
		playPuzzle(1);
		int cleared = clear();
		int unused = 20 - cannon.firedBubblesCount;
		Assert.Contains("puzzle_endbubbles", Engine.SoundsPlayed);
		waitForSummary();
		// 50 per unused bubble plus 10 × (0 + 1 + … + unused - 1). For 5 unused: 250 + 100 = 350.
		int score = cleared + 50 * unused + 10 * unused * (unused - 1) / 2;
		Assert.Equal(score.ToString(), text(menu.summaryScoreTextNode));
		Assert.False(menu.summaryTextFailedNode.enabled);
		Assert.Equal("icon_hiscore", menu.summaryLeftStampNode.sprite.name);
		Assert.Equal("icon_unlock_stages", menu.summaryRightStampNode.sprite.name);
		Assert.True(menu.summaryPlayNextButton.enabled);

		// 3 stars (score over the level's 300); 3 + 10 stars unlock levels 1-6; kept in the PlayerPrefs file
		boot(prefs);
		ModulesGameLevelStats stats = database.levelsStats["PuzzleEnv1Level01"];
		Assert.Equal(3, stats.starsCollected);
		Assert.Equal(score, stats.scoreBest);
		Assert.Equal(1, stats.wins);
		Assert.Equal(3, database.StarsAccountPuzzle);
		Assert.True(database.levelsStats["PuzzleEnv1Level06"].unlocked);
		Assert.False(database.levelsStats["PuzzleEnv1Level07"].unlocked);
	}

	[Fact]
	public void J11_AnEmptyClipPopsTheRowsAndShowsTheFailedSummaryWithProgressUnchanged() {
		playPuzzle(1);
		for (int i = 0; i < 20; i++) {
			// Twenty shots at the top left empty the clip.
			shoot(new Vector3(-3f, 4.5f));
		}
		Assert.Contains("summary_whoosh", lostWithProgressUnchanged("PuzzleEnv1Level01", "PuzzleEnv1Level06"));
	}

	[Fact]
	public void J11_AnArcadeStageReachingTheBottomBarrierPopsItsRowsAndShowsTheFailedSummary() {
		bootToday();
		tap("ButtonArcade");
		wait(1f);
		UnityEngine.Random.InitState(1);
		tap(0f, 0.77f);

		// unshot, ArcadeLevel001's three rows fall to the barrier in about 95 s
		for (int i = 0; i < 120 && !Engine.SoundsPlayed.Contains("env_castle_lost"); i++) {
			wait(1f);
		}
		Assert.Empty(grid.gridBubbles);
		lostWithProgressUnchanged("ArcadeLevel001", "ArcadeLevel006");
	}

	// the lost sound, then the "failed" summary; after a restart the level has no stars, wins nor best score and the next
	// locked level is still locked. Gives the sounds played before the restart.
	List<string> lostWithProgressUnchanged(string level, string lockedLevel) {
		Assert.Contains("env_castle_lost", Engine.SoundsPlayed);
		waitForSummary();
		Assert.True(menu.summaryTextFailedNode.enabled);
		List<string> sounds = new List<string>(Engine.SoundsPlayed);
		boot(prefs);
		ModulesGameLevelStats stats = database.levelsStats[level];
		// The sum is 0 only if all three are 0, as long as none is below 0.
		Assert.Equal(0, stats.starsCollected + stats.wins + stats.scoreBest);
		Assert.False(database.levelsStats[lockedLevel].unlocked);
		return sounds;
	}

	[Fact]
	public void J12_SummaryRestartsPlaysTheNextLevelOnlyWhenThereIsOneAndOkGoesBackToTheCarousel() {
		// Level 1 played, so level 2 starts. Restart repeats level 2 (11 bubbles); next plays
		// level 3 (18).
		playPuzzle(1, 2);
		clear();
		waitForSummary();
		Assert.True(menu.summaryPlayNextButton.enabled);
		tap("ButtonSummaryRestart");
		wait(3f);
		Assert.Equal(State.Game, menu.menuState);
		Assert.Equal(11, grid.gridBubbles.Count);
		clear();
		waitForSummary();
		tap("ButtonSummaryPlayNext");
		wait(3f);
		Assert.Equal(State.Game, menu.menuState);
		Assert.Equal(18, grid.gridBubbles.Count);

		// level 3 is the last with a file: play next stays disabled
		clear();
		waitForSummary();
		Assert.False(menu.summaryPlayNextButton.enabled);
		tap("ButtonSummaryPlayNext");
		wait(1f);
		Assert.Equal(State.Summary, menu.menuState);
		tap("ButtonSummaryOk");
		wait(1f);
		Assert.Equal(State.Level, menu.menuState);
		Assert.NotEqual(0, database.StarsAccountPuzzle);
		Assert.Equal(database.StarsAccountPuzzle + "/300", text(menu.starsCounterNode.text));
		ModulesCarouselMenu carousel = menu.puzzleLevelSelectionCarouselFrontNode.GetComponent<ModulesCarouselMenu>();
		// Back on level 3, index 2, which now shows a star.
		Assert.Equal(2, carousel.CurrentItemIndex);
		Assert.True(carousel.DataSource.carouselMenuNodeForItemAtIndex(carousel, 2).GetComponent<SceneNodeLevelIconNode>().star1Node.activeSelf);
	}

	[Fact]
	public void J14_ArcadeStageFallsFasterWhileFewRowsShow() {
		bootToday();
		tap("ButtonArcade");
		wait(1f);
		UnityEngine.Random.InitState(1);
		tap(0f, 0.77f);
		wait(5f);
		Assert.True(master.stage.bubblesManager.stageFallEnabled);
		Assert.False(master.sceneNode.bubbleCounterNode.transform.FindChild("icon").GetComponent<SpriteRenderer>().enabled);
		Transform stage = master.stage.node.transform;
		float y = stage.position.y;
		wait(1f);
		// The first second after five: few rows show, so the stage falls fast. Seven seconds later
		// it falls at the base speed.
		float fast = y - stage.position.y;
		wait(6f);
		y = stage.position.y;
		wait(1f);
		float slow = y - stage.position.y;
		// Both speeds are compared after scaling by this row height.
		float row = 0.85f * 0.66f;
		Assert.Equal(GameDefs.StageArcadeFallSpeed * GameDefs.StageArcadeFastFallMultiplier * row, fast, 2);
		Assert.Equal(GameDefs.StageArcadeFallSpeed * row, slow, 2);
	}
}
