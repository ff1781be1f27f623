/*
 * An idle screen held at 15 frames per second with screen sleep disabled. It reloads scene index 0
 * when asked, or whenever the app is paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IdleScreenManager : MonoBehaviour {

    void Awake()
    {
        Application.targetFrameRate = 15;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void LoadGame()
    {
        SceneManager.LoadScene(0);
    }

    void OnApplicationPause(bool aPause)
    {
        if (aPause)
        {
            LoadGame();
        }
    }

}
