using UnityEngine;

// The pack-select entry of the daily challenge: its stages from the game server become the "DC" pack
public class DailyChallenge : MonoBehaviour
{
    public MaskHide levelList;

    public void LoadDailyChallenge()
    {
        Game.mGame.mWWWConnection.GetDailyChallenge((aOk) =>
        {
            if (!aOk)
            {
                InfoWindow.SP.InfoWriteOutTitle("Daily Challenge");
                InfoWindow.SP.InfoWriteOutDesciption("No Internet Connection!");
                return;
            }
            Game.mGame.mPackMan.AddPack("DC", "Daily Challenge", Game.mGame.mWWWConnection.mDailyChellenegeStages);
            MainUI.SP.ChoosePack("DC");
            GetComponent<UIPhysicsButtons>().ShowUI(levelList);
        });
    }
}
