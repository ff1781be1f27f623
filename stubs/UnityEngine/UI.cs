// Stand-in for Unity's UI, events, event system, scenes and analytics (not Unity): what the scripts call, recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : MonoBehaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction aCall) => mListeners.Add(aCall);

        public void RemoveListener(UnityAction aCall) => mListeners.Remove(aCall);

        public void Invoke()
        {
            foreach (UnityAction lCall in mListeners.ToArray())
            {
                lCall();
            }
        }

        // The copy's own listeners; a call on an object of the copied hierarchy goes to its copy.
        internal UnityEvent Copy(Dictionary<object, object> aMap)
        {
            var lCopy = (UnityEvent)MemberwiseClone();
            lCopy.mListeners = mListeners.Select(l => l.Target != null && aMap.TryGetValue(l.Target, out object lTarget)
                ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), lTarget, l.Method) : l).ToList();
            return lCopy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public float lineSpacing = 1;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition = 1;
    }

    public class LayoutGroup : MonoBehaviour
    {
    }

    public class ContentSizeFitter : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public int pixelDragThreshold = 10;
    }
}

namespace UnityEngine.SceneManagement
{
    // Drops the scene's objects at the end of the frame and has the host build the scene asked for.
    public static class SceneManager
    {
        public static Action<int> mBuildScene;
        static int mPending = -1;

        public static void LoadScene(int aScene) => mPending = aScene;

        internal static void LoadPending()
        {
            if (mPending < 0)
            {
                return;
            }
            int lScene = mPending;
            mPending = -1;
            foreach (GameObject lObject in GameObject.mAll.Where(o => o.transform.parent == null).ToArray())
            {
                lObject.DestroyNow();
            }
            mBuildScene?.Invoke(lScene);
        }
    }
}

namespace UnityEngine.Analytics
{
    // Stand-in for the analytics service: prints the event.
    public static class Analytics
    {
        /// <summary>
        /// Returns nothing and only prints; Unity's CustomEvent returns an AnalyticsResult and
        /// sends the event to the service.
        /// </summary>
        public static void CustomEvent(string aName, IDictionary<string, object> aData)
        {
            Console.WriteLine("Analytics: " + aName + " " + string.Join(", ", aData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
