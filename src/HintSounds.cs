using UnityEngine;

// The spoken hint of a level and the level-load sound
public class HintSounds : MonoBehaviour
{
    public static HintSounds SP;

    int mHintId = -1;

    void Awake()
    {
        SP = this;
    }

    public void PlayHintOfALevel(string aStage)
    {
        StopAllSounds();
        mHintId = Sfx.PlaySfx("Hint" + aStage, false);
    }

    public void StopAllSounds()
    {
        Sfx.StopSfx(mHintId);
        mHintId = -1;
    }

    public void LevelLoad()
    {
        Sfx.PlaySfx("LevelLoad");
    }
}
