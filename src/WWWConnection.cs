/*
 * Talks to the game server over HTTP through Unity's WWW class. Each public request method starts
 * a coroutine that builds a query URL from mURL, waits for the response and reports the result
 * through a caller-supplied delegate. The daily challenge download fills mDailyChellenegeId and
 * mDailyChellenegeStages, and leaderboard requests for pack "DC" later read them, so
 * GetDailyChallenge should finish before a DC leaderboard is fetched. Completed-pack reports carry
 * a CRC-based stamp; when a report fails it is kept in a five-slot PlayerPrefs ring, and Start
 * resends that ring on the next launch. Leaderboard and replay responses are comma- and
 * hash-separated text, parsed into LeaderboardInfo and ReplayInfo lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class WWWConnection : MonoBehaviour
{
    /// <summary>
    /// Server address, taken from the GAME_SERVER_URL environment variable when it is set. Every
    /// request appends a query string starting with ?type= directly to it, so any path must already
    /// be part of the value.
    /// </summary>
    public static readonly string mURL = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://203.0.113.10/";

    /// <summary>
    /// Interval names sent to the leaderboard. Index 0 is reachable only for the daily challenge
    /// pack, as mapped in DoGetLeaderBoard.
    /// </summary>
    private static readonly string[] mIntervals = {
        "day",
        "week",
        "month",
        "year"
    };

    /// <summary>
    /// Names of the stages from the last successfully parsed daily challenge, in response order.
    /// The list is emptied on any failed load.
    /// </summary>
    public List<string> mDailyChellenegeStages;
    /// <summary>
    /// Id of the loaded daily challenge, or -1 when none is loaded. It is sent as challenge_id for
    /// DC leaderboards.
    /// </summary>
    public int mDailyChellenegeId = -1;
    
    /// <summary>
    /// Time.time of the last successful daily challenge load. RemoveDailyChallenge uses it to keep
    /// the challenge for at least 60 seconds.
    /// </summary>
    private float mDailyChellenegeLoadTime;

    /// <summary>
    /// Working value of the stamp for pack reports, reset at the start of each DoPackCompleted.
    /// </summary>
    private long mSeed;
    
    void Start()
    {
        mDailyChellenegeStages = new List<string>();
        mDailyChellenegeId = -1;
        // Resends reports stored by SaveNotSentScore in slots 0 to 4. A slot is deleted only when
        // the server answers exactly OK, so a failed resend stays for the next launch.
        for (int i = 0; i < 5; i++)
        {
            // lKey is declared inside the loop, so each callback closure deletes its own slot
            // rather than the last one.
            string lKey = "NotSentHighScore" + i;
            if (PlayerPrefs.GetString(lKey) != string.Empty)
            {
                SendUrl(PlayerPrefs.GetString(lKey), (aOk) => { if (aOk) PlayerPrefs.DeleteKey(lKey); });
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Replaces commas and hashes, the characters the response parsers split on, with underscores;
    /// for example "A,B#C" becomes "A_B_C".
    /// </summary>
    public static string GetCorrectedString(string aString)
    {
        aString = aString.Replace(',', '_');
        aString = aString.Replace('#', '_');

        return aString;
    }
    
     public delegate void GetDailyChallengeCallback(bool aOk);

    /// <summary>
    /// Clears the previous challenge before the request starts, so during the download
    /// mDailyChellenegeId reads -1 and the stage list is empty.
    /// </summary>
    public void GetDailyChallenge(GetDailyChallengeCallback aCallback)
    {
        mDailyChellenegeId = -1;
        mDailyChellenegeStages.Clear();
        StartCoroutine(DoGetDailyChallenge(aCallback));
    }


    public void RemoveDailyChallenge()
    {
        // Drops the DC pack and the challenge state only if more than 60 seconds have passed since
        // the last successful load. Before any load the stored load time is 0, so the check
        // compares against the time since startup.
        float aElapsed = Time.time - mDailyChellenegeLoadTime;
        if (aElapsed > 60.0f)
        {
            Game.mGame.mPackMan.RemovePack("DC");
            mDailyChellenegeId = -1;
            mDailyChellenegeStages?.Clear();
        }
    }

    private IEnumerator DoGetDailyChallenge(GetDailyChallengeCallback aGetDailyChallengeCallback)
    {
        WWW call = new WWW(mURL + "?type=GetDailyChallenge");
        yield return call;

        // When the request is not done, no callback is raised. An error, a null body or an empty
        // body reports false.
        if (call.isDone)
        {
            if (call.error == null && call.text != null && call.text != string.Empty)
            {
                InitDailyChallenge(call.text, aGetDailyChallengeCallback);
            }
            else
            {
                Debug.LogError("DoGetDailyChallenge Error!: " + call.error +
                                           "      Content: " + call.text);
                if (aGetDailyChallengeCallback != null)
                    aGetDailyChallengeCallback(false);
            }
        }
    }

    /// <summary>
    /// Expects the challenge id followed by name and base64 data pairs, all comma-separated. For
    /// "12, s1,&lt;b64&gt;, s2,&lt;b64&gt;" there are five parts, so (5-1)/2 = 2 stages are
    /// expected, the id becomes 12, and the names are trimmed to "s1" and "s2". Success needs at
    /// least one stage, and every stage must be accepted by StageBank.AddStage.
    /// </summary>
    private void InitDailyChallenge(string aResponse, GetDailyChallengeCallback aGetDailyChallengeCallback)
    {
        int aNumStagesInResponse = 0;
        int aValidStages = 0;
        try
        {
            string[] aStrings = aResponse.Split(new[] {','});
            // Integer division leaves a trailing name with no data out of the expected count. The
            // loop still reaches it, and reading the missing data throws into the catch, which
            // reports false.
            aNumStagesInResponse = (aStrings.Length - 1) / 2;

            // A non-numeric id throws here and ends in the catch, which resets the id to -1.
            mDailyChellenegeId = Int32.Parse(aStrings[0]);
            for (int i = 1; i < aStrings.Length; i += 2)
            {
                // The base64 data decodes to UTF-8 stage text. Invalid base64 throws and fails the
                // whole load.
                byte[] bytes = Convert.FromBase64String(aStrings[i + 1]);
                string aString = Encoding.UTF8.GetString(bytes);

                // The name is trimmed the same way for the stage bank and for the list, so both
                // use the same key.
                bool aAddStageOk = StageBank.AddStage(aStrings[i].TrimStart(), aString);
                if (aAddStageOk)
                {
                    aValidStages++;
                    mDailyChellenegeStages.Add(aStrings[i].TrimStart());
                }
            }

            // Stages accepted before a rejected one remain added to StageBank; only the local list
            // is cleared on the failure path.
            if (aNumStagesInResponse > 0 && aNumStagesInResponse == aValidStages)
            {
                // Resets the saved current stage of the DC pack to empty before reporting success.
                Game.mGame.mGameSave.SetActStage("DC", string.Empty);
                PlayerPrefs.Save();
                if (aGetDailyChallengeCallback != null)
                    aGetDailyChallengeCallback(true);
                // The load time is set after the callback, so a RemoveDailyChallenge call made
                // inside the callback still sees the previous load time.
                mDailyChellenegeLoadTime = Time.time;
            }
            else
            {
                Debug.LogWarning("InitDailyChallenge Failed: " + aNumStagesInResponse + "    " + aValidStages);
                mDailyChellenegeStages.Clear();
                if (aGetDailyChallengeCallback != null)
                    aGetDailyChallengeCallback(false);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Catch:" + e);
            mDailyChellenegeId = -1;
            mDailyChellenegeStages.Clear();
            if (aGetDailyChallengeCallback != null)
                aGetDailyChallengeCallback(false);
        }


    }

    public delegate void SendPackCompletedCallback(bool aOk);
    
    public void SendPackCompleted(PackCompletedData aPackCompletedData, SendPackCompletedCallback aSendPackCompletedCallback)
    {
        StartCoroutine(DoPackCompleted(aPackCompletedData, aSendPackCompletedCallback));
    }

    /// <summary>
    /// Builds a playerLog URL plus a stamp over its fields, sends it, and on any failure stores the
    /// URL for resending.
    /// </summary>
    private IEnumerator DoPackCompleted(PackCompletedData aPackCompletedData, SendPackCompletedCallback aSendPackCompletedCallback)
    {
        // The stamp starts from this seed squared, 45777 * 45777 = 2095533729. It then folds in
        // the UTF-8 bytes of cut count, corrected name, time, pack id, serial and UID, in that
        // order, via CRC.GetCRCL. Changing the order or the text form of any field changes the
        // stamp.
        mSeed = 45777;
        
        string aFinCut = String.Empty + aPackCompletedData.mFingerCut;
        // Commas and hashes in the name are replaced before it enters both the stamp and the URL,
        // so both see the same text.
        string aPlayerName = GetCorrectedString(aPackCompletedData.mPlayerName);
        string aTime = String.Empty + aPackCompletedData.mTime;
        string aPackId = aPackCompletedData.mPackId;
        // The serial is part of the stamp even when it is 0, although challenge_id is added to the
        // URL only for a nonzero serial.
        string aDCId = String.Empty + aPackCompletedData.mSerial;
        string aUid = aPackCompletedData.mUID;

        mSeed *= mSeed;

        var aUTF8 = Encoding.UTF8;
        var bytes = aUTF8.GetBytes(aFinCut);
        mSeed = CRC.GetCRCL(mSeed, bytes, 0, bytes.Length);
        
        bytes = aUTF8.GetBytes(aPlayerName);
        mSeed = CRC.GetCRCL(mSeed, bytes, 0, bytes.Length);
        
        bytes = aUTF8.GetBytes(aTime);
        mSeed = CRC.GetCRCL(mSeed, bytes, 0, bytes.Length);
        
        bytes = aUTF8.GetBytes(aPackId);
        mSeed = CRC.GetCRCL(mSeed, bytes, 0, bytes.Length);
        
        bytes = aUTF8.GetBytes(aDCId);
        mSeed = CRC.GetCRCL(mSeed, bytes, 0, bytes.Length);
        
        bytes = aUTF8.GetBytes(aUid);
        mSeed = CRC.GetCRCL(mSeed, bytes, 0, bytes.Length);


        string aURL = mURL + "?type=playerLog&uID=" + aUid;
        aURL += "&complete_time="+ aTime;
        aURL += "&cuts="+ aFinCut;
        aURL += "&pack="+ aPackId;
        // The name is escaped only in the URL; the stamp was computed over the unescaped text.
        aURL += "&name="+ WWW.EscapeURL(aPlayerName);
        aURL += "&lang="+ WWW.EscapeURL(GetCorrectedString(aPackCompletedData.mLanguage));
        aURL += "&device="+ WWW.EscapeURL(GetCorrectedString(aPackCompletedData.mDeviceModel));
        aURL += "&allcuts="+ aPackCompletedData.mAllFingerCut;
        aURL += "&skin="+ aPackCompletedData.mSkin;
        if (aPackCompletedData.mSerial != 0)
        {
            aURL += "&challenge_id=" + aDCId;
        }
        // The stamp goes last, as the decimal form of the final mSeed.
        aURL += "&stamp=" + mSeed;

        Debug.Log("SendDoPackCompleted:\n" + aURL);

        WWW call = new WWW(aURL);
        yield return call;

        if (call.isDone)
        {
            if (call.error == null && call.text != null && call.text != string.Empty)
            {
                Debug.Log("DoPackCompleted>>>" + call.text);
                // Only a body of exactly OK counts as accepted. Any other body is treated as a
                // failure and queued for resend.
                if (call.text == "OK")
                {
                    if (aSendPackCompletedCallback != null)
                        aSendPackCompletedCallback(true);
                }
                else
                {
                    if (aSendPackCompletedCallback != null)
                        aSendPackCompletedCallback(false);
                    SaveNotSentScore(aURL);
                }
            }
            else
            {
                Debug.LogError("SendPackCompleted Error!: " + call.error+
                                           "      Content: " + call.text);
                if (aSendPackCompletedCallback != null)
                    aSendPackCompletedCallback(false);
                SaveNotSentScore(aURL);
            }
        }
        else
        {
            Debug.LogError("SendPackCompleted Error!: " + "Not Done");
            if (aSendPackCompletedCallback != null)
                aSendPackCompletedCallback(false);
            SaveNotSentScore(aURL);
        }
    }

    /// <summary>
    /// Stores the URL in a ring of five PlayerPrefs slots. The counter starts at -1, so the first
    /// failure goes to slot 0, the fifth to slot 4, and the sixth overwrites slot 0.
    /// </summary>
    private void SaveNotSentScore(string url)
    {
        int aLast = PlayerPrefs.GetInt("LastNotSentHighScorePos", -1) + 1;
        PlayerPrefs.SetInt("LastNotSentHighScorePos", aLast);
        PlayerPrefs.SetString("NotSentHighScore" + aLast % 5, url);
    }

    public delegate void SendURLCompletedCallback(bool aOk);
    
    /// <summary>
    /// Sends an already-built URL, such as a stored pack report, unchanged; Start uses it for
    /// resends.
    /// </summary>
    public void SendUrl(string url, SendURLCompletedCallback aSendURLCompletedCallback)
    {
        StartCoroutine(DoUrl(url, aSendURLCompletedCallback));
    }

    private IEnumerator DoUrl(string url, SendURLCompletedCallback aSendURLCompletedCallback)
    {
        Debug.Log("SendDoURLCompleted:\n" + url);
        WWW call = new WWW(url);
        yield return call;

        if (call.isDone)
        {
            if (call.error == null && call.text != null && call.text != string.Empty)
            {
                Debug.Log("DoURLCompleted>>>" + call.text);
                // Unlike DoPackCompleted, a failure here is not stored again.
                if (call.text == "OK")
                {
                    if (aSendURLCompletedCallback != null)
                        aSendURLCompletedCallback(true);
                }
                else
                {
                    if (aSendURLCompletedCallback != null)
                        aSendURLCompletedCallback(false);
                }
            }
            else
            {
                Debug.LogError("SendURLCompleted Error!: " + call.error +
                               "      Content: " + call.text);
                if (aSendURLCompletedCallback != null)
                    aSendURLCompletedCallback(false);
            }
        }
        else
        {
            Debug.LogError("SendURLCompleted Error!: " + "Not Done");
            if (aSendURLCompletedCallback != null)
                aSendURLCompletedCallback(false);
        }
    }    
    
    public delegate void GetLeaderBoardCallback(bool aOk, int timePeriod, LeaderboardInfo aLeaderboardInfo);
    
    public void GetLeaderBoard(string aPackId, int aInterval, GetLeaderBoardCallback aGetLeaderBoardCallback)
    {
        StartCoroutine(DoGetLeaderBoard(aPackId, aInterval, aGetLeaderBoardCallback));
    }

    /// <summary>
    /// Requests the top entries, the neighbouring entries and the player's percent for a pack and
    /// interval.
    /// </summary>
    private IEnumerator DoGetLeaderBoard(string aPackId, int aInterval, GetLeaderBoardCallback aGetLeaderBoardCallback)
    {
        string aURL = mURL + "?type=topTen";
        aURL += "&uID=" + PackCompletedData.GetUID();
        aURL += "&pack=" + aPackId;
        // For ordinary packs, aInterval 0 maps to "week" and 2 to "year". For "DC" the offset is
        // 0, so 0 maps to "day" and the challenge id loaded by GetDailyChallenge is sent. Valid
        // aInterval is 0 to 2, or 0 to 3 for DC.
        int aInterval2ArrayOffset = 1;
        if (aPackId == "DC")
        {
            aURL += "&challenge_id=" + mDailyChellenegeId;
            aInterval2ArrayOffset = 0;
        }
        aURL += "&interval=" + mIntervals[aInterval + aInterval2ArrayOffset];

        Debug.Log("GetLeaderBoard:\n" + aURL);

        WWW call = new WWW(aURL);
        yield return call;

        // The callback receives the same aInterval it was asked with. When the request is not
        // done, no callback is raised.
        if (call.isDone)
        {
            if (call.error == null && call.text != null && call.text != string.Empty)
            {
                ProcessLeaderBoard(call.text, aInterval, aGetLeaderBoardCallback);
            }
            else
            {
                Debug.LogError("DoGetLeaderBoard Error!: " + call.error +
                               "      Content: " + call.text);
                if (aGetLeaderBoardCallback != null)
                    aGetLeaderBoardCallback(false, aInterval, null);
            }
        }
    }

    /// <summary>
    /// Expects three sections separated by '#': top entries, neighbour entries and the player's
    /// percent. Any other section count still reports success, with empty lists and an empty
    /// percent.
    /// </summary>
    private void ProcessLeaderBoard(string aResponse, int aInterval, GetLeaderBoardCallback aGetLeaderBoardCallback)
    {
        try
        {
            LeaderboardInfo aLeaderboardInfo = new LeaderboardInfo();
            aLeaderboardInfo.mTop = new List<LeaderboardTop>();
            aLeaderboardInfo.mNeighbours = new List<LeaderboardTop>();
            aLeaderboardInfo.mMyPercent = String.Empty;

            Debug.Log("LB:\n" + aResponse);
            string[] aStrings = aResponse.Split("#"[0]);
            if (aStrings.Length == 3)
            {
                // A section of 8 characters or fewer is treated as empty. Each entry has four
                // comma-separated fields: name, UID, time and place. For "A,u1,95,1,B,u2,99,2" two
                // entries are made; fields left over beyond a multiple of four are ignored.
                if (aStrings[0].Length > 8)
                {
                    string[] aStrings2 = aStrings[0].Split(","[0]);
                    int items = aStrings2.Length / 4;
                    int offset = 0;
                    for (int i = 0; i < items; i++)
                    {
                        LeaderboardTop aLeaderboardTop = new LeaderboardTop
                        {
                            mUID = aStrings2[offset + 1],
                            mName = aStrings2[offset],
                            mTime = Int32.Parse(aStrings2[offset + 2]),
                            mPlace = Int32.Parse(aStrings2[offset + 3])
                        };


                        aLeaderboardInfo.mTop.Add(aLeaderboardTop);

                        offset += 4;
                    }
                }

                // Same layout as the top section, filling mNeighbours.
                if (aStrings[1].Length > 8)
                {
                    string[] aStrings2 = aStrings[1].Split(","[0]);
                    int items = aStrings2.Length / 4;
                    int offset = 0;
                    for (int i = 0; i < items; i++)
                    {
                        LeaderboardTop aLeaderboardTop = new LeaderboardTop
                        {
                            mUID = aStrings2[offset + 1],
                            mName = aStrings2[offset],
                            mTime = Int32.Parse(aStrings2[offset + 2]),
                            mPlace = Int32.Parse(aStrings2[offset + 3])
                        };

                        aLeaderboardInfo.mNeighbours.Add(aLeaderboardTop);

                        offset += 4;
                    }
                }

                // A percent of a single character is ignored, leaving mMyPercent empty.
                if (aStrings[2].Length > 1)
                {
                    aLeaderboardInfo.mMyPercent = aStrings[2];
                }
            }

            if (aGetLeaderBoardCallback != null)
                aGetLeaderBoardCallback(true, aInterval, aLeaderboardInfo);
        }
        catch (Exception e)
        {
            // A non-numeric time or place fails the whole result, discarding entries already
            // parsed.
            Debug.Log("Catch:" + e);
            if (aGetLeaderBoardCallback != null)
                aGetLeaderBoardCallback(false, aInterval, null);
        }
    }

    public delegate void SendRepalyCompletedCallback(bool aOk);

    public void SendReplay(byte[] aReplay, string aLevelName, string aTime, SendRepalyCompletedCallback aSendRepalyCompletedCallback)
    {
        StartCoroutine(DoSendReplay(aReplay, aLevelName, aTime, aSendRepalyCompletedCallback));
    }

    /// <summary>
    /// Posts the replay as a form to mURL with the binary replay base64-encoded. The player name
    /// falls back to PLR when the nameOption preference is unset.
    /// </summary>
    private IEnumerator DoSendReplay(byte[] aReplay, string aLevelName, string aTime, SendRepalyCompletedCallback aSendRepalyCompletedCallback)
    {
        var uID = PackCompletedData.GetUID();
        var playerName = PlayerPrefs.GetString("nameOption", "PLR");

        WWWForm form = new WWWForm();
        form.AddField("type", "replay");
        form.AddField("uid", uID);
        form.AddField("player", playerName);
        form.AddField("level", aLevelName);
        form.AddField("time", aTime);
        string encodedReplay = Convert.ToBase64String(aReplay);
        form.AddField("replay", encodedReplay);

        WWW w = new WWW(mURL, form);
        yield return w;
        // Success depends only on the absence of a transport error; the response body is not read.
        if (!string.IsNullOrEmpty(w.error))
        {
            Debug.LogError("DoSendReplay Error:" + w.error);
            if (aSendRepalyCompletedCallback != null)
                aSendRepalyCompletedCallback(false);
        }
        else
        {
            if (aSendRepalyCompletedCallback != null)
                aSendRepalyCompletedCallback(true);
        }
    }

    public delegate void GetReplayTopTenCallback(bool aOk, List<ReplayInfo> aReplayInfo);

    public void GetReplayTopTen(string aLevelName, bool aLatestTen, GetReplayTopTenCallback aGetReplayTopTenCallback)
    {
        StartCoroutine(DoGetReplayTopTen(aLevelName, aLatestTen, aGetReplayTopTenCallback));
    }

    private IEnumerator DoGetReplayTopTen(string aLevelName, bool aLatestTen, GetReplayTopTenCallback aGetReplayTopTenCallback)
    {
        string aURL = mURL + "?type=replayTopTen";

        aURL += "&level=" + WWW.EscapeURL(aLevelName);

        if (aLatestTen)
        {
            aURL += "&latestTen=1";
        }
        else
        {
            aURL += "&latestTen=0";
        }

        WWW call = new WWW(aURL);
        yield return call;

        if (call.isDone)
        {
            if (call.error == null && call.text != null && call.text != string.Empty)
            {
                ProcessReplayTopTen(call.text, aGetReplayTopTenCallback);
            }
            else
            {
                // An error or an empty body is reported as success with an empty list, so callers
                // see no replays rather than a failure.
                if (aGetReplayTopTenCallback != null)
                    aGetReplayTopTenCallback(true, new List<ReplayInfo>());
            }
        }
    }

    /// <summary>
    /// Each replay is five comma-separated fields: id, time, player UID, player name and level
    /// name. The field count must be a multiple of five, so "7,31.2,u1,P1,L1" yields one
    /// ReplayInfo, while six fields fail with a null list.
    /// </summary>
    private void ProcessReplayTopTen(string aResponse, GetReplayTopTenCallback aGetReplayTopTenCallback)
    {
        try
        {
            string[] aStrings = aResponse.Split(","[0]);
            if ((aStrings.Length % 5) == 0)
            {
                List<ReplayInfo> aReplayInfo = new List<ReplayInfo>();

                for (int aI = 0; (aI + 4) < aStrings.Length; aI += 5)
                {
                    ReplayInfo aReplay = new ReplayInfo();
                    aReplay.mReplayID = aStrings[aI];
                    aReplay.mTime = aStrings[aI + 1];
                    aReplay.mPlayerUID = aStrings[aI + 2];
                    aReplay.mPlayerName = aStrings[aI + 3];
                    aReplay.mLevelName = aStrings[aI + 4];

                    aReplayInfo.Add(aReplay);
                }

                if (aGetReplayTopTenCallback != null)
                    aGetReplayTopTenCallback(true, aReplayInfo);
            }
            else
            {
                Debug.LogError("ProcessReplayTopTen  %5 Error! : " + aResponse);
                if (aGetReplayTopTenCallback != null)
                    aGetReplayTopTenCallback(false, null);
            }
        }
        catch (Exception e)
        {
            Debug.Log("Catch:" + e);

            if (aGetReplayTopTenCallback != null)
                aGetReplayTopTenCallback(false, null);
        }
    }

    public delegate void GetReplayCallback(bool aOk, byte[] aReplay);

    public void GetReplay(string aID, GetReplayCallback aGetReplayCallback)
    {
        StartCoroutine(DoGetReplay(aID, aGetReplayCallback));
    }

    /// <summary>
    /// The body is the replay as base64 text. A decoding failure is reported as false with a null
    /// array, and a request that is not done raises no callback.
    /// </summary>
    private IEnumerator DoGetReplay(string aID, GetReplayCallback aGetReplayCallback)
    {
        string aURL = mURL + "?type=getReplay";
        aURL += "&id=" + aID;

        WWW call = new WWW(aURL);
        yield return call;

        if (call.isDone)
        {
            if (call.error == null && call.text != null && call.text != string.Empty)
            {
                try
                {
                    byte[] replay = Convert.FromBase64String(call.text);
                    if (aGetReplayCallback != null)
                        aGetReplayCallback(true, replay);
                }
                catch (Exception e)
                {
                    Debug.LogError("Catch" + e);
                    if (aGetReplayCallback != null)
                        aGetReplayCallback(false, null);
                }

            }
            else
            {
                Debug.LogError("DoGetReplay Error!: " + call.error + "      Content: " + call.text);
                if (aGetReplayCallback != null)
                    aGetReplayCallback(false, null);
            }
        }
    }
}
