/*
 * Tests of play inside a stage. Each test starts a stage by name, feeds touches, moves, lifts and
 * waits through Run, then reads the stage's objects by id and the StageFinished results. They
 * cover the blade, the button, counters, timers and locked blades, recording and playback,
 * challenges, and the order of packs.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    /// <summary>
    /// Holds each StageFinished value in order: true for a solved stage, false for an unsolved end.
    /// </summary>
    readonly List<bool> mFinished = new List<bool>();

    public PlayTests()
    {
        Game.mGame.StageFinished += mFinished.Add;
    }

    /// <summary>
    /// Gives the text shown by the object with that id in the running stage.
    /// </summary>
    static string Shown(int aId)
    {
        return BladeGame.mBladeGame.GetObject(aId).mGameObject.GetComponent<Text>().text;
    }

    /// <summary>
    /// Solves First Cut: the blade is dragged from x 540 to x 900 in two steps, then a second
    /// finger presses the button at 540, 500 and stays down.
    /// </summary>
    static readonly string[] mSolveFirstCut = { "touch 1 540 500", "move 1 700 500", "move 1 900 500", "lift 1", "touch 2 540 500" };

    [Fact]
    public void StartStageBuildsTheStageAndSendsStageInit()
    {
        // P1_2 starts with an inactive button, a counter at 0, and object 4, a blade, at 880,
        // 1200.
        Game.StartStage("P1_2");
        Assert.Equal("Inactive", Shown(1));
        Assert.Equal("0", Shown(3));
        Assert.IsType<Blade>(BladeGame.mBladeGame.GetObject(4));
        Assert.Equal(new Vector3(880, 1200), BladeGame.mBladeGame.GetObject(4).mGameObject.transform.position);
    }

    [Fact]
    public void DraggingTheBladeAsideLetsTheButtonBePressed()
    {
        Game.StartStage("P1_1");
        // Touching and lifting twice at the blade's place activates the button without finishing
        // the stage.
        Run("touch 1 540 500", "lift 1", "touch 2 540 500", "lift 2");
        Assert.Equal("Active", Shown(1));
        Run(mSolveFirstCut);
        Assert.Equal(new[] { true }, mFinished);
        // The solved stage ends the game, saves a best time above zero and writes the replay file.
        Assert.True(BladeGame.mBladeGame.mGameOver);
        Assert.True(PlayerPrefs.GetFloat("RTimeP1_1") > 0);
        Assert.True(File.Exists(GameRecorder.GetReplayPath("P1_1")));
    }

    [Fact]
    public void ABladeComingBackCutsAHeldFinger()
    {
        Game.StartStage("P1_1");
        // The blade is dragged aside and a second finger is put down at 700, 500. After finger 1
        // is lifted, the blade comes back and cuts finger 2, which ends the stage unsolved.
        Run("touch 1 540 500", "move 1 900 500", "touch 2 700 500", "lift 1", "wait 1.5");
        Assert.Equal(new[] { false }, mFinished);
        Assert.NotNull(BladeGame.mBladeGame.mBloodyFinger);
        // Both cleanup calls take effect by the next frame, and an unsolved stage saves no best
        // time.
        BladeGame.mBladeGame.DestroyBloodParticle();
        BladeGame.mBladeGame.KillBloodyFinger();
        Program.Frame();
        Assert.True(BladeGame.mBladeGame.mBloodParticle == null && BladeGame.mBladeGame.mBloodyFinger == null);
        Assert.Equal(0, PlayerPrefs.GetFloat("RTimeP1_1"));
    }

    [Fact]
    public void EarlyQuitEndsTheStageUnsolvedOnce()
    {
        Game.StartStage("P1_1");
        // However often EarlyQuit is called, and even with a touch after it, the stage reports a
        // single unsolved end.
        BladeGame.mBladeGame.EarlyQuit();
        BladeGame.mBladeGame.EarlyQuit();
        Run("touch 1 540 500");
        Assert.Equal(new[] { false }, mFinished);
    }

    [Fact]
    public void ACounterOfBladeEventsUnlocksTheButton()
    {
        Game.StartStage("P1_2");
        // A downward drag of the blade at 200, 1200 raises the counter to 1, which is not enough.
        // After the second blade, at 880, 1200, is also dragged, the button touch solves the
        // stage.
        Run("touch 1 200 1200", "move 1 200 1600", "lift 1", "touch 3 540 500", "lift 3");
        Assert.Equal("1", Shown(3));
        Assert.Empty(mFinished);
        Run("touch 2 880 1200", "move 2 880 1600", "lift 2", "touch 3 540 500");
        Assert.Equal(new[] { true }, mFinished);
    }

    [Fact]
    public void ATimerStartedAtStageInitUnlocksTheButtonWhenItRunsOut()
    {
        // At 2.5 s the counter already reads 1, but the button stays inactive. It is active by 3.1
        // s.
        Game.StartStage("P1_3");
        Run("wait 2.5");
        Assert.Equal("1", Shown(3));
        Assert.Equal("Inactive", Shown(1));
        Run("wait 0.6");
        Assert.Equal("Active", Shown(1));
    }

    [Fact]
    public void ALockedBladeCoversTheButtonUntilItMayBeMoved()
    {
        Game.StartStage("P3_1");
        // At first the blade can't be dragged and stays on the button at 540, 500. After a second
        // it moves and the stage is solved.
        Run("touch 1 540 500", "move 1 140 500", "lift 1");
        Assert.Equal(new Vector3(540, 500), BladeGame.mBladeGame.GetObject(2).mGameObject.transform.position);
        Run("wait 1", "touch 1 540 500", "move 1 140 500", "lift 1", "touch 2 540 500");
        Assert.Equal(new[] { true }, mFinished);
    }

    [Fact]
    public void RunsArePlayedBackFromTheFileAndFromMemory()
    {
        Game.StartStage("P1_1");
        Run(mSolveFirstCut);
        float lBest = PlayerPrefs.GetFloat("RTimeP1_1");
        Run("wait 1");
        // The run is played back from the saved file (false) and from memory (true). Together with
        // the live run, that makes three solved ends.
        foreach (bool lLast in new[] { false, true })
        {
            Game.mGame.mGameRecorder.SetPlayBack(true, lLast);
            Game.StartStage("P1_1");
            Assert.True(Game.mGame.mGameRecorder.IsPlayBack());
            Run("wait 1");
        }
        Assert.Equal(new[] { true, true, true }, mFinished);
        Game.StartStage("P1_1");
        Assert.False(Game.mGame.mGameRecorder.IsPlayBack());
        // A slower live run, held a second, solves again without lowering the saved best time.
        Run("touch 1 540 500", "move 1 900 500", "wait 1", "lift 1", "touch 2 540 500");
        Assert.Equal(lBest, PlayerPrefs.GetFloat("RTimeP1_1"));

        // A playback stopped right after it starts never finishes, so the count stays at four.
        Game.mGame.mGameRecorder.SetPlayBack(true, false);
        Game.StartStage("P1_1");
        Game.mGame.mGameRecorder.StopReplay();
        Run("wait 1");
        Assert.Equal(4, mFinished.Count);
    }

    [Fact]
    public void ReplayLastAfterAReplayFilePlaysThatReplayAgain()
    {
        // P1_3 is solved, then P1_1. StartGame with "*RecP1_3" plays P1_3's replay file, and
        // ReplayLast then replays P1_3 instead of the last live stage. Two live runs and two
        // replays give four solved ends.
        Game.StartStage("P1_3");
        Run("wait 3.1", "touch 1 540 500", "lift 1");
        Game.StartStage("P1_1");
        Run(mSolveFirstCut);
        MainUI.SP.StartGame("*RecP1_3");
        Run("wait 3.5", "click ReplayLast", "wait 3.5");
        Assert.Equal("P1_3", MainUI.mLastStageName);
        Assert.Equal(new[] { true, true, true, true }, mFinished);
    }

    [Fact]
    public void AChallengeCountsTimeAndFingersUntilItsLastStage()
    {
        Game.mActualPackId = "P2";
        MainUI.SP.StartGame("NEWGAME");
        // In the P2 challenge the second finger at 540, 700 is cut. That counts one lost finger
        // and keeps P2_1 pending and not done, and the failed try adds no played seconds.
        Run("wait 0.2", "touch 1 540 500", "move 1 540 900", "touch 2 540 700", "lift 1", "wait 3");
        Assert.True(Game.IsPlayingChallenge());
        Assert.Equal("P2_1", Game.mGame.GetPendingChallenegeStage("P2"));
        Assert.Equal(1, Game.mGame.mGameSave.GetFingerLost("P2"));
        Assert.False(Game.mGame.mGameSave.IsActStageDone("P2"));
        Assert.Equal(0, Game.mGame.mGameSave.GetPlayedSec("P2"));
        // After a restart, a solve held at least half a second adds over 0.3 s of played time,
        // closes the challenge and starts the score upload.
        Run("click Restart", "wait 0.2", "touch 1 540 500", "move 1 540 900", "lift 1", "wait 0.5", "touch 2 540 500");
        Assert.True(Game.mGame.mGameSave.GetPlayedSec("P2") > 0.3f);
        Assert.False(Game.mGame.IsPendingChallenege("P2"));
        Assert.Equal("Uploading Score...", MainUI.SP.showLeaderboard.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void PacksKeepTheirStagesInOrder()
    {
        PackMan lPackMan = Game.mGame.mPackMan;
        Assert.Equal(new[] { "P1_1", "P1_2", "P1_3" }, lPackMan.GetStages("P1"));
        Assert.Equal("P4_1", lPackMan.GetFirstStage("P4"));
        Assert.Equal("P1_3", lPackMan.GetNextStage("P1", "P1_2"));
        Assert.Null(lPackMan.GetNextStage("P1", "P1_3"));
        // Adding DC with P2_1 leaves P2_1's pack name "A Positive", and a level of P4 reports the
        // in-development pack name.
        lPackMan.AddPack("DC", "Daily", new[] { "P2_1" });
        Assert.Equal("A Positive", lPackMan.GetPackNameForLevel("P2_1"));
        Assert.Equal(MainUI.mInDevPackName, lPackMan.GetPackNameForLevel("P4_1"));
        // Removing P2 drops both its name for its levels and its stage list.
        lPackMan.RemovePack("P2");
        Assert.Null(lPackMan.GetPackNameForLevel("P2_1"));
        Assert.Empty(lPackMan.GetStages("P2"));
    }
}
