/*
 * Play statistics for one level, converted to and from a 13-field semicolon-separated string that
 * ModulesGameDataBase stores in PlayerPrefs.
 */
using UnityEngine;

public class ModulesGameLevelStats {
    public string levelName;
    public bool unlocked;
    public int wins;
    public int starsCollected;
    public int scoreBest;
    public int scoreWorst;
    public int scoreLast;
    public int bubblesUsedBest;
    public int bubblesUsedWorst;
    public int bubblesUsedLast;
    public int timeInSecondsShortest;
    public int timeInSecondsLongest;
    public int timeInSecondsLast;

    public string getValuesAsString()
    {
        // Field order is the contract with setValuesFromString; a levelName containing ';' would
        // shift every later field when read back.
        return
            levelName + ";" +
            (unlocked ? 1 : 0) + ";" +
            wins + ";" +
            starsCollected + ";" +
            scoreBest + ";" +
            scoreWorst + ";" +
            scoreLast + ";" +
            bubblesUsedBest + ";" +
            bubblesUsedWorst + ";" +
            bubblesUsedLast + ";" +
            timeInSecondsShortest + ";" +
            timeInSecondsLongest + ";" +
            timeInSecondsLast + ";"
        ;
    }

    public void setValuesFromString(string s)
    {
        string[] a = s.Split(';');
        levelName = a[0];
        // Only "1" reads as unlocked; int.Parse throws on a malformed or missing field.
        unlocked = a[1] == "1" ? true : false;
        wins = int.Parse(a[2]);
        starsCollected = int.Parse(a[3]);
        scoreBest = int.Parse(a[4]);
        scoreWorst = int.Parse(a[5]);
        scoreLast = int.Parse(a[6]);
        bubblesUsedBest = int.Parse(a[7]);
        bubblesUsedWorst = int.Parse(a[8]);
        bubblesUsedLast = int.Parse(a[9]);
        timeInSecondsShortest = int.Parse(a[10]);
        timeInSecondsLongest = int.Parse(a[11]);
        timeInSecondsLast = int.Parse(a[12]);
    }
}
