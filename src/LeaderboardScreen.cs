using UnityEngine;
using UnityEngine.UI;

// The leaderboard of the actual pack (DC: of its challenge), a column an interval
public class LeaderboardScreen : MonoBehaviour
{
    public Text[] intervalTexts;

    void OnEnable()
    {
        int lIntervals = Game.mActualPackId == "DC" ? 4 : 3;
        for (int i = 0; i < intervalTexts.Length; i++)
        {
            intervalTexts[i].text = i < lIntervals ? "Loading..." : string.Empty;
            if (i < lIntervals)
            {
                Game.mGame.mWWWConnection.GetLeaderBoard(Game.mActualPackId, i, ShowLeaderBoard);
            }
        }
    }

    void ShowLeaderBoard(bool aOk, int aInterval, LeaderboardInfo aInfo)
    {
        if (!aOk)
        {
            intervalTexts[aInterval].text = "No Internet Connection!";
            return;
        }
        string lText = string.Empty;
        foreach (LeaderboardTop lTop in aInfo.mTop)
        {
            lText += lTop.mPlace + ". " + lTop.mName + " " + MyTools.FormatTime(lTop.mTime / 1000f, 30) + "\n";
        }
        lText += "...\n";
        foreach (LeaderboardTop lTop in aInfo.mNeighbours)
        {
            lText += lTop.mPlace + ". " + lTop.mName + " " + MyTools.FormatTime(lTop.mTime / 1000f, 30) + "\n";
        }
        intervalTexts[aInterval].text = lText + aInfo.mMyPercent;
    }
}
