using System.Collections.Generic;
using UnityEngine;

public class ReplayInfo
{
    public string mReplayID;
    public string mTime;
    public string mPlayerUID;
    public string mPlayerName;
    public string mLevelName;
}

// The replays of a level on the server: the fastest and the latest ten
public class ReplayManager : MonoBehaviour
{
    public LevelButton lvlButton;

    public void TopTenLevel(bool aOk, List<ReplayInfo> aReplays)
    {
        throw new System.NotImplementedException("issue 7");
    }

    public void LastTenLevel(bool aOk, List<ReplayInfo> aReplays)
    {
        throw new System.NotImplementedException("issue 7");
    }
}
