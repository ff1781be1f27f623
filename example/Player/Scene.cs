// The host's part (Unity's place): the game's two scenes, laid out as the Unity editor held them.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Four packs in order; pack i becomes id P(i+1), and every stage name here feeds both Game's
    /// pack texts and the Hint clip names below, so a stage added here also needs a Hint clip of
    /// its name.
    /// </summary>
    public static readonly string[][] mPacks = { new[] { "P1_1", "P1_2", "P1_3" }, new[] { "P2_1" }, new[] { "P3_1" }, new[] { "P4_1" } };

    // A root is made inactive and woken when the whole scene is wired, as a loaded scene is
    static GameObject Make(string aName, Transform aParent = null, bool aActive = true)
    {
        GameObject lObject = new GameObject(aName);
        // aActive matters only for children: a root is inactive whatever is passed. A child made
        // with false stays hidden after its root wakes, until code activates it.
        lObject.SetActive(aParent != null && aActive);
        lObject.transform.SetParent(aParent);
        return lObject;
    }

    static Text MakeText(string aName, Transform aParent, string aText = "")
    {
        Text lText = Make(aName, aParent).AddComponent<Text>();
        lText.text = aText;
        return lText;
    }

    static Button MakeButton(string aName, Transform aParent, params UnityAction[] aCalls)
    {
        Button lButton = Make(aName, aParent).AddComponent<Button>();
        // Listeners are added in the order given, and onClick calls them in that order; the
        // buttons below that take several calls rely on it.
        aCalls.ToList().ForEach(lButton.onClick.AddListener);
        return lButton;
    }

    static MaskHide MakeMenu(string aName, Transform aParent, int aLayer, MaskHide aPrevious)
    {
        // Only a menu with no previous menu starts visible; here that is MainMenu, while
        // PackSelect, LevelList and Leaderboard start hidden.
        MaskHide lMenu = Make(aName, aParent, aPrevious == null).AddComponent<MaskHide>();
        lMenu.layer = aLayer;
        // previousMenu holds zero or one object, the menu this one is opened from: LevelList
        // points to PackSelect, PackSelect to MainMenu.
        lMenu.previousMenu = aPrevious == null ? new GameObject[0] : new[] { aPrevious.gameObject };
        return lMenu;
    }

    static void Set(object aObject, string aField, object aValue)
    {
        // Writes a non-public instance field by name through reflection; GetField returns null for
        // a name not declared on the runtime type, the SetValue call then throws, and Build stops
        // there.
        aObject.GetType().GetField(aField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aObject, aValue);
    }

    /// <summary>
    /// Each name becomes a new Sprite of that name; Show prints these names in brackets.
    /// </summary>
    static Sprite[] Sprites(params string[] aNames) => aNames.Select(n => new Sprite(n)).ToArray();

    public static void Build(int aScene)
    {
        // Index 1 is the idle screen alone; any other index builds the game scene below.
        if (aScene == 1)
        {
            GameObject lIdle = Make("IdleScreen");
            MakeButton("IdleScreenButton", lIdle.transform, lIdle.AddComponent<IdleScreenManager>().LoadGame);
            // The idle root wakes only after its button is wired to the IdleScreenManager added in
            // the same statement.
            lIdle.SetActive(true);
            return;
        }
        // Prefabs is a root left out of the wake list at the end, so every template parked under
        // it stays inactive.
        Transform lPrefabs = Make("Prefabs").transform;

        GameObject lGameObject = Make("Game");
        Game lGame = lGameObject.AddComponent<Game>();
        lGameObject.AddComponent<WWWConnection>();
        // Each pack's names are joined with newlines, the separator Game.Awake splits on: pack one
        // becomes P1_1, P1_2 and P1_3 on three lines.
        lGame.mLevelPacks = mPacks.Select(p => new LevelPack { levels = string.Join("\n", p) }).ToArray();

        GameObject lSound = Make("Sound");
        lSound.AddComponent<AudioSource>();
        string[] lClips = { "MusicMain", "Music", "Glass", "Cut", "Button", "Blade", "LevelLoad" };
        // The clip list is the seven fixed clips followed by Hint plus each stage name in pack
        // order, HintP1_1 first and HintP4_1 last: 13 clips in all.
        lSound.AddComponent<Sfx>().clips = lClips.Concat(mPacks.SelectMany(p => p).Select(s => "Hint" + s)).Select(n => new AudioClip(n)).ToArray();
        HintSounds lHintSounds = lSound.AddComponent<HintSounds>();

        GameObject lAnimatics = Make("Animatics");
        // Intro is built hidden under Animatics; StartIntro shows it and Cancel hides it.
        lAnimatics.AddComponent<Animatics>().intro = Make("Intro", lAnimatics.transform, false);

        GameObject lCamera = Make("GameCamera");
        Camera lGameCamera = lCamera.AddComponent<Camera>();

        GameObject lCanvas = Make("Canvas");
        Canvas lCanvasComponent = lCanvas.AddComponent<Canvas>();
        RectTransform lCanvasRect = lCanvas.GetComponent<RectTransform>();
        // The canvas is sized to the screen once, here; FitBetweenUI below is given this rect.
        lCanvasRect.sizeDelta = new Vector2(Screen.width, Screen.height);
        lCanvas.AddComponent<AudioSource>();
        lCanvas.AddComponent<Animator>().mEvents.Add(("Paid", 0.5f, "playGlassFsx"));
        lCanvas.AddComponent<IdleScreenTrigger>();
        MainUI lMainUI = lCanvas.AddComponent<MainUI>();
        lMainUI.GameCamera = lGameCamera;
        lMainUI.audioUIsounds = new[] { new AudioClip("UI1"), new AudioClip("UI2"), new AudioClip("UI3") };
        lMainUI.quitSprites = Sprites("QuitRed", "QuitBlue");

        GameObject lEvents = Make("EventSystem");
        EventSystemSettings lEventSettings = lEvents.AddComponent<EventSystemSettings>();
        // EventSystemSettings keeps its event system and canvas in the non-public fields
        // eventSystem and canv, so both are written with Set.
        Set(lEventSettings, "eventSystem", lEvents.AddComponent<EventSystem>());
        Set(lEventSettings, "canv", lCanvasComponent);

        // Menus
        GameObject lAllMenus = Make("AllMenus", lCanvas.transform);
        lMainUI.canvasAllMenus = lAllMenus;
        // Layers 0, 1 and 2 follow the menu depth; Leaderboard gets layer 3 but leads back to
        // MainMenu.
        MaskHide lMainMenu = MakeMenu("MainMenu", lAllMenus.transform, 0, null);
        MaskHide lPackSelect = MakeMenu("PackSelect", lAllMenus.transform, 1, lMainMenu);
        MaskHide lLevelList = MakeMenu("LevelList", lAllMenus.transform, 2, lPackSelect);
        lMainUI.canvasMainMenu = lMainMenu.gameObject;

        MainMenuEnable lMainMenuEnable = lMainMenu.gameObject.AddComponent<MainMenuEnable>();
        lMainMenuEnable.play = MakeButton("Play", lMainMenu.transform);
        // This UIPhysicsButtons on the Play button is the one whose ShowUI the pack buttons call,
        // so it is made before the pack loop.
        UIPhysicsButtons lPhysics = lMainMenuEnable.play.gameObject.AddComponent<UIPhysicsButtons>();
        lMainMenuEnable.packSelect = lPackSelect;
        Button lCreditsButton = MakeButton("CreditsButton", lMainMenu.transform);
        Credits lCredits = lCreditsButton.gameObject.AddComponent<Credits>();
        lCreditsButton.onClick.AddListener(lCredits.CreditsButton);
        BuyFullVersion lBuy = lMainMenu.gameObject.AddComponent<BuyFullVersion>();
        lBuy.buyButton = MakeButton("BuyFullVersion", lMainMenu.transform, lBuy.OpenLink).gameObject;
        Button lQuit = MakeButton("Quit", lMainMenu.transform, Application.Quit);
        lQuit.gameObject.AddComponent<Image>();
        lQuit.gameObject.AddComponent<QuitButtonBlue>().sprites = lMainUI.quitSprites;
        // The lambda reads lGame.mGameSave when clicked, not now: Game's root is still asleep
        // while Build runs.
        Button lShop = MakeButton("ShopSyringe", lMainMenu.transform, () => lMainUI.shopSyringeMerge(lGame.mGameSave.IsSkinEnabled(0)));
        lMainUI.shopSyringe = lShop.gameObject.AddComponent<Image>();

        for (int i = 0; i < mPacks.Length; i++)
        {
            // A fresh lPackId per pass is what the lambdas capture; capturing i instead would give
            // every button the value after the loop, P5.
            string lPackId = "P" + (i + 1);
            // A pack button chooses its pack, then shows LevelList through the Play button's
            // UIPhysicsButtons.
            MakeButton("Pack" + (i + 1), lPackSelect.transform, () => lMainUI.ChoosePack(lPackId), () => lPhysics.ShowUI(lLevelList));
        }

        Button lDaily = MakeButton("DailyChallenge", lPackSelect.transform);
        lDaily.gameObject.AddComponent<UIPhysicsButtons>();
        DailyChallenge lDailyChallenge = lDaily.gameObject.AddComponent<DailyChallenge>();
        lDailyChallenge.levelList = lLevelList;
        lDaily.onClick.AddListener(lDailyChallenge.LoadDailyChallenge);
        MaskHide lLeaderboard = MakeMenu("Leaderboard", lAllMenus.transform, 3, lMainMenu);
        // Four Text children named Day, Week, Month and Year, in that order, become the
        // leaderboard's interval texts.
        lLeaderboard.gameObject.AddComponent<LeaderboardScreen>().intervalTexts = new[] { "Day", "Week", "Month", "Year" }.Select(n => MakeText(n, lLeaderboard.transform)).ToArray();

        LevelListOut lLevelListOut = lLevelList.gameObject.AddComponent<LevelListOut>();
        lLevelListOut.levelScrollRect = lLevelList.gameObject.AddComponent<ScrollRect>();
        lLevelListOut.levelParent = Make("Levels", lLevelList.transform);
        lLevelListOut.levelParent.AddComponent<LayoutGroup>();
        lLevelListOut.levelParent.AddComponent<ContentSizeFitter>();
        lLevelListOut.levelParent.AddComponent<DisableLayoutGroup>();
        lLevelListOut.difficultyImages = Sprites("Easy", "Medium", "Hard");
        lLevelListOut.replayImages = Sprites("NoReplay", "Replay", "ReplayBlue");
        MakeButton("NewGame", lLevelList.transform, () => lMainUI.StartGame("NEWGAME"));
        MakeButton("Continue", lLevelList.transform, () => lMainUI.StartGame("CONTINUE"));
        MakeButton("LastLevel", lLevelList.transform, () => lMainUI.StartGame("LastLevel"));
        FitBetweenUI lFit = lLevelListOut.levelParent.AddComponent<FitBetweenUI>();
        lFit.canvasRect = lCanvasRect;
        // Levels is fitted between TopBar and BottomBar inside the canvas rect with a cap of 1400;
        // TopBar's upper corner sits 200 below an anchor at the top middle, BottomBar's 300 above
        // one at the bottom middle.
        lFit.maxHeight = 1400;
        lFit.top = Make("TopBar", lLevelList.transform).GetComponent<RectTransform>();
        lFit.top.anchorMax = new Vector2(0.5f, 1);
        lFit.top.offsetMax = new Vector2(0, -200);
        lFit.bottom = Make("BottomBar", lLevelList.transform).GetComponent<RectTransform>();
        lFit.bottom.anchorMax = new Vector2(0.5f, 0);
        lFit.bottom.offsetMax = new Vector2(0, 300);

        // The level row
        LevelButton lRow = Make("LevelRow", lPrefabs).AddComponent<LevelButton>();
        // The level row template, whose texts, images and buttons LevelButton holds; it lives
        // under Prefabs, so it stays inactive.
        lRow.nameText = MakeText("LevelName", lRow.transform);
        lRow.description = MakeButton("Description", lRow.transform);
        lRow.difficulty = Make("Difficulty", lRow.transform).AddComponent<Image>();
        lRow.replay = Make("ReplayIcon", lRow.transform).AddComponent<Image>();
        lRow.bestTime = MakeText("BestTime", lRow.transform);
        lRow.replayButton = MakeButton("ReplayButton", lRow.transform);
        lRow.levelButton = MakeButton("LevelButton", lRow.transform);
        lRow.manageReplayButton = MakeButton("ManageReplays", lRow.transform);
        // The replay manager template, also under Prefabs, with its two list parents and a row
        // template that is a button carrying a Text.
        lRow.levelManagerPrefab = Make("ReplayManager", lPrefabs);
        ReplayManager lReplays = lRow.levelManagerPrefab.AddComponent<ReplayManager>();
        lReplays.topTenList = Make("TopTen", lReplays.transform).transform;
        lReplays.lastTenList = Make("LastTen", lReplays.transform).transform;
        lReplays.rowTemplate = MakeButton("ReplayRow", lPrefabs);
        lReplays.rowTemplate.gameObject.AddComponent<Text>();
        MakeButton("CloseReplays", lReplays.transform, lReplays.Close);
        lLevelListOut.levelTemplate = lRow.gameObject;

        // The credits
        GameObject lCreditsPrefab = Make("Credits", lPrefabs);
        Animator lCreditsAnimator = lCreditsPrefab.AddComponent<Animator>();
        // Two events are registered, both with the value 1: one with no name calling StartText,
        // and one named Exit calling DestroyCredits, the CreditsExit method added below.
        lCreditsAnimator.mEvents.Add((null, 1, "StartText"));
        lCreditsAnimator.mEvents.Add(("Exit", 1, "DestroyCredits"));
        CreditsTextDisplay lCreditsText = lCreditsPrefab.AddComponent<CreditsTextDisplay>();
        lCreditsText.content = Make("CreditsContent", lCreditsPrefab.transform).GetComponent<RectTransform>();
        // The content rect is given 1000 by 220 before the credits text is put on it.
        lCreditsText.content.sizeDelta = new Vector2(1000, 220);
        lCreditsText.text = lCreditsText.content.gameObject.AddComponent<Text>();
        lCreditsText.text.text = "Made by the Slice team";
        lCreditsPrefab.AddComponent<CreditsExit>();
        // Credits gets the prefab only once it is fully built.
        lCredits.creditsPrefab = lCreditsPrefab;

        // The game screen and the restart canvas
        lMainUI.canvasGame = Make("GameCanvas", lCanvas.transform, false);
        // These overlays are built hidden under the canvas, so after it wakes they stay hidden
        // until code activates them.
        lMainUI.playbackWaning = Make("PlaybackWarning", lMainUI.canvasGame.transform, false);
        lMainUI.gameBackgroundFake = Make("GameBackgroundFake", lCanvas.transform, false);
        GameObject lFlashIn = Make("LevelNameFlashIn", lCanvas.transform, false);
        lFlashIn.AddComponent<Animator>();
        lMainUI.levelNameFlashIn = MakeText("LevelNameText", Make("LevelNamePanel", lFlashIn.transform).transform);
        GameObject lReplayUI = Make("ReplayUI", lPrefabs);
        lReplayUI.AddComponent<Animation>();
        lReplayUI.AddComponent<ReplayUIBlueText>();
        MakeButton("ExitReplay", lReplayUI.transform, lMainUI.BackToMainMenu);
        lMainUI.replayUI = lReplayUI;

        GameObject lRestart = Make("RestartCanvas", lCanvas.transform, false);
        Animator lRestartAnimator = lRestart.AddComponent<Animator>();
        lMainUI.canvasRestartLevel = lRestart;
        // RestartText is a child of the Restart button, and its Text becomes textRestartLevel;
        // Restart passes an empty string to StartGame.
        lMainUI.textRestartLevel = MakeText("RestartText", MakeButton("Restart", lRestart.transform, () => lMainUI.StartGame("")).transform);
        // The Next button is registered on the restart animator under the bool name NextButton.
        lRestartAnimator.mBoolObjects["NextButton"] = MakeButton("Next", lRestart.transform, () => lMainUI.StartGame("NEXT")).gameObject;
        MakeButton("ReplayLast", lRestart.transform, () => lMainUI.StartGame("*Playback"));
        // Two listeners in order: the delayed return to the main menu, then the main menu music.
        lMainUI.closeRestartCanvas = MakeButton("MainMenuButton", lRestart.transform, lMainUI.BackToMainMenuDelay, lMainUI.StartMainMenuMusic);
        lMainUI.showLeaderboard = Make("ShowLeaderboard", lMainUI.canvasGame.transform, false);
        // Three listeners in order: back to the main menu, hide every main menu part, then show
        // the leaderboard at once; LeaderboardText is the label child of that button.
        MakeText("LeaderboardText", MakeButton("LeaderboardButton", lMainUI.showLeaderboard.transform, lMainUI.BackToMainMenu, lMainUI.HideAllMainMenu, lLeaderboard.ShowInstant).transform);

        // The info window
        GameObject lInfo = Make("InfoWindow", lCanvas.transform);
        lInfo.AddComponent<Animator>();
        InfoWindow lInfoWindow = lInfo.AddComponent<InfoWindow>();
        lInfoWindow.infoCanvas = Make("InfoCanvas", lInfo.transform, false);
        lInfoWindow.title = MakeText("InfoTitle", lInfoWindow.infoCanvas.transform);
        lInfoWindow.description = MakeText("InfoDescription", lInfoWindow.infoCanvas.transform);
        // InfoOk closes the window and also stops all hint sounds; InfoYes and InfoNo only close
        // it.
        lInfoWindow.oneButton = MakeButton("InfoOk", lInfoWindow.infoCanvas.transform, lInfoWindow.DeActivateInfoWindow, lHintSounds.StopAllSounds).gameObject;
        lInfoWindow.twoButton = Make("InfoTwoButtons", lInfoWindow.infoCanvas.transform);
        lInfoWindow.twoButtonTrigger = MakeButton("InfoYes", lInfoWindow.twoButton.transform, lInfoWindow.DeActivateInfoWindow);
        MakeButton("InfoNo", lInfoWindow.twoButton.transform, lInfoWindow.DeActivateInfoWindow);

        // The FPS counter sits on the canvas with its own Text.
        Make("FPSCounter", lCanvas.transform).AddComponent<Text>().gameObject.AddComponent<FPSCounter>();

        // Roots wake in this order, Game first, after all wiring is done; Prefabs is not in the
        // list.
        foreach (GameObject lRoot in new[] { lGameObject, lSound, lAnimatics, lCamera, lEvents, lCanvas })
        {
            lRoot.SetActive(true);
        }
    }
}
