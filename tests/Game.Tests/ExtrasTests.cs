/*
 * Scene tests for the game's extras: the credits, the FPS counter, the idle screen, the hidden buy
 * button, the layout helpers and the saved skin. Most of them drive the scene with Run's scripted
 * clicks, keys, touches and waits, then look objects up by name and check their state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests : SceneTest
{
    [Fact]
    public void TheCreditsScrollAndLeaveByButtonOrEscape()
    {
        Run("click CreditsButton", "wait 1.5");
        // After 1.5 s the credits hang under MainMenu, and their content has already moved left,
        // so the scroll has started.
        Assert.Equal(Find("MainMenu").transform, Credits.loadedCredits.transform.parent);
        Assert.True(Credits.loadedCredits.GetComponent<CreditsTextDisplay>().content.anchoredPosition.x < 0);
        // 22 s after the click the credits' animator has had its Exit trigger. One second later
        // the credits object must be gone.
        Run("wait 20.5");
        Assert.Equal("Exit", Credits.loadedCredits.GetComponent<Animator>().mLastTrigger);
        Run("wait 1");
        Assert.True(Credits.loadedCredits == null);
        // Three quick clicks and 1.1 s must end with no credits loaded. So must a click followed
        // by Escape.
        Run("click CreditsButton", "click CreditsButton", "click CreditsButton", "wait 1.1");
        Assert.True(Credits.loadedCredits == null);
        Run("click CreditsButton", "key Escape", "wait 0.1");
        Assert.True(Credits.loadedCredits == null);
    }

    [Fact]
    public void TheFPSCounterShowsInADevelopmentBuildOnly()
    {
        Assert.Null(Find("FPSCounter"));
        // Cleared before the reload so that the rebuilt scene creates the counter. It is set back
        // before the assertion, so the text checked is the one built while the flag was false.
        MainUI.mIsReleaseVersion = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run("wait 0.1");
        MainUI.mLastStageName = "P1_2";
        Run("wait 1.5");
        MainUI.mIsReleaseVersion = true;
        // P1_2 is the level whose info title is "One, Two". The counter text is therefore the
        // stage id, that name in braces, the frame rate and a version.
        Assert.Equal("P1_2{One, Two} 60 FPS V 1.047", Text("FPSCounter"));
        // Hide(true, 0) hides at once. Hide(false, 1) shows the counter again only after its
        // second: it is still hidden at 0.5 s and shown at 1.1 s.
        FPSCounter.Hide(true, 0);
        Assert.False(Find("FPSCounter").GetComponent<Text>().enabled);
        FPSCounter.Hide(false, 1);
        Run("wait 0.5");
        Assert.False(Find("FPSCounter").GetComponent<Text>().enabled);
        Run("wait 0.6");
        Assert.True(Find("FPSCounter").GetComponent<Text>().enabled);
    }

    [Fact]
    public void TwoIdleMinutesShowTheIdleScreenUntilAClickOrPause()
    {
        // The touch after 100 s restarts the idle count, so 100 s later the game is still up. 21 s
        // more, 121 s after the touch, the idle screen replaces it and the frame rate drops to 15.
        Run("wait 100", "touch 1 10 10", "lift 1", "wait 100");
        Assert.NotNull(Find("Game"));
        Run("wait 21");
        Assert.Null(Find("Game"));
        Assert.Equal(15, Application.targetFrameRate);
        Run("click IdleScreenButton", "wait 0.1");
        Assert.NotNull(Find("MainMenu"));
        // Another 121 s brings the idle screen back, and a resume leaves it in place. A pause
        // brings the main menu back.
        Run("wait 121", "resume", "wait 0.1");
        Assert.Null(Find("Game"));
        Run("pause", "wait 0.1");
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void ButtonPressesAreTouchesAndTheIdleScreenComesFromTheLevelList()
    {
        // The presses are 60 and 30 s apart, so each of them keeps the idle screen away although
        // the run passes two minutes. 121 s on the level list then brings the idle screen.
        Run("wait 60", "click Play", "wait 30", "click Pack1", "wait 30", "click LevelButton 1", "wait 30");
        Assert.NotNull(Find("GameCanvas"));
        Run("key Escape", "click MainMenuButton", "wait 121");
        Assert.Null(Find("Game"));
        Assert.DoesNotContain("Exception", mErrors.ToString());
    }

    [Fact]
    public void TheBuyButtonIsHiddenAndOpensTheMarket()
    {
        // No object of that name is found, yet the component still exists and can be called.
        Assert.Null(Find("BuyFullVersion"));
        Object.FindObjectsOfType<BuyFullVersion>()[0].OpenLink();
        Assert.Equal("market://details?id=com.example.slicegame", Application.mLastURL);
    }

    [Fact]
    public void LayoutHelpersSetTheirSizesAndTurnTheLayoutOff()
    {
        // A layout helper has raised the drag threshold from the default 10 to 144.
        Assert.Equal(144, Object.FindObjectsOfType<UnityEngine.EventSystems.EventSystem>()[0].pixelDragThreshold);
        Run("click Play", "wait 0.2", "click Pack1", "wait 0.2");
        RectTransform lLevels = Find("Levels").GetComponent<RectTransform>();
        // With the pack's levels shown, the helpers have set the list's top offset and height and
        // switched its layout group and size fitter off. Escape turns both on again.
        Assert.Equal(new Vector2(0, 750), lLevels.offsetMax);
        Assert.Equal(1400, lLevels.sizeDelta.y);
        Assert.False(lLevels.GetComponent<LayoutGroup>().enabled || lLevels.GetComponent<ContentSizeFitter>().enabled);
        Run("key Escape", "wait 0.1");
        Assert.True(lLevels.GetComponent<LayoutGroup>().enabled && lLevels.GetComponent<ContentSizeFitter>().enabled);
    }

    [Fact]
    public void TheBlueSkinFollowsWhatWasSaved()
    {
        // The first press marks the syringe red. With Skin0 saved as 1 and the scene reloaded, the
        // blue variants are expected instead.
        Run("click ShopSyringe");
        Assert.Equal(Color.red, Find("ShopSyringe").GetComponent<Image>().color);
        PlayerPrefs.SetInt("Skin0", 1);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Run("wait 0.1", "click ShopSyringe", "click Play", "wait 0.2", "click Pack1", "wait 0.2", "click LevelButton 1", "wait 0.2");
        // Solving the first level records a replay, which the replay button then plays with the
        // blue replay animation.
        Run("touch 1 540 500", "move 1 900 500", "lift 1", "touch 2 540 500", "lift 2", "click MainMenuButton", "wait 0.5", "click ReplayButton", "wait 0.2");
        Assert.Equal("ReplayUIblue", Find("ReplayUI(Clone)").GetComponent<Animation>().mLastPlayed);
        Run("key Escape", "click MainMenuButton", "wait 0.5", "key Escape", "key Escape", "wait 0.2");
        Assert.Equal("QuitBlue", Find("Quit").GetComponent<Image>().sprite.name);
        Assert.Equal(Color.blue, Find("ShopSyringe").GetComponent<Image>().color);
    }
}
