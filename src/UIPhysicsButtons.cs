using UnityEngine;

// A menu button that shows its menu
public class UIPhysicsButtons : MonoBehaviour
{
    /// <summary>
    /// The click sound plays first, so a null aMenu throws only after the sound has played.
    /// </summary>
    public void ShowUI(MaskHide aMenu)
    {
        MainUI.SP.PlayUISound();
        aMenu.Show();
    }
}
