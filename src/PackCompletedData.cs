/*
 * Holds the fields of a finished challenge run and gives the device's lasting id.
 */
using UnityEngine;

// A finished challenge run, as WWWConnection.SendPackCompleted sends it
public class PackCompletedData
{
    public int mFingerCut;
    public int mAllFingerCut;
    public string mPlayerName;
    public int mTime;
    public string mPackId;
    public int mSerial;
    public string mUID;
    public string mLanguage;
    public string mDeviceModel;
    public int mSkin;

    public static string GetUID()
    {
        if (!PlayerPrefs.HasKey("UID"))
        {
            // Created only once; "N" gives 32 hex digits without hyphens, and later calls return
            // the same stored value.
            PlayerPrefs.SetString("UID", System.Guid.NewGuid().ToString("N"));
        }
        return PlayerPrefs.GetString("UID");
    }
}
