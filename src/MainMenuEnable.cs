/*
 * Makes the play button show the pack selection panel; on each enable, it switches to main-screen
 * music and removes the daily challenge.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuEnable : MonoBehaviour {
    
    public Button play;
    public MaskHide packSelect;
    public MaskHide freePack;

    void Start()
    {
        // The component is looked up once and reused by the listener.
        UIPhysicsButtons phy = play.gameObject.GetComponent<UIPhysicsButtons>();
        play.onClick.AddListener(() => {phy.ShowUI(packSelect) ;
        });
    }

    void OnEnable()
    {
        // When MainUI.SP is null, the music switch is skipped.
        if (MainUI.SP != null)
        {
            MainUI.SP.SwitchMusic(MusicTypes.MainScreenMusic);
        }

        
        Game.mGame.mWWWConnection.RemoveDailyChallenge();
    }
}
