/*
 * Game outcome callbacks for finish, cancel and restart. The finish call carries the result,
 * score, auxiliary score, bubbles used, seconds and a log. Stars, a high-score flag and unlock
 * flags are bundled in a struct.
 */
using UnityEngine;

using SP = GameDefs;

public interface GameDelegate
{
    void gameDidFinishWithResult( Game game, SP.GameResult gameResult, int score, int scoreAux, int bubblesUsed, int totalTimeInseconds, string[] log );
    void gameDidCancel( Game game );
    void gameDidRestart( Game game );
}

public struct GameEndResult
{
    public int starsCount;
    public bool newHighScore;
    public SP.GameLevelsUnlockFlag unlockFlag;
}
