/// <summary>
/// Shared game enumerations, an input callback contract and a plain data struct; five of the eight
/// enums end in Max or LayerMax, whose implicit value counts the members before it.
/// </summary>
public enum BladeState
{
    NOP = 0,
    Wait,
    Controlled,
    Locked,
    Hit,
    Auto,
    /// <summary>
    /// Max equals 6, one past Auto.
    /// </summary>
    Max
}

public enum BladeType
{
    Base = 0,
    Cleaver,
    Saw,
    BoneKnife,
    Drill,
    TacticalKnife,
    Max
}

public enum ControlEvent
{
    NOP = 0,
    STAGEINIT,
    INIT,
    SET,
    TRIGGER,
    INCREASE,
    DECREASE,
    KILL,
    HIDE,
    START,
    STOP,
    MODE,
    HIT,
    RESET,
    CHANGEDTO,
    ADD,
    ADDRND,
    LOCK,
    UNLOCK,
    GOEND,
    GOSTART,
    TOUCHED,
    READY,
    LINK,
    INVLINK,
    X,
    Y,
    UNTOUCHABLE,
    MOVE_X,
    MOVE_Y,
    UNLINK,
    TELEPORT,
    LinkPivotX,
    LinkPivotY,
    TOUCHLOSS,
    SETSEGMENT,
    SETSEGMENTDONE,
    SETCONTROL,
    OFFSET_X,
    OFFSET_Y,
    DONE_OX,
    DONE_OY,
    RETMOVE,
    /// <summary>
    /// Values are implicit, so inserting a member shifts every later value; Max equals 43.
    /// </summary>
    Max
}

public enum ExecuteLayer
{
    Layer0 = 0,
    Layer1,
    Layer2,
    LayerMax
}

enum FB_State
{
    /// <summary>
    /// Invalid is 0, so a default FB_State is Invalid.
    /// </summary>
    Invalid = 0,
    Inactive,
    Active,
    Done
}

public enum GameMode
{
    NOP = 0,
    Play,
    Replay
}

public interface InputDataCallback
{
    void inputDone(InputData aInputData);
}

public enum RenderLayer
{
    Layer0 = 0,
    Layer1,
    Layer2,
    Layer3,
    Layer4,
    Layer5,
    Layer6,
    Layer7,
    Layer8,
    Layer9,
    Layer10,
    LayerMax
}

struct RouteSource
{
    public int mSI;
    public uint mSE;
    public float mSV;
    public uint mRI;
    public uint mRE;
    public float mRV;
}

public enum TouchEvent
{
    /// <summary>
    /// Begin starts at 1, so a default TouchEvent matches no named member.
    /// </summary>
    Begin = 1,
    Move,
    Cancel
}
