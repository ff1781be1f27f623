/*
 * Holds the stage being played as a static single instance: a new BladeGame ends and clears the
 * one before it and makes a fresh RouteManager. Objects register through Add and are kept from the
 * highest render layer down, so touches are offered topmost first. Game.Update drives Update,
 * which records the frame and updates objects layer by layer, while inputDone keeps the held
 * fingers that blades test. A cut finger, all FinalButtons done or an early quit ends the stage
 * through Game.StageEnded.
 */
using System.Collections.Generic;
using UnityEngine;

// One stage being played: its objects by id, the fingers held, the end of the stage
public class BladeGame : InputDataCallback
{
    public static BladeGame mBladeGame;

    public bool mGameOver;
    public float mTime;
    public GameObject mBloodParticle;
    public GameObject mBloodyFinger;

    List<StageObject> mObjects = new List<StageObject>();
    Dictionary<int, VectF> mTouches = new Dictionary<int, VectF>();

    public BladeGame()
    {
        if (mBladeGame != null)
        {
            mBladeGame.mGameOver = true;
            mBladeGame.mObjects.ForEach(o => Object.Destroy(o.mGameObject));
        }
        mBladeGame = this;
        new RouteManager();
    }

    public void Add(StageObject aObject)
    {
        mObjects.Add(aObject);
        // Descending render layer: index 0 is the topmost object, the first that inputDone offers
        // a touch.
        mObjects.Sort((a, b) => b.mRenderLayer.CompareTo(a.mRenderLayer));
    }

    public StageObject GetObject(int aId)
    {
        return mObjects.Find(o => o.mId == aId);
    }

    public Dictionary<int, VectF> GetTouches()
    {
        return mTouches;
    }

    public void createBlade(ushort aId, BladeType aType, BladeDesc aDesc)
    {
        new Blade(aId, aType, aDesc);
    }

    public void Update(float aDeltaTime)
    {
        if (mGameOver)
        {
            return;
        }
        mTime += aDeltaTime;
        Game.mGame.mGameRecorder.Frame(mTime, this);
        for (ExecuteLayer lLayer = ExecuteLayer.Layer0; lLayer < ExecuteLayer.LayerMax; lLayer++)
        {
            // A snapshot, since updates can add or remove objects; once mGameOver is set during
            // the frame, the remaining objects are skipped.
            foreach (StageObject lObject in mObjects.ToArray())
            {
                if (lObject.mExecuteLayer == lLayer && !mGameOver)
                {
                    lObject.Update(aDeltaTime);
                }
            }
        }
    }

    // A touch beginning goes to the topmost object that takes it
    public void inputDone(InputData aInputData)
    {
        if (mGameOver)
        {
            return;
        }
        if (aInputData.mTouchEvent == TouchEvent.Cancel)
        {
            mTouches.Remove(aInputData.mFinger);
        }
        else
        {
            // Positions are stored before objects see the event, so blade updates test the newest
            // finger positions.
            mTouches[aInputData.mFinger] = aInputData.mPos;
        }
        foreach (StageObject lObject in mObjects.ToArray())
        {
            if (lObject.OnTouch(aInputData) || mGameOver)
            {
                break;
            }
        }
    }

    public void CutFinger(int aFinger)
    {
        // The finger must be in mTouches; Blade passes keys taken from GetTouches.
        VectF lPos = mTouches[aFinger];
        mBloodParticle = new GameObject("BloodParticle");
        mBloodParticle.transform.position = new Vector3(lPos.mX, lPos.mY);
        mBloodyFinger = new GameObject("BloodyFinger" + aFinger);
        mBloodyFinger.transform.position = mBloodParticle.transform.position;
        Sfx.PlaySfx("Cut");
        End(false);
    }

    public void CheckSolved()
    {
        // Objects that are not FinalButtons pass the test, so a stage with no FinalButton ends
        // solved at the first check.
        if (mObjects.TrueForAll(o => !(o is FinalButton) || ((FinalButton)o).IsDone()))
        {
            End(true);
        }
    }

    void End(bool aSolved)
    {
        mGameOver = true;
        // The cut flag is true only when CutFinger made a bloody finger in this game.
        Game.mGame.StageEnded(aSolved, mBloodyFinger != null);
    }

    public void EarlyQuit()
    {
        if (!mGameOver)
        {
            End(false);
        }
    }

    public void DestroyBloodParticle()
    {
        Object.Destroy(mBloodParticle);
    }

    public void KillBloodyFinger()
    {
        Object.Destroy(mBloodyFinger);
    }
}
