/*
 * An info popup with a title and a description. The title call also picks a one- or two-button
 * layout and plays the blade-in animation. DeActivateInfoWindow hides the canvas and resets the
 * animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InfoWindow : MonoBehaviour {
    public static InfoWindow SP;

    public GameObject infoCanvas;
    public Text title;
    public Text description;
    public GameObject oneButton;
    public GameObject twoButton;
    public Button twoButtonTrigger;

    Animator anim;
    UnityAction twoButtonCall;

	// Use this for initialization
	void Start () {
        // SP is only assigned in Start, so it is not set before this component has started.
        SP = this;
        anim = gameObject.GetComponent<Animator>();
	}
	
    public void InfoWriteOutTitle(string text, UnityAction call = null)
    {
        bool useTwoButtons = call != null;
        twoButton.SetActive(useTwoButtons);
        oneButton.SetActive(!useTwoButtons);
        if (useTwoButtons)
        {
            // Only the previously stored callback is removed before the new one is added, so
            // repeated opens do not stack listeners on the second button.
            twoButtonTrigger.onClick.RemoveListener(twoButtonCall);
            twoButtonCall = call;
            twoButtonTrigger.onClick.AddListener(call);
        }

        // Opening a closed window clears the other field, so calling the title method and then the
        // description method fills both in that order.
        if(!infoCanvas.activeSelf)
        {
            infoCanvas.SetActive(true);
            description.text = string.Empty;
                
        }
        title.text = text;
        anim.SetTrigger("InfoBladeIn");

    }

    public void InfoWriteOutDesciption(string text)
    {
        if (!infoCanvas.activeSelf)
        {
            infoCanvas.SetActive(true);
            title.text = string.Empty;

        }
        description.text = text;
    }

    public void DeActivateInfoWindow()
    {
        infoCanvas.SetActive(false);
        anim.SetTrigger("Default");
    }
}
