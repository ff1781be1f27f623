/*
 * Moves a stage blade along the straight line between two points of its BladeDesc, as a position
 * mPos from 0 to 1. A touch that begins within mScale grabs it, and dragging projects the finger's
 * motion onto that line. Let go, it moves towards mTarget at a speed set by mMoveBackTime, holding
 * at the end for mLockTime. Each free update checks every touch in BladeGame and cuts the first
 * finger within reach. Reaching an end, being grabbed and hitting are reported with Send.
 */
using UnityEngine;

// A blade: dragged from mPos0/mRot0 towards mPos1/mRot1, it comes back when let go and cuts a finger it reaches
public class Blade : StageObject
{
    BladeType mBladeType;
    BladeDesc mDesc;
    float mPos;         // 0: at the start, 1: at the end
    float mTarget;      // where it goes when not held
    float mStay;        // seconds it still stays at the end
    int mFinger = -1;   // the finger holding it
    float mGrabPos;
    VectF mGrabTouch;
    bool mLocked;

    public Blade(ushort aId, BladeType aType, BladeDesc aDesc) : base(aId, ExecuteLayer.Layer1, aDesc.mLayer)
    {
        mBladeType = aType;
        mDesc = aDesc;
        Place();
    }

    VectF GetPosition()
    {
        // With mJustRot above 0 the blade stays at mPos0 and only the rotation in its text follows
        // mPos. Example: mPos0 (0,0), mPos1 (4,2) and mPos 0.5 give (2,1).
        float lPos = mDesc.mJustRot > 0 ? 0 : mPos;
        return new VectF(mDesc.mPos0.mX + (mDesc.mPos1.mX - mDesc.mPos0.mX) * lPos, mDesc.mPos0.mY + (mDesc.mPos1.mY - mDesc.mPos0.mY) * lPos);
    }

    void Place()
    {
        VectF lPos = GetPosition();
        mGameObject.transform.position = new Vector3(lPos.mX, lPos.mY);
        mText.text = mBladeType + " " + (mDesc.mRot0 + (mDesc.mRot1 - mDesc.mRot0) * mPos) + (mDesc.mFlip ? " mirrored" : "");
    }

    public override void OnEvent(ControlEvent aEvent, float aValue)
    {
        switch (aEvent)
        {
            case ControlEvent.LOCK: mLocked = true; break;
            case ControlEvent.UNLOCK: mLocked = false; break;
            case ControlEvent.GOEND: mTarget = 1; break;
            case ControlEvent.GOSTART: mTarget = 0; mStay = 0; break;
        }
    }

    public override bool OnTouch(InputData aInputData)
    {
        if (aInputData.mTouchEvent == TouchEvent.Begin)
        {
            // A second finger, or a touch farther than mScale, is refused and passes on to the
            // objects below.
            if (mFinger >= 0 || Distance(GetPosition(), aInputData.mPos) > mDesc.mScale)
            {
                return false;
            }
            // a blade that can't be moved yet still covers what lies under it
            if (!mDesc.mUntouchable && !mLocked && BladeGame.mBladeGame.mTime >= mDesc.mLocked)
            {
                mFinger = aInputData.mFinger;
                mGrabPos = mPos;
                mGrabTouch = aInputData.mPos;
                mStay = 0;
                Send(ControlEvent.TOUCHED);
            }
            return true;
        }
        if (aInputData.mFinger != mFinger)
        {
            return false;
        }
        if (aInputData.mTouchEvent == TouchEvent.Cancel)
        {
            mFinger = -1;
            mTarget = 0;
            // Let go at the end, it holds there for mLockTime before going back; let go anywhere
            // else, it heads back to 0 at once.
            mStay = mPos >= 1 ? mDesc.mLockTime : 0;
            return true;
        }
        float lDX = mDesc.mPos1.mX - mDesc.mPos0.mX;
        float lDY = mDesc.mPos1.mY - mDesc.mPos0.mY;
        float lLength = lDX * lDX + lDY * lDY;
        bool lWasEnd = mPos >= 1;
        if (lLength > 0)
        {
            // The drag is projected on the line and divided by its squared length: a drag of (2,1)
            // on a line of (4,2) adds 10/20 = 0.5 to the grab position, clamped to 0..1. A
            // zero-length line leaves mPos unchanged.
            mPos = System.Math.Clamp(mGrabPos + ((aInputData.mPos.mX - mGrabTouch.mX) * lDX + (aInputData.mPos.mY - mGrabTouch.mY) * lDY) / lLength, 0, 1);
        }
        Place();
        // GOEND is sent only on the move that first reaches the end.
        if (mPos >= 1 && !lWasEnd)
        {
            Send(ControlEvent.GOEND);
        }
        return true;
    }

    public override void Update(float aDeltaTime)
    {
        if (mFinger >= 0)
        {
            return;
        }
        if (mStay > 0)
        {
            mStay -= aDeltaTime;
            return;
        }
        if (mPos == mTarget)
        {
            if (!mDesc.mAuto)
            {
                return;
            }
            // An auto blade swings by itself: at rest it turns its target around, 0 to 1 and back.
            mTarget = 1 - mTarget;
        }
        if (mPos == 1 && !mDesc.mSilent)
        {
            Sfx.PlaySfx("Blade");
        }
        // mMoveBackTime is the seconds for the whole line: 0.5 s with steps of 1/60 s moves 1/30
        // per frame, 30 frames end to end; 0 or less jumps in one step.
        float lStep = mDesc.mMoveBackTime > 0 ? aDeltaTime / mDesc.mMoveBackTime : 1;
        mPos = mTarget > mPos ? Mathf.Min(mPos + lStep, mTarget) : Mathf.Max(mPos - lStep, mTarget);
        Place();
        if (mPos == mTarget)
        {
            // Arriving at the end holds the blade for mLockTime; arriving at the start has no
            // hold.
            mStay = mTarget == 1 ? mDesc.mLockTime : 0;
            Send(mTarget == 1 ? ControlEvent.GOEND : ControlEvent.GOSTART);
        }
        // Only a free blade cuts, since a held one returns early; the first touch within mScale is
        // cut and the update stops.
        foreach (var lTouch in BladeGame.mBladeGame.GetTouches())
        {
            if (Distance(GetPosition(), lTouch.Value) <= mDesc.mScale)
            {
                Send(ControlEvent.HIT);
                BladeGame.mBladeGame.CutFinger(lTouch.Key);
                return;
            }
        }
    }
}
