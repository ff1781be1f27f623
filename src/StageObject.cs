/*
 * Each stage object gets a GameObject named after its type and id, with a Text showing its state,
 * and is registered with BladeGame in the base constructor. Objects react to Update, to OnEvent
 * from route rows, and to OnTouch. They report through Send into RouteManager, which can pass
 * events on to other objects. FinalButton, StageTimer and StageCounter are three such objects.
 */
using UnityEngine;
using UnityEngine.UI;

// What the stage's objects share: id, layers, a GameObject to show, the route table
public abstract class StageObject
{
    /// <summary>
    /// The id that route rows match as sender and receiver.
    /// </summary>
    public ushort mId;
    public ExecuteLayer mExecuteLayer;
    public RenderLayer mRenderLayer;
    public GameObject mGameObject;
    protected Text mText;

    protected StageObject(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer)
    {
        mId = aId;
        mExecuteLayer = aExecuteLayer;
        mRenderLayer = aRenderLayer;
        // For example, "StageTimer7".
        mGameObject = new GameObject(GetType().Name + aId);
        mGameObject.transform.SetParent(Game.mGame.transform);
        mText = mGameObject.AddComponent<Text>();
        // This runs before the subclass constructor body, so BladeGame holds the object before
        // fields such as FinalButton.mPos are set.
        BladeGame.mBladeGame.Add(this);
    }

    protected void Send(ControlEvent aEvent, float aValue = 0)
    {
        RouteManager.mRouteManager.SendEvent(mId, aEvent, aValue);
    }

    protected static float Distance(VectF aA, VectF aB)
    {
        // The square root of the summed squares: (0,0) to (30,40) gives 50.
        return Mathf.Pow((aA.mX - aB.mX) * (aA.mX - aB.mX) + (aA.mY - aB.mY) * (aA.mY - aB.mY), 0.5f);
    }

    public virtual void Update(float aDeltaTime)
    {
    }

    public virtual void OnEvent(ControlEvent aEvent, float aValue)
    {
    }

    // true: the touch is taken
    public virtual bool OnTouch(InputData aInputData)
    {
        // The default takes no touches.
        return false;
    }
}

public class FinalButton : StageObject
{
    /// <summary>
    /// A touch 50 away counts (50 is within 60); one 61 away does not.
    /// </summary>
    const float mReach = 60;
    VectF mPos;
    FB_State mState = FB_State.Active;

    public FinalButton(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer, VectF aPos) : base(aId, aExecuteLayer, aRenderLayer)
    {
        mPos = aPos;
        mGameObject.transform.position = new Vector3(aPos.mX, aPos.mY);
        mText.text = mState.ToString();
    }

    public bool IsDone()
    {
        return mState == FB_State.Done;
    }

    public override void OnEvent(ControlEvent aEvent, float aValue)
    {
        // A Done button ignores LOCK and UNLOCK. LOCK makes it Inactive, UNLOCK makes it Active,
        // and other events are ignored.
        if (mState != FB_State.Done && (aEvent == ControlEvent.LOCK || aEvent == ControlEvent.UNLOCK))
        {
            mState = aEvent == ControlEvent.LOCK ? FB_State.Inactive : FB_State.Active;
            mText.text = mState.ToString();
        }
    }

    public override bool OnTouch(InputData aInputData)
    {
        // Only a touch start counts, and only while Active, so an Inactive or Done button lets the
        // touch through.
        if (aInputData.mTouchEvent != TouchEvent.Begin || mState != FB_State.Active || Distance(mPos, aInputData.mPos) > mReach)
        {
            return false;
        }
        // Done is set before Send and CheckSolved, so route receivers and the solved check already
        // see IsDone as true.
        mState = FB_State.Done;
        mText.text = mState.ToString();
        Sfx.PlaySfx("Button");
        Send(ControlEvent.TOUCHED);
        BladeGame.mBladeGame.CheckSolved();
        return true;
    }
}

public class StageTimer : StageObject
{
    /// <summary>
    /// Remaining seconds, counting down.
    /// </summary>
    float mSec;
    bool mRunning;

    public StageTimer(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer) : base(aId, aExecuteLayer, aRenderLayer)
    {
        mText.text = "0";
    }

    public override void OnEvent(ControlEvent aEvent, float aValue)
    {
        if (aEvent == ControlEvent.START)
        {
            // START takes the count from the event value; START 3 counts down from 3.
            mSec = aValue;
            mRunning = true;
        }
        else if (aEvent == ControlEvent.STOP || aEvent == ControlEvent.RESET)
        {
            mRunning = false;
            // STOP keeps the remaining time and RESET zeroes it; either way only a new START runs
            // the timer again.
            mSec = aEvent == ControlEvent.RESET ? 0 : mSec;
        }
        // Rounds up, so 2.1 s shows "3". This runs after every event, even an ignored one.
        mText.text = Mathf.CeilToInt(mSec).ToString();
    }

    public override void Update(float aDeltaTime)
    {
        if (mRunning)
        {
            mSec = Mathf.Max(0, mSec - aDeltaTime);
            mText.text = Mathf.CeilToInt(mSec).ToString();
            // Fires TRIGGER once, then stops. START 1 with steps of 0.6: the first step shows "1",
            // and the second clamps to 0, shows "0" and triggers. START 0 triggers on the next
            // Update.
            if (mSec <= 0)
            {
                mRunning = false;
                Send(ControlEvent.TRIGGER);
            }
        }
    }
}

public class StageCounter : StageObject
{
    int mValue;

    public StageCounter(ushort aId, ExecuteLayer aExecuteLayer, RenderLayer aRenderLayer) : base(aId, aExecuteLayer, aRenderLayer)
    {
        mText.text = "0";
    }

    public override void OnEvent(ControlEvent aEvent, float aValue)
    {
        switch (aEvent)
        {
            // Values are truncated toward zero: 2.7 gives 2 and -1.5 gives -1.
            case ControlEvent.SET: mValue = (int)aValue; break;
            case ControlEvent.ADD: mValue += (int)aValue; break;
            case ControlEvent.INCREASE: mValue++; break;
            case ControlEvent.DECREASE: mValue--; break;
            case ControlEvent.RESET: mValue = 0; break;
            // Other events return early, with no text update and no CHANGEDTO.
            default: return;
        }
        mText.text = mValue.ToString();
        // Sent even when the value did not change. A route row with sender value 5 fires only when
        // the counter is 5.
        Send(ControlEvent.CHANGEDTO, mValue);
    }
}
