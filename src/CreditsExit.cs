using UnityEngine;

// On the credits prefab: the end of its Exit clip destroys the credits
public class CreditsExit : MonoBehaviour
{
    public void DestroyCredits()
    {
        Destroy(gameObject);
    }
}
