/*
 * Holds per-level play statistics and per-level properties, keyed by level name, plus two star
 * totals, and persists them through PlayerPrefs. load succeeds only when the "levelsStatsNo" key
 * exists. It then reads the stats back and rebuilds the properties from level files.
 * makeWithLevelsNames creates fresh data instead. save writes the totals, the count and one
 * semicolon-separated string per level; properties are never saved, only re-derived from the level
 * files.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModulesGameDataBase
{
    /// <summary>
    /// Both dictionaries must hold every level name the game looks up, or dictionary indexing
    /// throws.
    /// </summary>
    public Dictionary<string, ModulesGameLevelStats> levelsStats;
    public Dictionary<string, ModulesGameLevelProperties> levelsProperties;

    private int starsAccountArcade;
    private int starsAccountPuzzle;

    public int StarsAccountArcade
    {
        get
        {
            return starsAccountArcade;
        }
        set
        {
            starsAccountArcade = value;
        }
    }

    public int StarsAccountPuzzle
    {
        get
        {
            return starsAccountPuzzle;
        }
        set
        {
            starsAccountPuzzle = value;
        }
    }

    public ModulesGameDataBase()
    {
        levelsProperties = new Dictionary<string, ModulesGameLevelProperties>();
    }

    /// <summary>
    /// Duplicate names make Dictionary.Add throw.
    /// </summary>
    public void makeWithLevelsNames(string[] levelNames)
    {
        levelsStats = makeInitialLevelsStatsForLevelsWithNames(levelNames);
        levelsProperties = collectLevelsPropertiesForLevelsWithNames(levelNames);
    }

    public bool load()
    {
        // The presence of the count key is the only marker of saved data.
        if (PlayerPrefs.HasKey("levelsStatsNo"))
        {
            return loadFromPreferences();
        }
        return false;
    }

    public void save()
    {
        saveToPreferences();
    }

    private Dictionary<string, ModulesGameLevelStats> makeInitialLevelsStatsForLevelsWithNames(string[] names)
    {
        Dictionary<string, ModulesGameLevelStats> ret = new Dictionary<string, ModulesGameLevelStats>();
        foreach (string name in names)
        {
            ModulesGameLevelStats ls = new ModulesGameLevelStats();
            ls.levelName = name;
            // Worst and shortest start at int.MaxValue, so the first win's value is always smaller
            // and replaces them.
            ls.scoreWorst = int.MaxValue;
            ls.bubblesUsedWorst = int.MaxValue;
            ls.timeInSecondsShortest = int.MaxValue;
            ret.Add(name,ls);
        }
        return ret;
    }

    private Dictionary<string, ModulesGameLevelProperties> collectLevelsPropertiesForLevelsWithNames(string[] names)
    {
        Dictionary<string, ModulesGameLevelProperties> ret = new Dictionary<string, ModulesGameLevelProperties>();
        foreach (string name in names)
        {
            string fileName = GameUtils.makeLevelFileName(name);

            ModulesGameLevelProperties lp = new ModulesGameLevelProperties();
            TMXMapInfo map = new TMXMapInfo(fileName);
            // Missing or invalid files leave the level unavailable, with score thresholds and
            // version at 0.
            lp.available = map.validFile();
            if (lp.available)
            {
                lp.scoreRequiredToCollect3Stars = map.getIntProperty("ScoreRequiredToCollect3Stars");
                lp.scoreRequiredToCollect2Stars = map.getIntProperty("ScoreRequiredToCollect2Stars");
                lp.version = map.getIntProperty("Version");
            }
            ret.Add(name, lp);
        }
        return ret;
    }

     private void saveToPreferences()
    {
        PlayerPrefs.SetInt("starsAccountArcade",starsAccountArcade);
        PlayerPrefs.SetInt("starsAccountPuzzle", starsAccountPuzzle);
        // The count is stored so load knows how many "levelStatsN" keys to read; levels are
        // numbered in dictionary enumeration order.
        PlayerPrefs.SetInt("levelsStatsNo", levelsStats.Count);

        int levelCount = 0;
        foreach (KeyValuePair<string, ModulesGameLevelStats> pair in levelsStats)
        {
            PlayerPrefs.SetString("levelStats" + levelCount, pair.Value.getValuesAsString());
            ++levelCount;
        }
    }

    private bool loadFromPreferences()
    {
        starsAccountArcade = PlayerPrefs.GetInt("starsAccountArcade");
        starsAccountPuzzle = PlayerPrefs.GetInt("starsAccountPuzzle");
        levelsStats = new Dictionary<string, ModulesGameLevelStats>();

        // Keys are read back as "levelStats0" up to count-1; names come from the stored strings,
        // not from any level list.
        int levelsStatsCount = PlayerPrefs.GetInt("levelsStatsNo");
        string[] names = new string[levelsStatsCount];
        for (int i = 0; i < levelsStatsCount; ++i)
        {
            string levelStatsString = PlayerPrefs.GetString("levelStats" + i);
            ModulesGameLevelStats ls = new ModulesGameLevelStats();

            ls.setValuesFromString(levelStatsString);
            // Two stored strings with the same level name would make Add throw.
            levelsStats.Add(ls.levelName, ls);

            names[i] = ls.levelName;
        }

        // Properties are rebuilt only for levels found in the saved stats.
        levelsProperties = collectLevelsPropertiesForLevelsWithNames(names);

        return true;
    }
}
