/*
 * Records every touch of a live stage with its time, or replays a stored run's samples in time
 * order, and keeps runs as flat binary data. SetPlayBack only arms a mode, and the next StartStage
 * turns it into the stage's mode. StartStage then picks the source: a fresh recording list, the
 * run already in memory, or the stage's replay file, which also becomes the run in memory. Frame,
 * called with a rising stage time, hands each sample to the callback. SaveReplay and SetLastRun
 * convert between the run in memory and the byte form that Load reads.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// One touch sample of a stage
public class InputData
{
    public InputData(float aTime, int aFinger, TouchEvent aTouchEvent, VectF aPos)
    {
        mTime = aTime;
        mFinger = aFinger;
        mTouchEvent = aTouchEvent;
        mPos = aPos;
    }

    public float mTime;
    public int mFinger;
    public TouchEvent mTouchEvent;
    public VectF mPos;
}

// Records each live run and plays a run back (the last one, or a stage's replay file)
public class GameRecorder
{
    /// <summary>
    /// Set by ReplayManager.Play to the listing of the downloaded replay being played.
    /// </summary>
    public ReplayInfo replayOrigine;

    /// <summary>
    /// The run SaveReplay writes: the one being recorded, or the run last loaded from bytes or from
    /// a file.
    /// </summary>
    List<InputData> mLastRun = new List<InputData>();
    List<InputData> mPlayBackRun;
    /// <summary>
    /// Index of the next playback sample to hand out; StartStage resets it to 0.
    /// </summary>
    int mPlayBackPos;
    /// <summary>
    /// mPlayBack is the current stage's mode. mArmed and mArmedLast are the request for the next
    /// StartStage.
    /// </summary>
    bool mPlayBack;
    bool mArmed;
    bool mArmedLast;

    public static string GetReplayPath(string aStage)
    {
        // For example, stage "S1" gives persistentDataPath/Replays/S1.rep.
        return Path.Combine(Application.persistentDataPath, "Replays", aStage + ".rep");
    }

    public bool IsPlayBack()
    {
        return mPlayBack;
    }

    // Arms the next stage's playback (aLast: the run in memory, else the stage's replay file)
    public void SetPlayBack(bool aPlayBack, bool aLast)
    {
        // A call in mid-stage does not change the current stage's mode.
        mArmed = aPlayBack;
        mArmedLast = aLast;
    }

    public void StopReplay()
    {
        // The run in memory is kept, so a later playback armed with aLast still has it. Frame
        // reads live touches again from the next call.
        mPlayBack = false;
        mPlayBackRun = null;
    }

    public void StartStage(string aStage)
    {
        // The arming is used up by one stage, so the stage after it records unless armed again.
        mPlayBack = mArmed;
        mArmed = false;
        mPlayBackPos = 0;
        if (!mPlayBack)
        {
            // A new list rather than Clear, so a list that playback still refers to is not
            // emptied.
            mLastRun = new List<InputData>();
        }
        else if (mArmedLast)
        {
            mPlayBackRun = mLastRun;
        }
        else
        {
            // File.ReadAllBytes throws if the stage has no replay file.
            mPlayBackRun = mLastRun = Load(File.ReadAllBytes(GetReplayPath(aStage)));
        }
    }

    // The stage's input up to aTime: the live touches (recorded) or the played back ones
    public void Frame(float aTime, InputDataCallback aCallback)
    {
        // Hands out, in list order, every sample with a time up to aTime. With samples at 0.1, 0.2
        // and 0.5, Frame(0.3) gives the first two and leaves the position at 2, and Frame(0.6)
        // then gives the third. Order relies on the stored times not decreasing.
        while (mPlayBack && mPlayBackRun != null && mPlayBackPos < mPlayBackRun.Count && mPlayBackRun[mPlayBackPos].mTime <= aTime)
        {
            aCallback.inputDone(mPlayBackRun[mPlayBackPos++]);
        }
        for (int i = 0; !mPlayBack && i < Input.touchCount; i++)
        {
            Touch lTouch = Input.GetTouch(i);
            // A finger held still adds no sample.
            if (lTouch.phase != TouchPhase.Stationary)
            {
                // Began maps to Begin and Moved to Move; both Ended and Canceled become Cancel.
                TouchEvent lEvent = lTouch.phase == TouchPhase.Began ? TouchEvent.Begin : lTouch.phase == TouchPhase.Moved ? TouchEvent.Move : TouchEvent.Cancel;
                // The sample is stamped with the frame's aTime, so all touches of one frame share
                // a time.
                InputData lData = new InputData(aTime, lTouch.fingerId, lEvent, new VectF(lTouch.position.x, lTouch.position.y));
                mLastRun.Add(lData);
                aCallback.inputDone(lData);
            }
        }
    }

    // Writes the last run as the stage's replay; gives its bytes
    public byte[] SaveReplay(string aStage)
    {
        MemoryStream lStream = new MemoryStream();
        BinaryWriter lWriter = new BinaryWriter(lStream);
        foreach (InputData lData in mLastRun)
        {
            // This field order must match the read order in Load.
            lWriter.Write(lData.mTime);
            lWriter.Write(lData.mFinger);
            lWriter.Write((int)lData.mTouchEvent);
            lWriter.Write(lData.mPos.mX);
            lWriter.Write(lData.mPos.mY);
        }
        // Creates the Replays folder before the first write.
        Directory.CreateDirectory(Path.GetDirectoryName(GetReplayPath(aStage)));
        File.WriteAllBytes(GetReplayPath(aStage), lStream.ToArray());
        return lStream.ToArray();
    }

    // A downloaded replay becomes the run in memory
    public void SetLastRun(byte[] aReplay)
    {
        // The loaded run is played only once a StartStage armed with aLast runs.
        mLastRun = Load(aReplay);
    }

    static List<InputData> Load(byte[] aReplay)
    {
        List<InputData> lRun = new List<InputData>();
        BinaryReader lReader = new BinaryReader(new MemoryStream(aReplay));
        // Reads records until the end of the data, so empty bytes give an empty run. A trailing
        // partial record makes the reader throw EndOfStreamException.
        while (lReader.BaseStream.Position < aReplay.Length)
        {
            lRun.Add(new InputData(lReader.ReadSingle(), lReader.ReadInt32(), (TouchEvent)lReader.ReadInt32(), new VectF(lReader.ReadSingle(), lReader.ReadSingle())));
        }
        return lRun;
    }
}
