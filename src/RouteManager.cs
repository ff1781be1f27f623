// The stage's route table: an event sent from an object reaches the receivers of the matching rows
public class RouteManager
{
    /// <summary>
    /// The last constructed instance; StageObject.Send goes through it.
    /// </summary>
    public static RouteManager mRouteManager;

    /// <summary>
    /// Empty until a table is loaded, so SendEvent does nothing before then.
    /// </summary>
    RouteSource[] mRoutes = new RouteSource[0];

    public RouteManager()
    {
        mRouteManager = this;
    }

    /// <summary>
    /// Rows are six ints in a row: sender id, sender event, sender value, receiver id, receiver
    /// event, receiver value. Row 1 starts at aTable[6]. aTable needs at least aNum * 6 entries.
    /// </summary>
    public void loadRuleTableL(int aNum, int[] aTable)
    {
        mRoutes = new RouteSource[aNum];
        for (int i = 0; i < aNum; i++)
        {
            mRoutes[i].mSI = aTable[i * 6];
            mRoutes[i].mSE = (uint)aTable[i * 6 + 1];
            mRoutes[i].mSV = aTable[i * 6 + 2];
            mRoutes[i].mRI = (uint)aTable[i * 6 + 3];
            mRoutes[i].mRE = (uint)aTable[i * 6 + 4];
            mRoutes[i].mRV = aTable[i * 6 + 5];
        }
    }

    public void SendEvent(int aId, ControlEvent aEvent, float aValue)
    {
        foreach (RouteSource lRoute in mRoutes)
        {
            StageObject lReceiver = BladeGame.mBladeGame.GetObject((int)lRoute.mRI);
            // Every matching row fires, in table order. The value must match exactly as a float.
            if (lRoute.mSI == aId && lRoute.mSE == (uint)aEvent && lRoute.mSV == aValue && lReceiver != null)
            {
                // The receiver may Send in turn, so one event can chain through further rows
                // before this loop goes on.
                lReceiver.OnEvent((ControlEvent)lRoute.mRE, lRoute.mRV);
            }
        }
    }
}
