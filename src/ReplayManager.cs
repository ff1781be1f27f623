/*
 * Shows a level's server replays in two lists, filled by the callbacks TopTenLevel and
 * LastTenLevel, with one button per replay. Clicking a row downloads that replay. The download
 * then becomes the recorder's run in memory before the game starts "*Playback" for the replay's
 * level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReplayInfo
{
    public string mReplayID;
    /// <summary>
    /// Milliseconds as text; Fill parses it.
    /// </summary>
    public string mTime;
    public string mPlayerUID;
    public string mPlayerName;
    public string mLevelName;
}

// The replays of a level on the server: the fastest and the latest ten
public class ReplayManager : MonoBehaviour
{
    public LevelButton lvlButton;

    public Transform topTenList;
    public Transform lastTenList;
    public Button rowTemplate;

    public void TopTenLevel(bool aOk, List<ReplayInfo> aReplays)
    {
        // A failed request adds no rows.
        Fill(topTenList, aOk ? aReplays : new List<ReplayInfo>());
    }

    public void LastTenLevel(bool aOk, List<ReplayInfo> aReplays)
    {
        Fill(lastTenList, aOk ? aReplays : new List<ReplayInfo>());
    }

    void Fill(Transform aList, List<ReplayInfo> aReplays)
    {
        foreach (ReplayInfo lReplay in aReplays)
        {
            // Rows are added to what the list already holds; nothing is removed.
            Button lRow = Instantiate(rowTemplate, aList, false);
            // int.Parse throws on text that is not a number. "61500" gives 61.5 s, shown as "1:01"
            // with ".50".
            lRow.GetComponent<Text>().text = lReplay.mPlayerName + " " + MyTools.FormatTime(int.Parse(lReplay.mTime) / 1000f, 30);
            // Each foreach iteration has its own lReplay, so each row plays its own replay.
            lRow.onClick.AddListener(() => Play(lReplay));
        }
    }

    // Downloads the replay and plays it as the last run of its level
    void Play(ReplayInfo aReplay)
    {
        Game.mGame.mWWWConnection.GetReplay(aReplay.mReplayID, (aOk, aData) =>
        {
            // A failed download does nothing.
            if (aOk)
            {
                Game.SetPlayingChallenge(false);
                // The bytes become the run in memory before StartGame is called.
                Game.mGame.mGameRecorder.SetLastRun(aData);
                Game.mGame.mGameRecorder.replayOrigine = aReplay;
                MainUI.SP.mLastStageForPlayback = aReplay.mLevelName;
                MainUI.SP.StartGame("*Playback");
            }
        });
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
