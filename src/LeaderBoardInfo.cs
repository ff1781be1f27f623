/*
 * Plain leaderboard data: top and neighbour entry lists, each entry with name, time and place.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardInfo
{
    public List<LeaderboardTop> mTop;
    public List<LeaderboardTop> mNeighbours;
    public string mMyPercent;
}

public class LeaderboardTop
{
    public string mUID;
    public string mName;
    public int mTime;
    public int mPlace;
}
