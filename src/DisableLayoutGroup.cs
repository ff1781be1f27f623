/*
 * Lets the LayoutGroup and ContentSizeFitter arrange children briefly after each enable, then
 * switches both off so the arrangement stays fixed; disabling turns them back on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DisableLayoutGroup : MonoBehaviour {

    float lastPosY;


    void OnEnable()
    {
        StartCoroutine(StopUIReArrange());
    }

    void OnDisable()
    {
        gameObject.GetComponent<LayoutGroup>().enabled = true;
        gameObject.GetComponent<ContentSizeFitter>().enabled = true;
    }


    IEnumerator StopUIReArrange()
    {
        // Two frames give the layout components time to rebuild before they are switched off.
        yield return null;
        yield return null;
        gameObject.GetComponent<LayoutGroup>().enabled = false;
        gameObject.GetComponent<ContentSizeFitter>().enabled = false;
    }
}
