/*
 * Drives ModulesGameProgress over a ModulesGameDataBase. A start unlocks the first levels, and
 * each end of a level updates stars, scores and unlocks. The results are saved, so a new database
 * loads them back. end reports one play of PuzzleEnv1Level01.
 */
using UnityEngine;
using Xunit;

// Data/Level/PuzzleEnv1Level01.tmx: 2 stars from 150 points, 3 stars from 300.
[Collection("Engine")]
public class GameProgressTests {
	const string Level = "PuzzleEnv1Level01";
	ModulesGameDataBase dataBase = new ModulesGameDataBase();
	ModulesGameProgress progress;

	public GameProgressTests() {
		Engine.Boot(LevelParserTests.DataFolder, null);
		progress = new ModulesGameProgress(dataBase);
		// The tests read levelsStats only after this start has run.
		progress.handleGameStart();
	}

	GameEndResult end(GameDefs.GameResult result, int score) {
		return progress.handleGameLevelEndWithResult(result, score, 0, 10, 60, Level, new GameEndResult(), null);
	}

	bool unlocked(string name) {
		return dataBase.levelsStats[name].unlocked;
	}

	[Fact]
	public void FirstStartUnlocksFiveLevelsOfIslandOneAndOfArcade() {
		for (int l = 1; l <= 6; l++) {
			Assert.Equal(l <= 5, unlocked(GameUtils.makePuzzleLevelNameWithId(l, 1)));
			Assert.Equal(l <= 5, unlocked(GameUtils.makeArcadeLevelNameWithId(l)));
		}
		Assert.False(unlocked("PuzzleEnv2Level01"));
	}

	[Fact]
	public void WinGivesStarsByThresholdsAndUnlocksLevels() {
		// 100 is below the 150 needed for two stars, so the result is one star and nothing newly
		// unlocked.
		GameEndResult result = end(GameDefs.GameResult.GameResultWin, 100);
		Assert.Equal(1, result.starsCount);
		Assert.Equal(GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNothingHappend, result.unlockFlag);

		// 200 reaches 150, giving two stars, and exactly one more level, level 6, unlocks.
		result = end(GameDefs.GameResult.GameResultWin, 200);
		Assert.Equal(2, result.starsCount);
		Assert.Equal(GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNewStagesUnlocked, result.unlockFlag);
		Assert.True(unlocked("PuzzleEnv1Level06"));
		Assert.False(unlocked("PuzzleEnv1Level07"));

		result = end(GameDefs.GameResult.GameResultWin, 300);
		Assert.Equal(3, result.starsCount);
		Assert.True(result.newHighScore);
		// The puzzle account holds 3, not 6 (the sum of 1 + 2 + 3 over the three wins), so it
		// counts the level's best stars.
		Assert.Equal(3, dataBase.StarsAccountPuzzle);
		Assert.Equal(0, dataBase.StarsAccountArcade);
	}

	[Fact]
	public void LossChangesNothing() {
		// All of the level's stats as one string, taken first so the test can show that the loss
		// changes none of them.
		string before = dataBase.levelsStats[Level].getValuesAsString();

		// 500 would reach three stars on a win, but this result gives none.
		GameEndResult result = end(GameDefs.GameResult.GameResultNoMoreShootingBubbles, 500);

		Assert.Equal(0, result.starsCount);
		Assert.Equal(GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNothingHappend, result.unlockFlag);
		Assert.Equal(before, dataBase.levelsStats[Level].getValuesAsString());
		Assert.Equal(0, dataBase.StarsAccountPuzzle);
	}

	[Fact]
	public void SavedProgressLoadsBack() {
		end(GameDefs.GameResult.GameResultWin, 300);

		// A fresh database and progress read back what the first end saved: stars, stats and
		// unlocks alike.
		ModulesGameDataBase loaded = new ModulesGameDataBase();
		new ModulesGameProgress(loaded).handleGameStart();

		Assert.Equal(3, loaded.StarsAccountPuzzle);
		Assert.Equal(dataBase.levelsStats[Level].getValuesAsString(), loaded.levelsStats[Level].getValuesAsString());
		Assert.True(loaded.levelsStats["PuzzleEnv1Level06"].unlocked);
		Assert.True(loaded.levelsProperties[Level].available);
	}
}
