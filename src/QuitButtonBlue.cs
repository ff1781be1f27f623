/*
 * On each enable, shows the second sprite when skin 0 is enabled, otherwise the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitButtonBlue : MonoBehaviour {

    public Sprite[] sprites;

    public void OnEnable()
    {
        gameObject.GetComponent<Image>().sprite = sprites[Game.mGame.mGameSave.IsSkinEnabled(0) ? 1 : 0];
    }
}
