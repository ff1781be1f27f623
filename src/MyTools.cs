/*
 * Formats times for display and checks whether the game server can be reached.
 */
using System.Collections;
using UnityEngine;

public static class MyTools
{
    // m:ss and the hundredths at aSize
    public static string FormatTime(float aSeconds, int aSize)
    {
        // Truncates to hundredths. 75.257 s gives 7525, shown as "1:15" with ".25" in the size
        // tag. Minutes do not wrap into hours.
        int lHundredths = (int)(aSeconds * 100);
        return string.Format("{0}:{1:00}<size={3}>.{2:00}</size>", lHundredths / 6000, lHundredths / 100 % 60, lHundredths % 100, aSize);
    }

    // Asks the game server
    public static IEnumerator CheckInternetConnection(System.Action<bool> aAction)
    {
        WWW lCall = new WWW(WWWConnection.mURL);
        yield return lCall;
        // True only when the request ended without an error.
        aAction(lCall.error == null);
    }
}
