/*
 * Once StartText is called, scrolls the credits content leftward at 30 units per second, then
 * fires the Exit animation trigger.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CreditsTextDisplay : MonoBehaviour {

    public RectTransform content;
    public Text text;

    public void StartText()
    {
        StartCoroutine(Scroll());
    }

    IEnumerator Scroll()
    {
        // The scroll stops after travelling the content height plus 380. Starting at x 0 with
        // height 1000, it ends below -1380, which takes about 46 seconds.
        float postLimit = content.anchoredPosition.x - content.sizeDelta.y - 380f;
        while (true)
        {
            content.anchoredPosition -= new Vector2(Time.deltaTime * 30, 0);

            if (content.anchoredPosition.x < postLimit)
            {
                break;
            }

            yield return null;
        }

        gameObject.GetComponent<Animator>().SetTrigger("Exit");
    }
}
