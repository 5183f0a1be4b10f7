// Stand-in for the dreamlo web leaderboard asset: scores kept in memory, each name's best one.
using System.Collections.Generic;
using UnityEngine;

public class dreamloLeaderBoard : MonoBehaviour
{
    public static dreamloLeaderBoard obj;
    public Dictionary<string, int> dictScore = new Dictionary<string, int>();
    public Dictionary<string, short> dictUnit = new Dictionary<string, short>();

    void Awake()
    {
        if (obj != null)
        {
            Destroy(gameObject);
            return;
        }
        obj = this;
        DontDestroyOnLoad(gameObject);
    }

    public void AddScore(string strName, int nScore, short sUnit)
    {
        if (dictScore.TryGetValue(strName, out int n) && n >= nScore) return;
        dictScore[strName] = nScore;
        dictUnit[strName] = sUnit;
    }
}
