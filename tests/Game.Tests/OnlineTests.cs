/*
 * Tests of the online features against the local game server mServer. Stopping the server stands
 * for a lost connection: the daily challenge pack, leaderboard uploads and their retry at the next
 * start, and replays uploaded and played back from the server.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : SceneTest
{
    /// <summary>
    /// Plays pack 2's one-stage challenge to its end: a vertical drag, then a touch on the button.
    /// </summary>
    static readonly string[] mPlayP2Challenge = { "click Play", "wait 0.2", "click Pack2", "wait 0.2", "click NewGame", "wait 0.2", "touch 1 540 500", "move 1 540 900", "lift 1", "touch 2 540 500", "lift 2", "wait 0.1" };

    [Fact]
    public void TheDailyChallengeBecomesThePackDCUntilAMinuteOnTheMainMenu()
    {
        // The server is down only while the request is made, so it fails and the info window
        // reports no connection. The server is back up for the retry.
        mServer.Stop();
        Run("click Play", "wait 0.2", "click DailyChallenge", "wait 0.2");
        mServer.Start();
        Assert.Equal("No Internet Connection!", Text("InfoDescription"));
        Run("click InfoOk", "click DailyChallenge", "wait 0.3");
        Assert.Equal("DC", Game.mActualPackId);
        string[] lStages = Game.mGame.mPackMan.GetStages("DC");
        // The daily challenge arrives with three stages. The third level's name ends with a size
        // tag.
        Assert.Equal(3, lStages.Length);
        Assert.EndsWith("</size>", Text("LevelName", 3));
        // Ends the challenge directly: the challenge flag is on, the game canvas is shown, and no
        // stage is left, which starts the upload.
        Game.SetPlayingChallenge(true);
        MainUI.SP.canvasGame.SetActive(true);
        Game.mGame.NoMoreStage();
        Run("wait 0.1");
        Assert.Equal("Score Uploaded\nTo Leaderboard", Text("LeaderboardText"));
        Run("click LeaderboardButton", "wait 0.1");
        // The pack DC shows a day column, and it holds the uploaded name.
        Assert.Contains(PlayerPrefs.GetString("nameOption"), Text("Day"));
        // A minute on the main menu drops the DC pack and its stages.
        Run("key Escape", "wait 61", "click Play", "wait 0.2", "key Escape", "wait 0.2");
        Assert.Empty(Game.mGame.mPackMan.GetStages("DC"));
    }

    [Fact]
    public void ACompletedPackIsUploadedAndShownOnTheLeaderboard()
    {
        Run(mPlayP2Challenge);
        Assert.Equal("Score Uploaded\nTo Leaderboard", Text("LeaderboardText"));
        Run("click LeaderboardButton", "wait 0.1");
        // LeaderboardScreen leaves the day column empty for any pack but DC.
        Assert.Equal("", Text("Day"));
        // The part after "..." lists the neighbours' rows, which include the player's own. The
        // year column ends with the player's percent.
        Assert.Contains(". " + PlayerPrefs.GetString("nameOption") + " ", Text("Week").Split("...")[1]);
        Assert.EndsWith("%", Text("Year"));
    }

    [Fact]
    public void AFailedUploadIsSentAgainAtTheNextStart()
    {
        mServer.Stop();
        Run(mPlayP2Challenge);
        Assert.Equal("Uploading Failed!\nNo Internet Connection!", Text("LeaderboardText"));
        // The failed upload is kept in preferences under NotSentHighScore0 as its request text.
        // After a restart with the server up, the key is gone.
        Assert.Contains("type=playerLog", PlayerPrefs.GetString("NotSentHighScore0"));
        mServer.Start();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run("wait 0.2");
        Assert.False(PlayerPrefs.HasKey("NotSentHighScore0"));
        Run("click Play", "wait 0.2", "click Pack2", "wait 0.2");
        // The callback checks that interval 0 of P2's board holds this player's UID. The wait lets
        // the answer arrive and the callback run.
        Game.mGame.mWWWConnection.GetLeaderBoard("P2", 0, (aOk, aInterval, aInfo) => Assert.Contains(aInfo.mTop, t => t.mUID == PackCompletedData.GetUID()));
        Run("wait 0.1");
    }

    [Fact]
    public void ANewBestRunIsSentAndOthersReplaysCanBePlayed()
    {
        Run("click Play", "wait 0.2", "click Pack1", "wait 0.2", "click LevelButton 1", "wait 0.2");
        Run("touch 1 540 500", "move 1 900 500", "lift 1", "touch 2 540 500", "lift 2", "click MainMenuButton", "wait 0.5");
        // After the run is solved, the replay manager lists between one and ten best replays, and
        // the newest replay carries this player's name.
        Run("click ManageReplays 1", "wait 0.1");
        ReplayManager lManager = Object.FindObjectsOfType<ReplayManager>().Single();
        Assert.InRange(lManager.topTenList.childCount, 1, 10);
        Assert.Contains(PlayerPrefs.GetString("nameOption"), lManager.lastTenList.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        // Clicking a listed replay loads it and plays it back to game over.
        Run("click ReplayRow(Clone) 1", "wait 0.2");
        Assert.NotNull(Game.mGame.mGameRecorder.replayOrigine);
        Assert.True(Game.mGame.mGameRecorder.IsPlayBack());
        Run("wait 1.5");
        Assert.True(BladeGame.mBladeGame.mGameOver);
        Assert.Equal("RETRY", Text("RestartText"));
    }
}
