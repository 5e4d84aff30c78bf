using UnityEngine;

public class RateChecker
{
    /// <summary>
    /// Counts the restarts in PlayerPrefs; true on every fifth.
    /// </summary>
    public bool Check()
    {
        int restarts = PlayerPrefs.GetInt("restarts") + 1;
        PlayerPrefs.SetInt("restarts", restarts);
        return restarts % 5 == 0;
    }
}
