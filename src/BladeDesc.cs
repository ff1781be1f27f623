/// <summary>
/// VectF is a plain 2D point. BladeDesc carries the values a level file gives for one blade, with
/// scale 1 and both points at the origin by default; its copy constructor also builds new VectF
/// points, so moving the copy's points leaves the original alone. BladeData pairs a blade's id and
/// type with its description.
/// </summary>
public class VectF
{
    public float mX;
    public float mY;

    public VectF(float aX, float aY)
    {
        mX = aX;
        mY = aY;
    }
}

// What a level file gives of a blade (StageBank's order)
public class BladeDesc
{
    public float mScale = 1;
    public VectF mPos0 = new VectF(0, 0);
    public VectF mPos1 = new VectF(0, 0);
    public float mRot0;
    public float mRot1;
    public RenderLayer mLayer;
    public float mLockTime;
    public float mMoveBackTime;
    public bool mFlip;
    public bool mSilent;
    public bool mAuto;
    public float mJustRot;
    public bool mUntouchable;
    public float mLocked;

    public BladeDesc()
    {
    }

    public BladeDesc(BladeDesc aDesc)
    {
        mScale = aDesc.mScale;
        mPos0 = new VectF(aDesc.mPos0.mX, aDesc.mPos0.mY);
        mPos1 = new VectF(aDesc.mPos1.mX, aDesc.mPos1.mY);
        mRot0 = aDesc.mRot0;
        mRot1 = aDesc.mRot1;
        mLayer = aDesc.mLayer;
        mLockTime = aDesc.mLockTime;
        mMoveBackTime = aDesc.mMoveBackTime;
        mFlip = aDesc.mFlip;
        mSilent = aDesc.mSilent;
        mAuto = aDesc.mAuto;
        mJustRot = aDesc.mJustRot;
        mUntouchable = aDesc.mUntouchable;
        mLocked = aDesc.mLocked;
    }
}

public class BladeData
{
    public BladeData(ushort aId, BladeType aType, BladeDesc aDesc)
    {
        mId = aId;
        mBladeType = aType;
        mBladeDesc = aDesc;
    }

    public ushort mId;
    public BladeType mBladeType;
    public BladeDesc mBladeDesc;
}
