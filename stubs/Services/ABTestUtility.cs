// Stands in for the SDK's A/B tests: the player's group in each test is drawn once at random and
// kept in PlayerPrefs under "ABTest_" + the test's name (1: in the test, 0: not), so later starts
// give the same answer and a user can pick a group by setting that key.
using UnityEngine;

public static class ABTestUtility
{
    public static bool CheckABTest(string testName)
    {
        string key = "ABTest_" + testName;
        if (!PlayerPrefs.HasKey(key))
            PlayerPrefs.SetInt(key, Random.Range(0, 2));
        return PlayerPrefs.GetInt(key) == 1;
    }
}
