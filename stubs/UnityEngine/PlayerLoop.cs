// Stand-in for Unity's player loop (not Unity): the frame step the host calls, coroutines, Invoke, timed calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float aSeconds) { mSeconds = aSeconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal Func<bool> mReady;
        internal int mFrame;
        internal bool mDone;
    }

    public static class PlayerLoop
    {
        static readonly List<Coroutine> mRoutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour aOwner, float aTime, Action aCall)> mTimed = new List<(MonoBehaviour, float, Action)>();
        internal static readonly List<Object> mToDestroy = new List<Object>();

        // One frame of aFrameLength seconds: Start, Update, coroutines, Invoke, then what was destroyed and a scene load.
        public static void Step(float aFrameLength)
        {
            Time.Advance(aFrameLength);
            foreach (MonoBehaviour lBehaviour in MonoBehaviour.mAll.ToArray())
            {
                if (lBehaviour.IsLive && !lBehaviour.mStarted)
                {
                    lBehaviour.mStarted = true;
                    lBehaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour lBehaviour in MonoBehaviour.mAll.ToArray())
            {
                if (lBehaviour.IsLive && lBehaviour.mStarted)
                {
                    lBehaviour.Call("Update");
                }
            }
            foreach (Coroutine lRoutine in mRoutines.ToArray())
            {
                if (!lRoutine.mOwner.gameObject.activeInHierarchy)
                {
                    mRoutines.Remove(lRoutine);
                }
                else if (lRoutine.mFrame < Time.frameCount && lRoutine.mReady())
                {
                    Run(lRoutine);
                }
            }
            foreach (var lTimed in mTimed.ToArray())
            {
                if (lTimed.aTime <= Time.time && mTimed.Remove(lTimed))
                {
                    lTimed.aCall();
                }
            }
            EndFrame();
        }

        internal static void EndFrame()
        {
            while (mToDestroy.Count > 0)
            {
                Object lObject = mToDestroy[0];
                mToDestroy.RemoveAt(0);
                if (lObject != null)
                {
                    lObject.DestroyNow();
                }
            }
            Input.mKeysDown.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        // Sends OnApplicationPause to every live script (the host's pause and resume).
        public static void Pause(bool aPause)
        {
            foreach (MonoBehaviour lBehaviour in MonoBehaviour.mAll.ToArray())
            {
                if (lBehaviour.IsLive)
                {
                    lBehaviour.Call("OnApplicationPause", aPause);
                }
            }
        }

        /// <summary>
        /// The routine starts even when its object is inactive, whereas Unity refuses and logs an
        /// error.
        /// </summary>
        internal static Coroutine Start(MonoBehaviour aOwner, IEnumerator aRoutine)
        {
            var lRoutine = new Coroutine { mOwner = aOwner };
            lRoutine.mStack.Push(aRoutine);
            mRoutines.Add(lRoutine);
            Run(lRoutine);
            return lRoutine;
        }

        static void Run(Coroutine aRoutine)
        {
            while (aRoutine.mStack.Count > 0)
            {
                IEnumerator lTop = aRoutine.mStack.Peek();
                bool lMoved;
                try
                {
                    lMoved = lTop.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (!lMoved)
                {
                    aRoutine.mStack.Pop();
                    continue;
                }
                object lYield = lTop.Current;
                if (lYield is IEnumerator lNested)
                {
                    aRoutine.mStack.Push(lNested);
                    continue;
                }
                aRoutine.mFrame = Time.frameCount;
                float lUntil = Time.time + (lYield as WaitForSeconds)?.mSeconds ?? 0;
                aRoutine.mReady = lYield switch
                {
                    WaitForSeconds => () => Time.time >= lUntil,
                    Coroutine lOther => () => lOther.mDone,
                    WWW lCall => () => lCall.isDone,
                    _ => () => true
                };
                return;
            }
            aRoutine.mDone = true;
            mRoutines.Remove(aRoutine);
        }

        internal static void After(MonoBehaviour aOwner, float aDelay, Action aCall) => mTimed.Add((aOwner, Time.time + aDelay, aCall));

        internal static void Forget(MonoBehaviour aOwner, bool aTimedToo = true)
        {
            mRoutines.RemoveAll(r => ReferenceEquals(r.mOwner, aOwner));
            if (aTimedToo)
            {
                mTimed.RemoveAll(t => ReferenceEquals(t.aOwner, aOwner));
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => deltaTime;
        /// <summary>
        /// This follows the stepped game clock in this stub, while Unity's realtimeSinceStartup
        /// follows real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; private set; }

        internal static void Advance(float aFrameLength)
        {
            deltaTime = aFrameLength;
            time += aFrameLength;
            frameCount++;
        }
    }
}
