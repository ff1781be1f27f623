/*
 * Plays the blue replay animation at Start if skin 0 is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayUIBlueText : MonoBehaviour {

    void Start()
    {
        if (Game.mGame.mGameSave.IsSkinEnabled(0))
        {
            gameObject.GetComponent<Animation>().Play("ReplayUIblue");
        }
    }
}
