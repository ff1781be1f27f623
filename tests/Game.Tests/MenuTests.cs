/*
 * Scene tests for the menus: the pack select, the level list and its rows, the restart canvas
 * after a level, info dialogs, resuming a challenge, the order in which Escape closes things, and
 * the first-start intro. Each test scripts input through Run, then checks objects found by name,
 * saved preferences and the playing audio sources.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    /// <summary>
    /// Gives the last audio source whose clip has that name, or null when no source plays such a
    /// clip.
    /// </summary>
    static AudioSource Music(string aClip)
    {
        return Object.FindObjectsOfType<AudioSource>().LastOrDefault(s => s.clip != null && s.clip.name == aClip);
    }

    [Fact]
    public void PlayLeadsThroughThePackSelectToThePacksLevels()
    {
        Assert.True(Music("MusicMain").isPlaying);
        Run("click Play", "wait 0.2");
        Assert.True(Find("PackSelect").activeInHierarchy);
        Run("click Pack2", "wait 0.2");
        Assert.Null(Find("MainMenu"));
        Assert.Equal("P2", Game.mActualPackId);
        // Pack 2 holds one level, so exactly one row, "The Saw", is built.
        Assert.Equal(new[] { "The Saw" }, Object.FindObjectsOfType<LevelButton>().Select(b => b.nameText.text));
    }

    [Fact]
    public void TheLevelListShowsEachLevelsState()
    {
        // A best time of 65.5 s and an empty replay file are saved for P1_1 before the list is
        // built. The row should show 1:05 with .50 in a smaller size, and an active replay button.
        PlayerPrefs.SetFloat("RTimeP1_1", 65.5f);
        Directory.CreateDirectory(Path.GetDirectoryName(GameRecorder.GetReplayPath("P1_1")));
        File.WriteAllBytes(GameRecorder.GetReplayPath("P1_1"), new byte[0]);
        Run("click Play", "wait 0.2", "click Pack1", "wait 0.2");
        LevelButton[] lRows = Object.FindObjectsOfType<LevelButton>();
        Assert.Equal("1:05<size=44>.50</size>", lRows[0].bestTime.text);
        Assert.True(lRows[0].replayButton.interactable);
        Assert.Equal("Replay", lRows[0].replay.sprite.name);
        Assert.Equal("Medium", lRows[1].difficulty.sprite.name);
        // P1_2 has no saved time and no replay file, so its row reads "Not Completed" and its
        // replay button is off.
        Assert.Equal("Not Completed", lRows[1].bestTime.text);
        Assert.False(lRows[1].replayButton.interactable);
        // Opening the second level's description fills the info window and starts that level's
        // spoken hint next to the menu music.
        Run("click Description 2");
        Assert.Equal("One, Two", Text("InfoTitle"));
        Assert.Equal("Both knives to their ends, and the button wakes up.", Text("InfoDescription"));
        // Console output is captured around "show" so the regex can read the printed sound list.
        // The output is restored before the assertion.
        System.IO.StringWriter lShown = new System.IO.StringWriter();
        System.IO.TextWriter lOut = System.Console.Out;
        System.Console.SetOut(lShown);
        Run("show");
        System.Console.SetOut(lOut);
        Assert.Matches(@"\nSound <MusicMain [0-9.]+> <HintP1_2 1>\n", lShown.ToString());
        Run("click InfoOk");
        // Closing the info window stops the hint.
        Assert.Null(Music("HintP1_2"));
        Run("key Escape", "wait 0.2");
        // Leaving the list destroys every row.
        Assert.True(lRows.All(r => r == null));
        Run("click Pack4", "wait 0.2");
        // The first level of pack 4 shows no description button.
        Assert.False(Object.FindObjectsOfType<LevelButton>()[0].description.gameObject.activeSelf);
    }

    [Fact]
    public void ALevelEndsOnTheRestartCanvasWhoseButtonsGoOn()
    {
        Run("wait 1", "click Play", "wait 0.2", "click Pack1", "wait 0.2", "click LevelButton 1", "wait 1");
        // The level's name is followed by its pack's name in a smaller size, and the music is
        // turned down while the level plays.
        Assert.Equal("First Cut\n<size=46>O Negative</size>", Text("LevelNameText"));
        Assert.Equal("GoOut", Find("LevelNameFlashIn").GetComponent<Animator>().mLastTrigger);
        Assert.True(Music("MusicMain").volume < 0.5f);
        // Dragging the blade from x 540 to x 900 and then touching 540, 500 solves First Cut. The
        // restart canvas then offers a next button and no fail state.
        Run("touch 1 540 500", "move 1 900 500", "lift 1", "touch 2 540 500", "lift 2");
        Animator lRestart = Find("RestartCanvas").GetComponent<Animator>();
        Assert.Equal("RETRY", Text("RestartText"));
        Assert.True(lRestart.GetBool("NextButton") && !lRestart.GetBool("Fail"));
        Run("click ReplayLast", "wait 0.2");
        Assert.True(Game.mGame.mGameRecorder.IsPlayBack());
        Assert.NotNull(Find("ReplayUI(Clone)"));
        // Next leads to P1_2. Escape there opens the restart canvas in its fail state.
        Run("wait 1", "click Next", "wait 0.2", "key Escape");
        Assert.Equal("P1_2", MainUI.mLastStageName);
        Assert.True(lRestart.GetBool("Fail"));
        Run("click MainMenuButton", "wait 0.5", "click LevelButton 1", "wait 0.2");
        Assert.Equal("P1_1", MainUI.mLastStageName);
        // The replay button of the level list plays the saved run of P1_1 through to game over.
        Run("key Escape", "click MainMenuButton", "wait 0.5", "click ReplayButton", "wait 1.5");
        Assert.True(Game.mGame.mGameRecorder.IsPlayBack() && BladeGame.mBladeGame.mGameOver);
        Assert.Equal("RETRY", Text("RestartText"));
    }

    [Fact]
    public void AnInfoDialogsYesRunsOnlyItsOwnCall()
    {
        // The first dialog is refused. Yes on the second must run only the second call, and then
        // close the window.
        string lCalls = "";
        InfoWindow.SP.InfoWriteOutTitle("First", () => lCalls += "1");
        Run("click InfoNo");
        InfoWindow.SP.InfoWriteOutTitle("Second", () => lCalls += "2");
        Run("click InfoYes");
        Assert.Equal("2", lCalls);
        Assert.False(InfoWindow.SP.infoCanvas.activeSelf);
    }

    [Fact]
    public void AChallengeGoesOnFromWhereItStoppedAndCompletesThePack()
    {
        // During a pack challenge a solved stage offers "NEXT LEVEL" without the Next button.
        Run("click Play", "wait 0.2", "click Pack1", "wait 0.2", "click NewGame", "wait 0.2", "touch 1 540 500", "move 1 900 500", "lift 1", "touch 2 540 500", "lift 2");
        Assert.Equal("NEXT LEVEL", Text("RestartText"));
        Assert.False(Find("RestartCanvas").GetComponent<Animator>().GetBool("NextButton"));
        Assert.Null(Find("Next"));
        // Starting a new challenge while one is pending asks first. No keeps it, and Continue or
        // LastLevel resume at P1_2. Yes restarts at P1_1.
        Run("click MainMenuButton", "wait 0.5", "click NewGame", "wait 0.2");
        Assert.Equal("Start New Challenge", Text("InfoTitle"));
        Run("click InfoNo", "click Continue", "wait 0.2");
        Assert.Equal("P1_2", MainUI.mLastStageName);
        Run("key Escape", "click MainMenuButton", "wait 0.5", "click LastLevel", "wait 0.2");
        Assert.Equal("P1_2", MainUI.mLastStageName);
        Run("key Escape", "click MainMenuButton", "wait 0.5", "click NewGame", "wait 0.2", "click InfoYes", "wait 0.2");
        Assert.Equal("P1_1", MainUI.mLastStageName);
        // Pack 2's challenge has one stage, solved by a vertical drag. Solving it marks P2
        // complete with no restart canvas shown, while P1 stays incomplete.
        Run("key Escape", "click MainMenuButton", "wait 0.5", "key Escape", "wait 0.2", "click Pack2", "wait 0.2", "click NewGame", "wait 0.2");
        Run("touch 1 540 500", "move 1 540 900", "lift 1", "touch 2 540 500");
        Assert.Equal(1, PlayerPrefs.GetInt("PackCompleteP2"));
        Assert.Null(Find("Restart"));
        Assert.Equal(0, PlayerPrefs.GetInt("PackCompleteP1"));
    }

    [Fact]
    public void EscapeClosesWhatIsOnTopFirst()
    {
        // Escape first closes the info window, then the intro animation, then the level list back
        // to the pack select.
        Run("click Play", "wait 0.2", "click Pack1", "wait 0.2", "click Description 1");
        Animatics.StartIntro();
        Run("key Escape");
        Assert.Null(Find("InfoCanvas"));
        Assert.True(Animatics.IsActive());
        Run("key Escape");
        Assert.False(Animatics.IsActive());
        Run("key Escape");
        Assert.True(Find("PackSelect").activeSelf);
        // In a level, Escape opens the restart canvas, and a second Escape returns to the level
        // list.
        Run("click Pack1", "wait 0.2", "click LevelButton 1", "wait 0.2", "key Escape");
        Assert.True(Find("RestartCanvas").activeSelf);
        Run("key Escape", "wait 0.2");
        Assert.True(Find("LevelList").activeInHierarchy);
    }

    [Fact]
    public void TheIntroPlaysOnTheFirstStartOnly()
    {
        // Without the FirstTimePlaying key the reload plays the intro, gives no Paid trigger and
        // creates a player name starting with PLR. The intro is over after 10 s.
        PlayerPrefs.DeleteKey("FirstTimePlaying");
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run("wait 0.1");
        Assert.True(Animatics.IsActive());
        Assert.Null(Find("Canvas").GetComponent<Animator>().mLastTrigger);
        Assert.StartsWith("PLR", PlayerPrefs.GetString("nameOption"));
        Run("wait 10");
        Assert.False(Animatics.IsActive());
        // On the next start the intro is skipped. The saved sfx volume of 0.5 reaches Sfx, while
        // the music keeps volume 1.
        PlayerPrefs.SetFloat("sfxOption", 0.5f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run("wait 1.2");
        Assert.False(Animatics.IsActive());
        Assert.Equal("Paid", Find("Canvas").GetComponent<Animator>().mLastTrigger);
        Assert.Equal("Glass", Find("Sound").GetComponent<AudioSource>().mLastOneShot.name);
        Assert.Equal(0.5f, Sfx.mSfxVolume);
        Assert.Equal(1, Music("MusicMain").volume);
    }
}
