/*
 * Sets up the game when it wakes: recorder, connection, pack manager, save data and stage bank,
 * then each pack's stage files are loaded into PackMan as P1, P2 and so on. StartStage begins a
 * stage through a new BladeGame, the recorder and StageBank. StageEnded stores challenge progress
 * and best times and passes the result to StageFinished subscribers. A challenge keeps the pack's
 * pending stage, played seconds and lost fingers in GameSave; StartChallenege resets them, and
 * NoMoreStage clears the pending stage and uploads the result.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class LevelPack
{
    [TextArea(1, 10)]
    public string levels;
}

public class Game : MonoBehaviour
{
    public static Game mGame;
    public static string mActualPackId = "P1";
    static bool mPlayingChallenge;

    public LevelPack[] mLevelPacks;
    public GameRecorder mGameRecorder;
    public WWWConnection mWWWConnection;
    public PackMan mPackMan;
    public GameSave mGameSave;

    /// <summary>
    /// Name of the last stage started, used as the best-time key in StageEnded.
    /// </summary>
    string mStage;

    public delegate void StageFinishedHandler(bool aSolved);
    public event StageFinishedHandler StageFinished;

    void Awake()
    {
        mGame = this;
        mGameRecorder = new GameRecorder();
        mWWWConnection = GetComponent<WWWConnection>();
        mPackMan = new PackMan();
        mGameSave = new GameSave();
        new StageBank();
        string lDir = Path.Combine(Application.streamingAssetsPath, "Levels");
        for (int i = 0; i < mLevelPacks.Length; i++)
        {
            // P1_1, P1_2 and P1_3 on separate lines become three names; blank lines and
            // surrounding spaces are dropped.
            string[] lStages = mLevelPacks[i].levels.Split('\n', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries);
            // Only stages whose file StageBank accepts stay in the pack.
            lStages = System.Array.FindAll(lStages, s => StageBank.AddStageFile(Path.Combine(lDir, s)));
            // Packs beyond the free name list get the in-development name.
            mPackMan.AddPack("P" + (i + 1), i < MainUI.mFreePackNames.Length ? MainUI.mFreePackNames[i] : MainUI.mInDevPackName, lStages);
        }
    }

    void Update()
    {
        if (BladeGame.mBladeGame != null)
        {
            BladeGame.mBladeGame.Update(Time.deltaTime);
        }
    }

    public static void SetPlayingChallenge(bool aChallenge)
    {
        mPlayingChallenge = aChallenge;
    }

    public static bool IsPlayingChallenge()
    {
        return mPlayingChallenge;
    }

    public static void StartStage(string aName)
    {
        mGame.mStage = aName;
        // BladeGame comes first: it replaces any stage still running and creates the RouteManager
        // that STAGEINIT is sent through below.
        new BladeGame();
        mGame.mGameRecorder.StartStage(aName);
        // Challenge progress is saved only from live play, never during playback.
        if (mPlayingChallenge && !mGame.mGameRecorder.IsPlayBack())
        {
            mGame.mGameSave.SetActStage(mActualPackId, aName);
        }
        StageBank.StartStage(aName);
        RouteManager.mRouteManager.SendEvent(0, ControlEvent.STAGEINIT, 0);
    }

    public void StageEnded(bool aSolved, bool aCut)
    {
        float lTime = BladeGame.mBladeGame.mTime;
        bool lLive = !mGameRecorder.IsPlayBack();
        if (mPlayingChallenge && lLive)
        {
            mGameSave.AddPlayedSec(mActualPackId, lTime);
            mGameSave.SetFingerLost(mActualPackId, mGameSave.GetFingerLost(mActualPackId) + (aCut ? 1 : 0));
            if (aSolved)
            {
                mGameSave.SetActStageDone(mActualPackId);
            }
        }
        // GetFloat gives 0 when no time is stored, which counts as no best yet.
        float lBest = PlayerPrefs.GetFloat("RTime" + mStage);
        if (aSolved && lLive && (lBest == 0 || lTime < lBest))
        {
            PlayerPrefs.SetFloat("RTime" + mStage, lTime);
            // The time is sent in whole milliseconds: 12.3456 s becomes 12345.
            mWWWConnection.SendReplay(mGameRecorder.SaveReplay(mStage), mStage, ((int)(lTime * 1000)).ToString(), null);
        }
        if (StageFinished != null)
        {
            StageFinished(aSolved);
        }
    }

    // A new challenge run of the actual pack: time and cut fingers reset, the first stage pending
    public void StartChallenege()
    {
        mGameSave.ResetPlayedSec(mActualPackId);
        mGameSave.SetFingerLost(mActualPackId, 0);
        mGameSave.SetActStage(mActualPackId, mPackMan.GetFirstStage(mActualPackId));
    }

    public bool IsPendingChallenege(string aPackId)
    {
        // An empty stage name means no pending challenge; NoMoreStage writes it.
        return mGameSave.GetActStage(aPackId) != "";
    }

    public string GetPendingChallenegeStage(string aPackId)
    {
        return mGameSave.GetActStage(aPackId);
    }

    public void NoMoreStage()
    {
        mGameSave.SetActStage(mActualPackId, "");
        MainUI.SP.LastStageDone(IsPlayingChallenge());
        if (IsPlayingChallenge() && !mGameRecorder.IsPlayBack())
        {
            PackCompletedData lData = new PackCompletedData();
            lData.mPackId = mActualPackId;
            lData.mTime = (int)(mGameSave.GetPlayedSec(mActualPackId) * 1000);
            lData.mFingerCut = mGameSave.GetFingerLost(mActualPackId);
            // Fingers lost are summed over all five packs, this one included.
            foreach (string lPack in new[] { "P1", "P2", "P3", "P4", "DC" })
            {
                lData.mAllFingerCut += mGameSave.GetFingerLost(lPack);
            }
            // A serial is sent only for the daily challenge pack.
            lData.mSerial = mActualPackId == "DC" ? mWWWConnection.mDailyChellenegeId : 0;
            lData.mPlayerName = PlayerPrefs.GetString("nameOption");
            lData.mUID = PackCompletedData.GetUID();
            lData.mLanguage = Application.systemLanguage.ToString();
            lData.mDeviceModel = SystemInfo.deviceModel;
            lData.mSkin = mGameSave.IsSkinEnabled(0) ? 1 : 0;
            mWWWConnection.SendPackCompleted(lData, MainUI.SP.LastStageDoneUploading);
        }
    }
}
