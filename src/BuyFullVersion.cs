/*
 * Hides the assigned buy button on Awake and opens a fixed store-page URL when OpenLink is called.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class BuyFullVersion : MonoBehaviour {

    public GameObject buyButton;

    void Awake()
    {
        buyButton.SetActive(false);
    }

    public void OpenLink()
    {
        Application.OpenURL("market://details?id=com.example.slicegame");
    }
}
