/*
 * Keeps the screen awake and reloads scene 1 after more than 120 seconds of idle time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IdleScreenTrigger : MonoBehaviour {

    float idleTime = 0f;

	// Use this for initialization
	void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {
            idleTime = 0f;
        }
        else if(!(Game.mGame.mGameRecorder.IsPlayBack() && !BladeGame.mBladeGame.mGameOver))
        {
            idleTime += Time.unscaledDeltaTime;
        }

        if (idleTime > 120f)
        {
            SceneManager.LoadScene(1);
        }
	}

    /// <summary>
    /// Both pausing and resuming restart the idle count.
    /// </summary>
    void OnApplicationPause(bool aPause)
    {
        idleTime = 0;
    }
}
