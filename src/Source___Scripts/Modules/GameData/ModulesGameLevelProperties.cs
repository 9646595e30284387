/*
 * Per-level settings read from the level file, with a semicolon-separated text form whose field
 * order both methods must share.
 */
using UnityEngine;

public class ModulesGameLevelProperties
{
    public bool available;
    public int scoreRequiredToCollect3Stars;
    public int scoreRequiredToCollect2Stars;
    public int version;
    public string hash;

    public ModulesGameLevelProperties()
    {
        available = false;
    }

    public string getValuesAsString()
    {
        // Yields available as 1 or 0, then the two thresholds, version and hash, each followed by
        // ';', e.g. "1;1000;500;2;" then the hash and ';'.
        return (available ? "1" : "0") + ";" + scoreRequiredToCollect3Stars + ";" +
        scoreRequiredToCollect2Stars + ";" + version + ";" + hash + ";";
    }

    public void setValuesFromString(string s)
    {
        string[] a = s.Split(';');
        available = (a[0] == "1") ? true : false;
        scoreRequiredToCollect3Stars = int.Parse(a[1]);
        scoreRequiredToCollect2Stars = int.Parse(a[2]);
        version = int.Parse(a[3]);
        hash = a[4];
    }
}
