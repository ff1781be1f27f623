/*
 * Fills the current pack's level list with one LevelButton per stage, wiring up the name, hint,
 * difficulty, best time and replay controls. It clears the list again when disabled. Stage data
 * comes from StageBank, best times from PlayerPrefs, and replays from files under
 * persistentDataPath. A LevelButton can also spawn a replay manager and ask the web connection for
 * its top-ten and last-ten lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LevelButton : MonoBehaviour
{
    public Text nameText;
    public Button description;
    public Image difficulty;
    public Image replay;
    public Text bestTime;
    public Button replayButton;
    public Button levelButton;
    public Button manageReplayButton;
    [Space(10)]
    public GameObject levelManagerPrefab;

    public string levelName;

    public void InstLevelManager()
    {
        // The manager is spawned as a child of the button. The request with false fills
        // TopTenLevel, and the one with true fills LastTenLevel.
        GameObject instLevelManager = Instantiate(levelManagerPrefab, transform.position, Quaternion.identity, transform);
        ReplayManager repManager = instLevelManager.GetComponent<ReplayManager>();
        Game.mGame.mWWWConnection.GetReplayTopTen(this.levelName, false, repManager.TopTenLevel);
        Game.mGame.mWWWConnection.GetReplayTopTen(this.levelName, true, repManager.LastTenLevel);
        repManager.lvlButton = this;
    }
}

public class LevelListOut : MonoBehaviour {

    public GameObject levelTemplate;
    public GameObject levelFreeTemplate;
    public GameObject levelParent;
    public ScrollRect levelScrollRect;
    public Sprite[] difficultyImages;
    public Sprite[] replayImages;

    private string lastPackID;
    
    void OnEnable()
    {
        if (Game.mActualPackId != lastPackID)
        {
            // The scroll is reset to the bottom (0 in normalized terms) only when the pack has
            // changed since the list was last shown.
            levelScrollRect.verticalNormalizedPosition = 0;
        }
        lastPackID = Game.mActualPackId;

        string[] levels = Game.mGame.mPackMan.GetStages(Game.mActualPackId);
        for (int i = 0; i < levels.Length; i++) {
            // A per-iteration copy is needed because every lambda below would otherwise see the
            // single shared loop variable.
            int tmpInt = i;
            GameObject tmpGB = Instantiate(levelTemplate,levelParent.transform,false);
            LevelButton tmpLB = tmpGB.GetComponent<LevelButton>();
            
            // Helyi valtozok letrehozasa
            string dispName = "";
            string dispHint = "";
            int dispDifficulty = 0;
            
            // StageInfo values fill these locals. An unknown stage leaves them as empty strings
            // and difficulty 0, which later selects difficultyImages[0].
            StageBank.GetStageInfo(levels[tmpInt], ref dispName, ref dispHint, ref dispDifficulty);

            // Level name
            tmpLB.nameText.text = dispName;

            // In this pack, each level's pack name is added on a second, smaller line.
            if (Game.mActualPackId == "DC")
            {
                string lPackName = Game.mGame.mPackMan.GetPackNameForLevel(levels[tmpInt]);
                if (lPackName != null)
                {
                    tmpLB.nameText.lineSpacing = 1f;
                    tmpLB.nameText.text = tmpLB.nameText.text + "\n<size=46>" + Game.mGame.mPackMan.GetPackNameForLevel(levels[tmpInt]) + "</size>";
                }
            }

            // Description
            tmpLB.description.onClick.AddListener(() => { InfoWindow.SP.InfoWriteOutTitle(dispName); });
            tmpLB.description.onClick.AddListener(() => { InfoWindow.SP.InfoWriteOutDesciption(dispHint); });
            tmpLB.description.onClick.AddListener(() => { HintSounds.SP.PlayHintOfALevel(levels[tmpInt]); });
            if (Game.mActualPackId == "P4")
            {
                tmpLB.description.gameObject.SetActive(false);
            }

            // Difficulty
            tmpLB.difficulty.sprite = difficultyImages[dispDifficulty];
            // BestTime
            float bestTime = PlayerPrefs.GetFloat("RTime" + levels[tmpInt]);
            // Replay
            string replayPath = GameRecorder.GetReplayPath(levels[tmpInt]);
            if (Directory.Exists(Path.Combine(Application.persistentDataPath, "Replays"))  &&  File.Exists(replayPath))
            {
                // A replay starts the same way as a level, with *Rec placed before the stage key.
                tmpLB.replayButton.onClick.AddListener(() => {MainUI.SP.StartGame("*Rec" + levels[tmpInt]); });
                // Sprite 1 or 2 marks an existing replay, chosen by whether skin 0 is enabled;
                // sprite 0 marks no replay.
                tmpLB.replay.sprite = replayImages[1 + (Game.mGame.mGameSave.IsSkinEnabled(0) ? 1 : 0)];
            }
            else
            {
                tmpLB.replayButton.interactable = false;
                tmpLB.replay.sprite = replayImages[0];
            }
            
            // BestTime Text
            if (bestTime > 0f)
            {
                tmpLB.bestTime.text = MyTools.FormatTime(bestTime, 44);
            }
            else
            {
                // A missing RTime key reads as 0 from PlayerPrefs, which leads here.
                tmpLB.bestTime.text = "Not Completed";
            }

            tmpLB.levelButton.onClick.AddListener(() => { MainUI.SP.StartGame(levels[tmpInt]); });
            tmpLB.manageReplayButton.onClick.AddListener(() => { tmpLB.InstLevelManager(); });

            tmpLB.levelName = levels[tmpInt];
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < levelParent.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed and the loop
            // reaches every child.
            Destroy(levelParent.transform.GetChild(i).gameObject);
        }
    }
}
