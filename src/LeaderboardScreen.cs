using UnityEngine;
using UnityEngine.UI;

// The leaderboard of the actual pack (DC: of its challenge), a column an interval
public class LeaderboardScreen : MonoBehaviour
{
    public Text[] intervalTexts;

    // A pack's boards start at the week (WWWConnection's intervals), DC's at the day
    int mFirst;

    void OnEnable()
    {
        mFirst = Game.mActualPackId == "DC" ? 0 : 1;
        for (int i = 0; i < intervalTexts.Length; i++)
        {
            intervalTexts[i].text = i >= mFirst ? "Loading..." : string.Empty;
            if (i >= mFirst)
            {
                Game.mGame.mWWWConnection.GetLeaderBoard(Game.mActualPackId, i - mFirst, ShowLeaderBoard);
            }
        }
    }

    void ShowLeaderBoard(bool aOk, int aInterval, LeaderboardInfo aInfo)
    {
        if (!aOk)
        {
            intervalTexts[aInterval + mFirst].text = "No Internet Connection!";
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
        intervalTexts[aInterval + mFirst].text = lText + aInfo.mMyPercent;
    }
}
