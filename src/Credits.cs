/*
 * Toggles a credits panel. The first press spawns it as a sibling of this object, and the next
 * press plays its Exit animation. Further presses are ignored until the shared static reference
 * reads as null again.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {

    public GameObject creditsPrefab;
    public static GameObject loadedCredits;
    bool waitingForDestroy;

    public void CreditsButton()
    {
        if (!waitingForDestroy)
        {
            if (loadedCredits == null)
            {
                loadedCredits = Instantiate(creditsPrefab, transform.parent, false);
                // A new child is placed last. Moving it back two places, for example from index 5
                // to 3, leaves the last two siblings drawn over it.
                loadedCredits.transform.SetSiblingIndex(loadedCredits.transform.GetSiblingIndex() - 2);
            }
            else
            {
                loadedCredits.GetComponent<Animator>().SetTrigger("Exit");
                StartCoroutine(WaitForDestroy());
            }
        }
    }

    IEnumerator WaitForDestroy()
    {
        waitingForDestroy = true;
        // Unity's == reports a destroyed object as null, so this loop ends once the panel has been
        // destroyed.
        while (loadedCredits != null)
        {
            yield return null;
        }
        waitingForDestroy = false;
    }
}
