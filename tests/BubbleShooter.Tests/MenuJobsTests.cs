/*
 * Plays the main menu as a player would, through boot, tap, drag, key and wait from Player. It
 * checks menu states, what is shown, the sounds played and the saved progress. Private state is
 * read by reflection, and the menu is looked up again on every use, so a test can boot anew
 * partway through and still see the live menu.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Player;
using State = SceneNodeMainMenuNode.MenuState;

// One test per menu job (J1-J4, J16-J18, J21, J22), through the start and the player's input. Resources: puzzle levels 1-3
// of island 1, level 1 of islands 2-4 and arcade levels 1-2 have files; the other levels show a padlock.
[Collection("Engine")]
public class MenuJobsTests {
	SceneNodeMainMenuNode menu { get { return find<SceneNodeMainMenuNode>("MainMenu"); } }

	/// <summary>
	/// Reads the private database field by reflection, so renaming that field breaks these tests.
	/// </summary>
	ModulesGameDataBase database { get { return (ModulesGameDataBase)typeof(SceneNodeMainMenuNode).GetField("database", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu); } }

	/// <summary>
	/// The front node of the puzzle or the arcade carousel holds its ModulesCarouselMenu.
	/// </summary>
	ModulesCarouselMenu carousel(bool arcade) {
		return (arcade ? menu.arcadeLevelSelectionCarouselFrontNode : menu.puzzleLevelSelectionCarouselFrontNode).GetComponent<ModulesCarouselMenu>();
	}

	static string text(BitmapFont font) {
		return font.GetComponent<TextMesh>().text;
	}

	static bool padlock(string island) {
		// An island counts as locked when its padlock child is active.
		return find(island).transform.FindChild("padlock").gameObject.activeSelf;
	}

	void openIsland1() {
		tap("ButtonPuzzle");
		tap("EnvironmentIconCastle");
		// One second lets the island's opening finish before the level carousel is used.
		wait(1f);
	}

	[Fact]
	public void J1_LaunchShowsTheMainMenuWithMusicAndMakesOrLoadsProgress() {
		string file = Path.Combine(Path.GetTempPath(), "menutests.prefs");
		// Deleting the prefs file makes this a first launch, so progress is made rather than
		// loaded.
		File.Delete(file);
		GameStart.Boot(file);
		// After one frame the splash shows; after a second it is gone and the main menu is idle,
		// with music.
		Engine.Frame();
		Assert.NotNull(find("Splash"));
		wait(1f);
		Assert.Null(find("Splash"));
		Assert.Equal(State.None, menu.menuState);
		Assert.NotNull(find("Stars"));
		Assert.Contains("bubble_shooter_menu", Engine.SoundsPlayed);
		for (int l = 1; l <= 6; l++) {
			Assert.Equal(l <= 5, database.levelsStats[GameUtils.makePuzzleLevelNameWithId(l, 1)].unlocked);
			Assert.Equal(l <= 5, database.levelsStats[GameUtils.makeArcadeLevelNameWithId(l)].unlocked);
		}
		Assert.False(database.levelsStats["PuzzleEnv2Level01"].unlocked);
		// On first launch the new progress is already written to PlayerPrefs.
		Assert.True(PlayerPrefs.HasKey("levelsStatsNo"));

		database.levelsStats["ArcadeLevel001"].starsCollected = 2;
		database.save();
		// Booting again on the same file must bring back the saved stars.
		boot(file);
		Assert.Equal(2, database.levelsStats["ArcadeLevel001"].starsCollected);
		File.Delete(file);
	}

	[Fact]
	public void J2_PuzzleShowsIslandsAndTheLevelsOfAnUnlockedIsland() {
		boot();
		ModulesGameLevelStats level1 = database.levelsStats["PuzzleEnv1Level01"];
		level1.wins = 1;
		level1.scoreBest = 500;
		level1.scoreLast = 300;
		database.levelsStats["PuzzleEnv1Level02"].starsCollected = 3;
		tap("ButtonPuzzle");
		Assert.Equal(State.Environment, menu.menuState);
		// Stars set directly in levelsStats do not reach the counter, which reads 0 of 300.
		Assert.Equal("0/300", text(menu.starsCounterNode.text));
		Assert.False(padlock("EnvironmentIconCastle"));
		Assert.True(padlock("EnvironmentIconWoods"));

		// Tapping the locked island leaves the menu where it is.
		tap("EnvironmentIconWoods");
		Assert.Equal(State.Environment, menu.menuState);

		tap("EnvironmentIconCastle");
		wait(1f);
		Assert.Equal(State.Level, menu.menuState);
		Assert.Equal(0, carousel(false).CurrentItemIndex);
		// Island 1 has 25 levels and only levels 1-3 have files, so every index from 3 on has a
		// padlock. Only index 1, the level given 3 stars, shows the third star.
		for (int i = 0; i < 25; i++) {
			SceneNodeLevelIconNode icon = carousel(false).DataSource.carouselMenuNodeForItemAtIndex(carousel(false), i).GetComponent<SceneNodeLevelIconNode>();
			Assert.Equal(i >= 3, icon.padlockNode.activeSelf);
			Assert.Equal(i == 1, icon.star3Node.activeSelf);
		}
		// The statistics show the centred level, index 0, which is level 1 with the scores set
		// above.
		Assert.Equal("500", text(menu.levelStatisticsNode.bestScoreNode.textNode));
		Assert.Equal("300", text(menu.levelStatisticsNode.lastScoreNode.textNode));
	}

	[Fact]
	public void J3_ArcadeScrollsToTheLowestUnplayedLevel() {
		boot();
		database.levelsStats["ArcadeLevel001"].starsCollected = 1;
		tap("ButtonArcade");
		wait(1f);
		Assert.Equal(State.Level, menu.menuState);
		Assert.Equal(100, carousel(true).DataSource.numberOfItemsInCarouselMenu(carousel(true)));
		// Level 1 has a star, so the lowest unplayed level is level 2, at index 1.
		Assert.Equal(1, carousel(true).CurrentItemIndex);
	}

	[Fact]
	public void J4_CarouselPansSnapsScrollsToATappedItemAndStartsOnlyAnUnlockedLevel() {
		boot();
		openIsland1();
		ModulesCarouselMenu c = carousel(false);
		// A swipe of 4 units to the left moves the carousel on. Afterwards the offset snaps to the
		// whole index it rests on.
		drag(2f, 1f, -2f, 1f);
		wait(2f);
		int dragged = c.CurrentItemIndex;
		Assert.NotEqual(0, dragged);
		Assert.Equal((float)dragged, c.ScrollOffset, 3);

		// the next item lies right of the centred one: a tap scrolls to it; it has no file, so a tap there starts nothing
		tap(1.36f, 0.84f);
		wait(1f);
		Assert.Equal(dragged + 1, c.CurrentItemIndex);
		Engine.SoundsPlayed.Clear();
		// The centred item now has no file, so the tap sounds the button but the menu stays on the
		// level screen.
		tap(0f, 0.77f);
		wait(1f);
		Assert.Contains("button_pressed", Engine.SoundsPlayed);
		Assert.Equal(State.Level, menu.menuState);

		// each screen holds its own carousel: none on the main menu; the arcade one (centred on level 2) on the arcade screen
		boot();
		database.levelsStats["ArcadeLevel001"].starsCollected = 1;
		// A tap where the carousel stood does nothing on the main menu, and no island icon exists
		// there.
		tap(0f, 0.77f);
		Assert.Equal(State.None, menu.menuState);
		Assert.Null(find("EnvironmentIconCastle"));
		tap("ButtonArcade");
		wait(1f);
		tap(0f, 0.77f);
		// Three seconds let the level load, and the arcade carousel, centred on level 2, starts
		// ArcadeLevel002.
		wait(3f);
		Assert.Equal(State.Game, menu.menuState);
		Assert.Contains("ArcadeLevel002", menu.scene.levelFileName);
	}

	[Fact]
	public void J16_HelpAndAboutShowLocalizedTextsAndOkClosesThem() {
		boot();
		tap("ButtonHelp");
		wait(0.5f);
		Assert.Equal(State.Help, menu.menuState);
		Assert.Equal("<b>Aim and shoot</b>\nTouch the screen to aim the crossbow,\nlet go to shoot.", find<UnityEngine.UI.Text>("Text1").text);
		// While help is open the touch dispatcher is off; OK turns it back on.
		Assert.False(TouchDispatcher.Instance.gameObject.activeSelf);
		tap("ButtonOk");
		wait(1f);
		Assert.Null(find("MenuHelp(Clone)"));
		Assert.Equal(State.None, menu.menuState);
		Assert.True(TouchDispatcher.Instance.gameObject.activeSelf);

		tap("ButtonAbout");
		Assert.Equal(State.About, menu.menuState);
		Assert.Equal("About", find<UnityEngine.UI.Text>("Text1").text);
		Assert.Equal(Application.version, find<UnityEngine.UI.Text>("GameVersion").text);
		tap("ButtonOk");
		wait(1f);
		tap("ButtonPuzzle");
		Assert.Equal(State.Environment, menu.menuState);
		// An unknown key gives back the key itself.
		Assert.Equal("No.Such.Key", TextLocalizer.Instance.getTranslation("No.Such.Key"));
	}

	[Fact]
	public void J17_SoundButtonMutesAndTheMuteIsKept() {
		boot();
		tap("ButtonSound");
		Assert.True(SoundSystem.Instance.Mute);
		// Muting sets both the sound system's flag and its AudioSource.
		Assert.True(SoundSystem.Instance.GetComponent<AudioSource>().mute);
		tap("ButtonPuzzle");
		tap("ButtonBack");
		wait(1f);
		Assert.True(SoundSystem.Instance.Mute);
		// The mute and the button's toggled look both survive going to another screen and back.
		Assert.True(menu.buttonSound.Toggled);
		Engine.SoundsPlayed.Clear();
		tap("ButtonSound");
		Assert.False(SoundSystem.Instance.Mute);
		// Unmuting plays the button sound at once.
		Assert.Contains("button_pressed", Engine.SoundsPlayed);
	}

	[Fact]
	public void J18_BackKeyGoesBackByMenuStateAndQuitsFromTheMainMenu() {
		boot();
		openIsland1();
		// Each back press steps back one menu state.
		key();
		wait(1f);
		Assert.Equal(State.Environment, menu.menuState);
		key();
		wait(1f);
		Assert.Equal(State.None, menu.menuState);
		tap("ButtonHelp");
		key();
		wait(1f);
		Assert.Null(find("MenuHelp(Clone)"));
		Assert.Equal(State.None, menu.menuState);
		// Back from the help closes it without quitting; only back from the idle main menu asks to
		// quit.
		Assert.False(Engine.QuitRequested);
		key();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void J21_SceneHelpersShowFpsMoveCloudsPaintTheSkyAnimateIslandsAndLocalizeSprites() {
		GameStart.Boot(null);
		// The seed fixes the random choices of the clouds and the islands for this test.
		Random.InitState(2);
		wait(1f);
		// The fps display draws a GUI label ending in " fps)".
		Assert.Contains(Engine.GUILabels, label => label.EndsWith(" fps)"));
		float x = find("Clouds1").transform.position.x;
		wait(1f);
		Assert.NotEqual(x, find("Clouds1").transform.position.x);
		Assert.Equal(2f, find<SpriteRenderer>("Sky").sprite.rect.height);
		Assert.Contains(menu.summaryLeftStampNode.sprite, SpriteTextureCache.Instance.MenuText);
		// A lone 150 by 100 sprite carrying a menu sprite's name, which localizeSprites puts into
		// MenuText.
		Sprite[] sprites = { Sprite.Create(new Texture2D(150, 100), new Rect(0, 0, 150, 100), new Vector2(0.5f, 0.5f)) };
		sprites[0].name = "icon_unlock_island";
		menu.transform.FindChild("Summary").GetComponent<SpriteLocalizer>().localizeSprites(sprites);
		Assert.Contains(sprites[0], SpriteTextureCache.Instance.MenuText);

		// a sprite texture shows its sprite's region of the atlas texture
		GameObject textured = new GameObject("Textured");
		// The object stays inactive while both components are added and the sprite is set, and
		// wakes only after that.
		textured.SetActive(false);
		textured.AddComponent<SpriteRenderer>();
		textured.AddComponent<SpriteTexture>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(50, 0, 50, 100), new Vector2(0.5f, 0.5f));
		textured.SetActive(true);
		// The sprite starts at x 50 of a 100-wide texture, so the offset is 50 / 100 = 0.5 in x
		// and 0 in y.
		Assert.Equal(new Vector2(0.5f, 0f), textured.GetComponent<Renderer>().material.mainTextureOffset);
		tap("ButtonMoreGames");
		// More games opens no link here.
		Assert.Empty(Engine.OpenedURLs);

		// an island idles in a loop, now and then plays one of its animations and goes back to idle
		tap("ButtonPuzzle");
		Animator island = find("EnvironmentIconCastle").transform.FindChild("Island").GetComponent<Animator>();
		// Waits up to 40 half-seconds, that is 20 s, for the island to leave idle.
		for (int i = 0; i < 40 && Engine.StateName(island) == "Island_Idle"; i++) {
			wait(0.5f);
		}
		Assert.StartsWith("Island_Anim", Engine.StateName(island));
		wait(0.5f);
		// Half a second after its animation started, the island is idle again.
		Assert.Equal("Island_Idle", Engine.StateName(island));
	}

	/// <summary>
	/// A receiver whose private methods are called by name as the swipe callbacks.
	/// </summary>
	class Swipes : MonoBehaviour {
		public string got = "";
		void right() { got += "right "; }
		void left() { got += "left "; }
	}

	[Fact]
	public void J22_LongSwipeCallsRightOrLeftAndAShortOneNothing() {
		boot();
		SceneNodeMainMenuTouchLayerNode layer = find<SceneNodeMainMenuTouchLayerNode>("TouchLayer");
		Assert.Null(layer.swypeRightCallbackFuntionName);
		Swipes swipes = new GameObject("Swipes").AddComponent<Swipes>();
		layer.callbackObject = swipes.gameObject;
		layer.swypeRightCallbackFuntionName = "right";
		layer.swypeLefttCallbackFuntionName = "left";
		// Two drags of 4 units, right then left, call right and then left; the 0.3-unit drag is
		// too short to call anything.
		drag(-2f, -2.5f, 2f, -2.5f);
		drag(2f, -2.5f, -2f, -2.5f);
		drag(0f, -2.5f, 0.3f, -2.5f);
		Assert.Equal("right left ", swipes.got);
	}
}
