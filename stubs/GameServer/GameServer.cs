// Stand-in for the game's server (not the real one): the calls WWWConnection makes, on 127.0.0.1, kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
    class Score
    {
        public string mUID, mName, mPack, mChallenge;
        public int mTime;
        public DateTime mWhen;
    }

    class Replay
    {
        public int mId;
        public string mUID, mPlayer, mLevel, mTime, mData;
    }

    static readonly Dictionary<string, int> mIntervalDays = new Dictionary<string, int> { { "day", 1 }, { "week", 7 }, { "month", 31 }, { "year", 366 } };
    readonly List<Score> mScores = new List<Score>();
    readonly List<Replay> mReplays = new List<Replay>();
    readonly string mLevels;
    HttpListener mListener;
    int mPort;

    public GameServer(int aPort, string aLevels)
    {
        mPort = aPort;
        mLevels = aLevels;
    }

    public static void Main(string[] aArgs)
    {
        int lPort = aArgs.Length > 0 ? int.Parse(aArgs[0]) : 8080;
        new GameServer(lPort, aArgs.Length > 1 ? aArgs[1] : Path.Combine("src", "StreamingAssets", "Levels")).Start();
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + lPort + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        mListener = new HttpListener();
        mListener.Prefixes.Add("http://127.0.0.1:" + mPort + "/");
        mListener.Start();
        new Thread(Serve) { IsBackground = true }.Start(mListener);
    }

    public void Stop()
    {
        mListener.Close();
    }

    void Serve(object aListener)
    {
        HttpListener lListener = (HttpListener)aListener;
        while (lListener.IsListening)
        {
            HttpListenerContext lContext;
            try
            {
                lContext = lListener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string lAnswer = null;
            try
            {
                NameValueCollection lQuery = lContext.Request.HttpMethod == "POST"
                    ? HttpUtility.ParseQueryString(new StreamReader(lContext.Request.InputStream).ReadToEnd()) : lContext.Request.QueryString;
                lock (mScores)
                {
                    lAnswer = Answer(lQuery);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
            lContext.Response.StatusCode = lAnswer == null ? 400 : 200;
            byte[] lBytes = Encoding.UTF8.GetBytes(lAnswer ?? "Bad request");
            lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
            lContext.Response.Close();
        }
    }

    string Answer(NameValueCollection aQuery)
    {
        switch (aQuery["type"])
        {
            case "GetDailyChallenge":
                int lId = (int)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays;
                string[] lFiles = Directory.GetFiles(mLevels, "*.txt").OrderBy(f => f).ToArray();
                return lId + string.Concat(Enumerable.Range(lId, Math.Min(3, lFiles.Length)).Select(i => lFiles[i % lFiles.Length])
                    .Select(f => "," + Path.GetFileNameWithoutExtension(f) + "," + Convert.ToBase64String(File.ReadAllBytes(f))));
            case "playerLog":
                mScores.Add(new Score { mUID = aQuery["uID"], mName = aQuery["name"], mPack = aQuery["pack"], mChallenge = aQuery["challenge_id"], mTime = int.Parse(aQuery["complete_time"]), mWhen = DateTime.UtcNow });
                return "OK";
            case "topTen":
                return TopTen(aQuery["uID"], aQuery["pack"], aQuery["challenge_id"], mIntervalDays[aQuery["interval"]]);
            case "replay":
                mReplays.Add(new Replay { mId = mReplays.Count + 1, mUID = aQuery["uid"], mPlayer = aQuery["player"], mLevel = aQuery["level"], mTime = aQuery["time"], mData = aQuery["replay"] });
                return "OK";
            case "replayTopTen":
                IEnumerable<Replay> lReplays = mReplays.Where(r => r.mLevel == aQuery["level"]);
                lReplays = aQuery["latestTen"] == "1" ? lReplays.Reverse() : lReplays.OrderBy(r => int.Parse(r.mTime));
                return string.Join(",", lReplays.Take(10).Select(r => string.Join(",", r.mId, r.mTime, r.mUID, r.mPlayer, r.mLevel)));
            case "getReplay":
                return mReplays.First(r => r.mId.ToString() == aQuery["id"]).mData;
        }
        return null;
    }

    // The best of each player in the interval: top ten#my neighbours#my percent
    string TopTen(string aUID, string aPack, string aChallenge, int aDays)
    {
        var lBest = mScores.Where(s => s.mPack == aPack && s.mChallenge == aChallenge && s.mWhen > DateTime.UtcNow.AddDays(-aDays))
            .GroupBy(s => s.mUID).Select(g => g.OrderBy(s => s.mTime).First()).OrderBy(s => s.mTime).ToList();
        Func<Score, string> lRow = s => string.Join(",", s.mName, s.mUID, s.mTime, lBest.IndexOf(s) + 1);
        int lMine = lBest.FindIndex(s => s.mUID == aUID);
        string lNeighbours = lMine < 0 ? "" : string.Join(",", lBest.Skip(Math.Max(0, lMine - 2)).Take(5).Select(lRow));
        return string.Join(",", lBest.Take(10).Select(lRow)) + "#" + lNeighbours + "#" + (lMine < 0 ? "" : 100 * (lMine + 1) / lBest.Count + "%");
    }
}
