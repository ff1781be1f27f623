using System.Collections.Generic;
using UnityEngine;

public class LeaderboardInfo
{
    public List<LeaderboardTop> mTop;
    public List<LeaderboardTop> mNeighbours;
    public string mMyPercent;
}
