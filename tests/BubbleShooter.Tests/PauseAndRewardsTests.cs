using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Player;
using Type = GameDefs.BubbleType;

// The pause menu, powerups, daily rewards, rate prompt and saved state (J9, J13, J15, J19, J20),
// through the start and the player's input. A fresh boot shows the first day's reward; the tests set the reward state
// through the PlayerPrefs keys of ModulesRewardsSystem where they need another.
[Collection("Engine")]
public class PauseAndRewardsTests {
	static SceneControllerGameSceneController scene { get { return find<SceneControllerGameSceneController>("SceneControllerGameSceneController"); } }

	/// <summary>
	/// A private field of the scene controller, read by reflection.
	/// </summary>
	static Game game { get { return (Game)typeof(SceneControllerGameSceneController).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene); } }

	/// <summary>
	/// Same format as the dates stored under RewardsSystemLastVisit.
	/// </summary>
	static string yesterday { get { return DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"); } }

	static string today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

	static string pauseMenuState { get { return Engine.StateName(find<Animator>("PauseMenu")); } }

	static int powerups(Type type) {
		return GameUtils.getPowerupNoFromPrefs(type);
	}

	static string count(string selectorButton) {
		return find(selectorButton).transform.FindChild("Count").GetComponent<TextMesh>().text;
	}

	// a prefs file holding the reward state (Retention, last visit, days in a row) before the player boots on it
	static string rewardState(string retention, string lastVisit, int contVisit) {
		string file = Path.Combine(Path.GetTempPath(), "pauseandrewards.prefs");
		File.Delete(file);
		// Booted on the file only to write the reward keys. The caller then boots the player on
		// it, so the start reads them.
		Engine.Boot(null, file);
		PlayerPrefs.SetString("RewardsSystemRetention", retention);
		PlayerPrefs.SetString("RewardsSystemLastVisit", lastVisit);
		PlayerPrefs.SetInt("RewardsSystemContVisit", contVisit);
		return file;
	}

	// boots on a prefs file where today's reward was taken already, so that no reward covers the screen
	static void bootRewardedToday() {
		// Last visit today, so the reward has been taken.
		boot(rewardState("automatic", today, 1));
	}

	static void playLevel1() {
		tap("ButtonPuzzle");
		tap("EnvironmentIconCastle");
		wait(1f);
		tap(0f, 0.77f);
		// Three seconds for the level to load behind the stripe.
		wait(3f);
	}

	// ends the game as GameMaster's last step does: game over with 0 (stage cleared) or 1 (no more bubbles)
	static void endGame(int result) {
		MessangerGameMessage message = game.messanger.acquireResuseableMessage();
		message.type = GameMessages.MessageTypeGameOver;
		message.paramI1 = result;
		game.messanger.sendMessage(message);
		// Five seconds for the end of the game to reach the summary.
		wait(5f);
	}

	[Fact]
	public void J9_StorageOpensTheSelectorWithCountsAndAChosenPowerupIsUsed() {
		bootRewardedToday();
		// Counts are saved before the level starts, so the selector shows them.
		GameUtils.savePowerupNo(Type.BubbleTypePowerupLaser, 2);
		GameUtils.savePowerupNo(Type.BubbleTypePowerupPause, 1);
		playLevel1();
		tap("PowerupStorage");
		Assert.True(game.paused);
		Assert.Equal("2", count("Selector_powerup_laser"));
		Assert.Equal("0", count("Selector_powerup_bounce"));
		// x 0 is on screen; the panels sit off screen when hidden.
		Assert.Equal(0f, find("PowerupStorageSelector").transform.position.x);

		tap("Selector_powerup_laser");
		wait(0.5f);
		Assert.False(game.paused);
		// The laser powerup loads a laser balloon and takes one from the count, leaving 1.
		Assert.Equal(Type.BubbleTypeBaloonLaser, game.gameMaster.cannon.shootingBubble.Type);
		Assert.Equal(1, powerups(Type.BubbleTypePowerupLaser));

		tap("PowerupStorage");
		tap("Selector_powerup_pause");
		wait(0.5f);
		Assert.Equal("move", Engine.StateName(game.gameMaster.sceneNode.powerupClockAnimator));
		Assert.Equal(0, powerups(Type.BubbleTypePowerupPause));
	}

	[Fact]
	public void J9_ChoosingAPowerupWithCountZeroDoesNothing() {
		bootRewardedToday();
		playLevel1();
		Type loaded = game.gameMaster.cannon.shootingBubble.Type;
		tap("PowerupStorage");
		tap("Selector_powerup_dynamite");
		wait(0.5f);
		// With a count of zero nothing is used: the selector stays open, the game stays paused,
		// and the loaded bubble is unchanged.
		Assert.True(game.paused);
		Assert.Equal("showPowerUpSelector", pauseMenuState);
		Assert.Equal(loaded, game.gameMaster.cannon.shootingBubble.Type);
		Assert.Equal(0, powerups(Type.BubbleTypePowerupDynamite));
		tap("ButtonSelectorCancel");
		wait(0.5f);
		Assert.False(game.paused);
	}

	[Fact]
	public void J13_PauseMenuResumesRestartsGoesBackToTheMenuAndKeepsTheSoundInStep() {
		bootRewardedToday();
		// Muted on the menu before the level, so the pause menu's sound button starts toggled.
		tap("ButtonSound");
		playLevel1();
		tap("ButtonPause");
		wait(0.5f);
		Assert.True(game.paused);
		Assert.Equal(0f, find("PausePanel").transform.position.x);
		Assert.True(find<ControlSpriteButton>("ButtonPauseSound").Toggled);
		Engine.SoundsPlayed.Clear();
		// A second pause press while paused leaves the menu as it is and plays no sound.
		tap("ButtonPause");
		Assert.Equal("showPauseMenu", pauseMenuState);
		Assert.Empty(Engine.SoundsPlayed);

		tap("ButtonPauseSound");
		Assert.False(SoundSystem.Instance.Mute);
		tap("ButtonResume");
		wait(0.5f);
		Assert.False(game.paused);
		// x 8 is the panel's hidden place.
		Assert.Equal(8f, find("PausePanel").transform.position.x);

		// Kept to show that retry destroys the old scene; Unity's == null is true for a destroyed
		// object.
		GameObject gameScene = find("GameSceneCastle(Clone)");
		tap("ButtonPause");
		wait(0.5f);
		tap("ButtonRetry");
		wait(3f);
		Assert.True(gameScene == null);
		Assert.NotNull(find("GameSceneCastle(Clone)"));
		Assert.False(game.paused);
		// The counter is back to 20: a fresh game.
		Assert.Equal("20", find("BubbleCounter").transform.FindChild("text").GetComponent<TextMesh>().text);

		// back to the menu: the menu hears of it once
		Cancels cancels = new Cancels { menu = scene.target };
		// Wraps the menu's delegate so that every call still reaches it.
		scene.target = cancels;
		tap("ButtonPause");
		wait(0.5f);
		tap("ButtonMenu");
		wait(1f);
		Assert.Null(find("GameSceneCastle(Clone)"));
		Assert.Equal(SceneNodeMainMenuNode.MenuState.Level, find<SceneNodeMainMenuNode>("MainMenu").menuState);
		// The menu hears of the cancel exactly once.
		Assert.Equal(1, cancels.count);
	}

	// hands the game's news on to the menu, counting the cancels
	class Cancels : GameDelegate {
		public GameDelegate menu;
		public int count;
		public void gameDidFinishWithResult(Game game, GameDefs.GameResult gameResult, int score, int scoreAux, int bubblesUsed, int totalTimeInseconds, string[] log) { menu.gameDidFinishWithResult(game, gameResult, score, scoreAux, bubblesUsed, totalTimeInseconds, log); }
		public void gameDidCancel(Game game) { count++; menu.gameDidCancel(game); }
		public void gameDidRestart(Game game) { menu.gameDidRestart(game); }
	}

	[Fact]
	public void J15_DailyRewardOnResumeByDaysInARowOkAddsCancelDismissesOnceADay() {
		// after a gap of days it is the first day again: the single pause powerup, shown when the main menu's intro ends
		string file = rewardState("automatic", DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd"), 5);
		boot(file);
		wait(0.5f);
		Assert.Equal("showRewardNotification", pauseMenuState);
		Assert.Equal("Your daily reward:", find<TextMesh>("Text").text);
		tap("ButtonRewardOk");
		Assert.Equal(1, powerups(Type.BubbleTypePowerupPause));
		Assert.Equal(0, powerups(Type.BubbleTypePowerupBouncingLine));
		Assert.Equal(0, PlayerPrefs.GetInt("RewardsSystemContVisit"));

		// resumed the same day: nothing; on the seventh day in a row: the choice of all five; cancel dismisses it
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		wait(1f);
		Assert.Equal("hideRewardNotification", pauseMenuState);
		PlayerPrefs.SetString("RewardsSystemLastVisit", yesterday);
		PlayerPrefs.SetInt("RewardsSystemContVisit", 5);
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		wait(1f);
		Assert.Equal("showRewardNotification", pauseMenuState);
		Assert.Equal("Choose your daily reward:", find<TextMesh>("Text").text);
		tap("ButtonRewardCancel");
		Assert.Equal("hideRewardNotification", pauseMenuState);
		Assert.Equal(1, powerups(Type.BubbleTypePowerupPause));
		Assert.Equal(0, PlayerPrefs.GetInt("RewardsSystemContVisit"));

		// the slot machine: stopped at 108 degrees (past the bouncing line's 72), it turns on round to 72: the bouncing line
		file = rewardState("slotMachine", yesterday, 0);
		boot(file);
		wait(0.5f);
		Assert.Equal("showRewardNotificationSlotMachine", pauseMenuState);
		Assert.Null(find("ButtonSlotOk"));
		wait(0.15f);
		tap("ButtonSlotStop");
		wait(1f);
		Assert.Equal("rot_72", Engine.StateName(find<Animator>("PowerupList")));
		Assert.Equal("Your reward:", find<TextMesh>("RewardText").text);
		tap("ButtonSlotOk");
		Assert.Equal("hideRewardNotificationSlotMachine", pauseMenuState);
		Assert.Equal(1, powerups(Type.BubbleTypePowerupBouncingLine));
		// x 24 is the slot machine's hidden place.
		Assert.Equal(24f, find("RewardSlotMachine").transform.position.x);
		File.Delete(file);
	}

	// tryToRate counts the summaries in PlayerPrefs; at the 3rd, 8th and 15th it would open the platform's dialog (none here)
	[Fact]
	public void J19_RateTriesAreCountedAtEachSummaryUntilTheGameIsRated() {
		const string tries = "BubbleShooter.Key.Rate.Tries";
		bootRewardedToday();
		playLevel1();
		for (int summary = 1; summary <= 3; summary++) {
			// 1 means no more bubbles; each game over leads to a summary and one more try.
			endGame(1);
			Assert.Equal(SceneNodeMainMenuNode.MenuState.Summary, find<SceneNodeMainMenuNode>("MainMenu").menuState);
			Assert.Equal(summary, PlayerPrefs.GetInt(tries));
			// Restarts between summaries; after the third, OK leaves to the menu.
			if (summary < 3) {
				tap("ButtonSummaryRestart");
				wait(3f);
			}
		}

		// rated from the help's rate button: later summaries count no more
		tap("ButtonSummaryOk");
		wait(1f);
		tap("ButtonHelp");
		wait(0.5f);
		tap("ButtonRate");
		tap("ButtonOk");
		wait(1f);
		// The rate button marks the game as rated with 1 under this key.
		Assert.Equal(1, PlayerPrefs.GetInt(UnityWebViewPluginBindings.KEY_SP_SUCCESS));
		tap(0f, 0.77f);
		wait(3f);
		endGame(1);
		Assert.Equal(SceneNodeMainMenuNode.MenuState.Summary, find<SceneNodeMainMenuNode>("MainMenu").menuState);
		// Rated, so the count stays at 3.
		Assert.Equal(3, PlayerPrefs.GetInt(tries));
	}

	[Fact]
	public void J20_ProgressPowerupsAndRewardStateSurviveARestart() {
		// Last visit yesterday, one day in a row. Taking the reward makes it two, and it is a
		// rainbow bubble powerup.
		string file = rewardState("automatic", yesterday, 1);
		boot(file);
		wait(0.5f);
		tap("ButtonRewardOk");
		GameUtils.savePowerupNo(Type.BubbleTypePowerupLaser, 1);
		playLevel1();
		tap("PowerupStorage");
		tap("Selector_powerup_laser");
		// 0: stage cleared, which gives level 1 its star ("1/300" after the restart).
		endGame(0);

		boot(file);
		// The reward was taken today, so the restart shows none.
		Assert.Equal("GamePauseMenu_Idle", pauseMenuState);
		Assert.Equal(2, PlayerPrefs.GetInt("RewardsSystemContVisit"));
		Assert.Equal(1, powerups(Type.BubbleTypePowerupRainbowBubble));
		Assert.Equal(0, powerups(Type.BubbleTypePowerupLaser));
		tap("ButtonPuzzle");
		Assert.Equal("1/300", find("Stars").transform.FindChild("text").GetComponent<TextMesh>().text);
		File.Delete(file);
	}
}
