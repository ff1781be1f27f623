/*
 * Plays clips by name from the clips array. A one-shot plays on the object's own AudioSource and
 * gives no handle. Any other clip loops on an AudioSource added for it, and its list index is the
 * id that StopSfx and SetSfxVolume take.
 */
using System.Collections.Generic;
using UnityEngine;

// Plays the named clips: a one-shot on its own AudioSource, the others (music, hints) on an AudioSource each, by id
public class Sfx : MonoBehaviour
{
    /// <summary>
    /// Read when a sound starts; changing it does not alter looped sounds already playing.
    /// </summary>
    public static float mSfxVolume = 1;
    /// <summary>
    /// Null before Awake, so PlaySfx then returns -1 and plays nothing.
    /// </summary>
    static Sfx SP;

    public AudioClip[] clips;
    List<AudioSource> mSources = new List<AudioSource>();

    void Awake()
    {
        SP = this;
    }

    public static int PlaySfx(string aName, bool aOneShot = true)
    {
        AudioClip lClip = SP == null ? null : System.Array.Find(SP.clips, c => c.name == aName);
        if (lClip == null)
        {
            // -1 means no handle; StopSfx and SetSfxVolume ignore negative ids.
            return -1;
        }
        if (aOneShot)
        {
            SP.GetComponent<AudioSource>().PlayOneShot(lClip, mSfxVolume);
            return -1;
        }
        AudioSource lSource = SP.gameObject.AddComponent<AudioSource>();
        lSource.clip = lClip;
        lSource.loop = true;
        lSource.volume = mSfxVolume;
        lSource.Play();
        SP.mSources.Add(lSource);
        // The list never shrinks, so ids stay valid; a stopped entry holds a destroyed component.
        return SP.mSources.Count - 1;
    }

    public static void StopSfx(int aId)
    {
        // Once Unity has destroyed the component, its entry compares equal to null, so a second
        // stop is skipped.
        if (aId >= 0 && SP.mSources[aId] != null)
        {
            SP.mSources[aId].Stop();
            Destroy(SP.mSources[aId]);
        }
    }

    public static void SetSfxVolume(int aId, float aVolume, bool aMusic)
    {
        if (aId >= 0 && SP.mSources[aId] != null)
        {
            // Music takes the volume as given, while other sounds are scaled by mSfxVolume: 0.5
            // with mSfxVolume 0.8 gives 0.4.
            SP.mSources[aId].volume = aMusic ? aVolume : aVolume * mSfxVolume;
        }
    }
}
