/*
 * Shows the intro object on request and hides it after introLength seconds or on Cancel; the
 * static SP, set in Awake, lets static callers reach the single instance.
 */
using UnityEngine;

// The intro played on the first start
public class Animatics : MonoBehaviour
{
    static Animatics SP;

    public GameObject intro;
    public float introLength = 10;

    void Awake()
    {
        SP = this;
    }

    public static void StartIntro()
    {
        SP.intro.SetActive(true);
        SP.Invoke("Cancel", SP.introLength);
    }

    public static bool IsActive()
    {
        return SP.intro.activeSelf;
    }

    public static void Cancel()
    {
        SP.intro.SetActive(false);
    }
}
