/*
 * Keeps a pack's challenge progress in PlayerPrefs, under a key made of a prefix plus the pack id,
 * so "PlayedSec" with "P1" gives "PlayedSecP1" and packs never share a value. A missing key reads
 * as 0 or an empty string.
 */
using UnityEngine;

// What is kept of a pack's challenge run (PlayerPrefs per pack)
public class GameSave
{
    public float GetPlayedSec(string aPackId)
    {
        return PlayerPrefs.GetFloat("PlayedSec" + aPackId);
    }

    public void AddPlayedSec(string aPackId, float aSec)
    {
        // Adds by read-modify-write, so repeated calls sum the time: 12 then 3 seconds leaves 15.
        PlayerPrefs.SetFloat("PlayedSec" + aPackId, GetPlayedSec(aPackId) + aSec);
    }

    public void ResetPlayedSec(string aPackId)
    {
        PlayerPrefs.SetFloat("PlayedSec" + aPackId, 0);
    }

    public int GetFingerLost(string aPackId)
    {
        return PlayerPrefs.GetInt("FingerLost" + aPackId);
    }

    public void SetFingerLost(string aPackId, int aFingers)
    {
        PlayerPrefs.SetInt("FingerLost" + aPackId, aFingers);
    }

    public string GetActStage(string aPackId)
    {
        return PlayerPrefs.GetString("ActStage" + aPackId);
    }

    // A new act stage is not done yet
    public void SetActStage(string aPackId, string aStage)
    {
        PlayerPrefs.SetString("ActStage" + aPackId, aStage);
        // Setting the act stage clears its done flag, so SetActStageDone must come after it.
        PlayerPrefs.SetInt("ActStageDone" + aPackId, 0);
    }

    public void SetActStageDone(string aPackId)
    {
        PlayerPrefs.SetInt("ActStageDone" + aPackId, 1);
    }

    public bool IsActStageDone(string aPackId)
    {
        return PlayerPrefs.GetInt("ActStageDone" + aPackId) == 1;
    }

    public bool IsSkinEnabled(int aSkin)
    {
        // Keyed by skin number alone, not by pack; only a stored 1 counts as enabled.
        return PlayerPrefs.GetInt("Skin" + aSkin) == 1;
    }
}
