/*
 * Scales the event system's drag threshold to the screen size once, on Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemSettings : MonoBehaviour {

    [SerializeField]
    EventSystem eventSystem;
    [SerializeField]
    Canvas canv;
    [SerializeField]
    float referencePixelDrag = 0.1f;

    void Awake()
    {
        // The threshold is the square root of the pixel count times referencePixelDrag, at least
        // 4; for example, 1920x1080 gives 1440 * 0.1, about 144 pixels.
        eventSystem.pixelDragThreshold = Mathf.Max(4, Mathf.CeilToInt(Mathf.Pow(Screen.width * Screen.height, 0.5f) * referencePixelDrag));
    }

}
