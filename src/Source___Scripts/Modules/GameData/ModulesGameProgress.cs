/*
 * Applies game rules to ModulesGameDataBase. At start it loads saved data or creates it with the
 * first levels unlocked. When a level is won, it updates that level's stats, awards stars, raises
 * the puzzle or arcade star total by any new stars, and unlocks levels from that total. The result
 * reports a new high score, the stars earned and an unlock flag that only grows by taking the
 * larger enum value. Each of the 100 puzzle and 100 arcade level names must exist in levelsStats.
 */
using UnityEngine;


public class ModulesGameProgress {
    private ModulesGameDataBase gameDataBase;

    public ModulesGameProgress( ModulesGameDataBase database)
    {
        gameDataBase = database;
    }

    public void handleGameStart()
    {
        // Fresh data is built and saved only when nothing was loaded.
        bool loaded = gameDataBase.load();
        if (!loaded)
        {
            string[] names = GameUtils.enumerateLevelsNames();
            gameDataBase.makeWithLevelsNames(names);

            // Passing the Null flag makes each unlock helper leave the flag at Null, so the first
            // unlocks report nothing.
            updatePuzzleLevelsLocksAndUpdateUnlockFlag(GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNull, GameDefs.InitialStarsToUnlockLevels);
            updateArcadeLevelsLocksAndUpdateUnlockFlag(GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNull, GameDefs.InitialStarsToUnlockLevels);

            gameDataBase.save();
        }
    }

    public GameEndResult handleGameLevelEndWithResult(
                GameDefs.GameResult gameResult,
                int score,
                int scoreAux,
                int bubblesUsed,
                int totalTimeInSeconds,
                string levelName,
                GameEndResult gameEndResult,
                string[] log)
    {

        // Throws KeyNotFoundException for a level name absent from either dictionary.
        ModulesGameLevelStats stats = gameDataBase.levelsStats[levelName];
        ModulesGameLevelProperties properties = gameDataBase.levelsProperties[levelName];

        bool newHighScore = false;
        int starsCount = 0;
        GameDefs.GameLevelsUnlockFlag unlockFlag = GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNothingHappend;
        
        // Only a win changes stats or saves; any other result returns 0 stars, no high score and
        // NothingHappend.
        if (gameResult == GameDefs.GameResult.GameResultWin)
        {
            ++stats.wins;

            stats.scoreLast = score;
            newHighScore = (score > stats.scoreBest);
            if (newHighScore)
            {
                stats.scoreBest = score;
            }
            if (score < stats.scoreWorst)
            {
                stats.scoreWorst = score;
            }

            stats.bubblesUsedLast = bubblesUsed;
            if (bubblesUsed > stats.bubblesUsedBest)
            {
                stats.bubblesUsedBest = bubblesUsed;
            }
            if (bubblesUsed < stats.bubblesUsedWorst)
            {
                stats.bubblesUsedWorst = bubblesUsed;
            }
           

            stats.timeInSecondsLast = totalTimeInSeconds;
            if (totalTimeInSeconds < stats.timeInSecondsShortest)
            {
                stats.timeInSecondsShortest = totalTimeInSeconds;
            }
            if (totalTimeInSeconds > stats.timeInSecondsLongest)
            {
                stats.timeInSecondsLongest = totalTimeInSeconds;
            }

            // stars
            if ( score >= properties.scoreRequiredToCollect3Stars)
            {
                // For example, thresholds of 1000 and 500 give 2 stars for a score of 700 and 1
                // star for 400.
                starsCount = 3;
            }
            else if (score >= properties.scoreRequiredToCollect2Stars)
            {
                starsCount = 2;
            }
            else
            {
                starsCount = 1;
            }

            GameDefs.GameMode gameMode = GameUtils.parseLevelName(levelName, null);
            // Only improvement on the level's best counts: going from 1 to 3 stars adds 2 to the
            // mode's total; replaying for fewer adds nothing.
            if ( starsCount > stats.starsCollected )
            {
                int diff = starsCount - stats.starsCollected;
                // puzzle level
                if ( gameMode == GameDefs.GameMode.GameModePuzzle)
                {
                    gameDataBase.StarsAccountPuzzle += diff;
                }
                // arcade level
                else if ( gameMode == GameDefs.GameMode.GameModeArcade)
                {
                    gameDataBase.StarsAccountArcade += diff;
                }
                Debug.Log("new stars: " + diff);
                stats.starsCollected = starsCount;
            }

            if ( gameMode == GameDefs.GameMode.GameModePuzzle)
            {
                // The unlock budget is the mode's total plus the initial stars given to every
                // player.
                unlockFlag = updatePuzzleLevelsLocksAndUpdateUnlockFlag(unlockFlag, gameDataBase.StarsAccountPuzzle + GameDefs.InitialStarsToUnlockLevels);
            }
            else if ( gameMode == GameDefs.GameMode.GameModeArcade)
            {
                unlockFlag = updateArcadeLevelsLocksAndUpdateUnlockFlag(unlockFlag, gameDataBase.StarsAccountArcade + GameDefs.InitialStarsToUnlockLevels);
            }
            else
            {
                Debug.LogError("Invalid game mode");
            }
            

            gameDataBase.save();
        }

        gameEndResult.newHighScore = newHighScore;
        gameEndResult.starsCount = starsCount;
        gameEndResult.unlockFlag = unlockFlag;
        return gameEndResult;
    }

    public bool isEnvironmentUnlocked(int e)
    {
        // Checks puzzle level id 1 in group e, matching the names built in
        // updatePuzzleLevelsLocksAndUpdateUnlockFlag.
        string lname = GameUtils.makePuzzleLevelNameWithId(1, e);
        ModulesGameLevelStats stats = gameDataBase.levelsStats[lname];
        return stats.unlocked;
    }

    // private
    private GameDefs.GameLevelsUnlockFlag updatePuzzleLevelsLocksAndUpdateUnlockFlag(GameDefs.GameLevelsUnlockFlag unlockFlag, int puzzleStarsNo)
    {
        // Puzzle levels form four groups of 25: level l is id 1 + l % 25 in group 1 + l / 25.
        for (int l = 0; l < 100; ++l)
        {
            int lf = l%25;
            int lg = l/25;

            string name = GameUtils.makePuzzleLevelNameWithId(1 + lf, 1 + lg);
            ModulesGameLevelStats stats = gameDataBase.levelsStats[name];
            if (!stats.unlocked)
            {
                // Every two stars unlock one level in order; 7 stars gives 3, unlocking l = 0, 1
                // and 2. Levels stay unlocked once unlocked.
                if (puzzleStarsNo / 2 > l)
                {
                    unlockFlag = updateUnlockFlagOnPuzzleLevel(unlockFlag, lf);
                    stats.unlocked = true;
                }
            }
        }
        
        return unlockFlag;
    }

    private GameDefs.GameLevelsUnlockFlag updateArcadeLevelsLocksAndUpdateUnlockFlag(GameDefs.GameLevelsUnlockFlag unlockFlag, int arcadeStarsNo)
    {
        for (int l = 0; l < 100; ++l)
        {
            string name = GameUtils.makeArcadeLevelNameWithId(1 + l);
            ModulesGameLevelStats stats = gameDataBase.levelsStats[name];
            if (!stats.unlocked)
            {
                if (arcadeStarsNo / 2 > l)
                {
                    unlockFlag = updateUnlockFlagOnArcadeLevel(unlockFlag, l);
                    stats.unlocked = true;
                }
            }
        }
        
        return unlockFlag;
    }

    private GameDefs.GameLevelsUnlockFlag updateUnlockFlagOnPuzzleLevel(
                                                    GameDefs.GameLevelsUnlockFlag unlockFlag, int l)
    {
        // A Null flag stays Null. Otherwise unlocking the first level of a group reports
        // NewIslandUnlocked, any other level reports NewStagesUnlocked, and the larger enum value
        // wins.
        if (unlockFlag != GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNull)
        {
            GameDefs.GameLevelsUnlockFlag flag;
            if (l == 0)
            {
                flag = GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNewIslandUnlocked;
            }
            else
            {
                flag = GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNewStagesUnlocked;
            }
            return (GameDefs.GameLevelsUnlockFlag)Mathf.Max( (int)flag, (int) unlockFlag);

        }
        else
        {
            return GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNull;
        }
        
    }

    private GameDefs.GameLevelsUnlockFlag updateUnlockFlagOnArcadeLevel( GameDefs.GameLevelsUnlockFlag unlockFlag, int l)
	{
		// Arcade unlocks can only raise a non-Null flag to at least NewStagesUnlocked.
		if (unlockFlag != GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNull)
		{
            GameDefs.GameLevelsUnlockFlag flag = GameDefs.GameLevelsUnlockFlag.GameLevelsUnlockFlagNewStagesUnlocked;
			return (GameDefs.GameLevelsUnlockFlag) Mathf.Max( (int) flag, (int) unlockFlag);			
		}
		else
		{
			return unlockFlag;
        }

    }
}
