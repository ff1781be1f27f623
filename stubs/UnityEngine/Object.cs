// Stand-in for Unity's UnityEngine (not Unity): objects, components, the life cycle and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;
        public string name { get; set; }

        public static bool operator ==(Object aA, Object aB) => aA is null || aA.mDestroyed ? aB is null || aB.mDestroyed : ReferenceEquals(aA, aB);
        public static bool operator !=(Object aA, Object aB) => !(aA == aB);
        public static implicit operator bool(Object aObject) => aObject != null;
        public override bool Equals(object aOther) => aOther is Object lOther ? this == lOther : aOther == null && mDestroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T aOriginal) where T : Object => Instantiate(aOriginal, null, false);
        /// <summary>
        /// Position and rotation are ignored here, while Unity places the copy at them.
        /// </summary>
        public static T Instantiate<T>(T aOriginal, Vector3 aPosition, Quaternion aRotation, Transform aParent) where T : Object => Instantiate(aOriginal, aParent, false);

        public static T Instantiate<T>(T aOriginal, Transform aParent, bool aWorldPositionStays) where T : Object
        {
            // Only GameObjects and components can be copied here; Unity's Instantiate also copies
            // other objects such as ScriptableObject assets.
            GameObject lSource = aOriginal as GameObject ?? (aOriginal as Component).gameObject;
            var lMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject lCopy = lSource.Copy(lMap);
            lCopy.name = lSource.name + "(Clone)";
            foreach (object lNew in new List<object>(lMap.Values))
            {
                Remap(lNew, lMap);
            }
            // The third argument is ignored here; Unity uses it to choose whether the copy keeps
            // its world position.
            lCopy.transform.SetParent(aParent);
            return (T)lMap[aOriginal];
        }

        // Points references into the copied hierarchy at the copies; each copy gets its own events.
        static void Remap(object aObject, Dictionary<object, object> aMap)
        {
            for (Type lType = aObject.GetType(); lType != typeof(Object); lType = lType.BaseType)
            {
                foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object lValue = lField.GetValue(aObject);
                    if (lValue is Object && aMap.TryGetValue(lValue, out object lMapped))
                    {
                        lField.SetValue(aObject, lMapped);
                    }
                    else if (lValue is Events.UnityEvent lEvent)
                    {
                        lField.SetValue(aObject, lEvent.Copy(aMap));
                    }
                    else if (lValue is Object[] lArray)
                    {
                        var lNew = (Object[])lArray.Clone();
                        for (int i = 0; i < lNew.Length; i++)
                        {
                            if (lNew[i] is not null && aMap.TryGetValue(lNew[i], out object lItem))
                            {
                                lNew[i] = (Object)lItem;
                            }
                        }
                        lField.SetValue(aObject, lNew);
                    }
                }
            }
        }

        // The components of the active objects, in the order the objects were made
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.mAll.Where(o => o.activeInHierarchy).SelectMany(o => o.mComponents.OfType<T>()).ToArray();
        }

        public static void Destroy(Object aObject)
        {
            if (aObject != null)
            {
                PlayerLoop.mToDestroy.Add(aObject);
            }
        }

        internal virtual void DestroyNow()
        {
            mDestroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> mAll = new List<GameObject>();
        internal List<Component> mComponents = new List<Component>();
        bool mActiveSelf = true;

        public GameObject(string aName = "GameObject")
        {
            name = aName;
            mAll.Add(this);
            // Unity gives a new GameObject a plain Transform unless a UI component asks for a
            // RectTransform.
            AddComponent<RectTransform>();
        }

        public Transform transform => (Transform)mComponents[0];
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && !mDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool aActive)
        {
            mActiveSelf = aActive;
            Refresh();
        }

        public T GetComponent<T>()
        {
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T lFound)
                {
                    return lFound;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            T lFound = GetComponent<T>();
            for (int i = 0; lFound == null && i < transform.childCount; i++)
            {
                lFound = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return lFound;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T lComponent = new T();
            lComponent.gameObject = this;
            mComponents.Add(lComponent);
            (lComponent as MonoBehaviour)?.Register();
            Refresh();
            return lComponent;
        }

        // Calls the named method on every script of the object (what an animation event does).
        public void SendMessage(string aMethod)
        {
            foreach (Component lComponent in mComponents.ToArray())
            {
                (lComponent as MonoBehaviour)?.Call(aMethod);
            }
        }

        // Wakes or sleeps the scripts of the hierarchy as its activity changed.
        internal void Refresh()
        {
            foreach (Component lComponent in mComponents.ToArray())
            {
                (lComponent as MonoBehaviour)?.Refresh();
            }
            foreach (Transform lChild in transform.mChildren.ToArray())
            {
                lChild.gameObject.Refresh();
            }
        }

        internal GameObject Copy(Dictionary<object, object> aMap)
        {
            var lCopy = (GameObject)MemberwiseClone();
            aMap[this] = lCopy;
            mAll.Add(lCopy);
            lCopy.mComponents = new List<Component>();
            foreach (Component lComponent in mComponents)
            {
                Component lNew = lComponent.Copy();
                lNew.gameObject = lCopy;
                lCopy.mComponents.Add(lNew);
                aMap[lComponent] = lNew;
            }
            lCopy.transform.mParent = null;
            lCopy.transform.mChildren = new List<Transform>();
            foreach (Transform lChild in transform.mChildren)
            {
                Transform lNewChild = lChild.gameObject.Copy(aMap).transform;
                lNewChild.mParent = lCopy.transform;
                lCopy.transform.mChildren.Add(lNewChild);
            }
            return lCopy;
        }

        // As Unity does, the whole hierarchy is disabled (OnDisable) before anything in it is destroyed
        internal override void DestroyNow()
        {
            SetActive(false);
            foreach (Transform lChild in transform.mChildren.ToArray())
            {
                lChild.gameObject.DestroyNow();
            }
            transform.parent?.mChildren.Remove(transform);
            for (int i = mComponents.Count - 1; i >= 0; i--)
            {
                mComponents[i].DestroyNow();
            }
            mAll.Remove(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();

        internal override void DestroyNow()
        {
            gameObject.mComponents.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get => mEnabled;
            set { mEnabled = value; (this as MonoBehaviour)?.Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> mAll = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> mMethods = new Dictionary<(Type, string), MethodInfo>();
        bool mAwoken, mLive;
        internal bool mStarted;

        internal bool IsLive => mLive;

        internal void Register() => mAll.Add(this);

        internal override Component Copy()
        {
            var lCopy = (MonoBehaviour)base.Copy();
            lCopy.mAwoken = lCopy.mLive = lCopy.mStarted = false;
            lCopy.Register();
            return lCopy;
        }

        internal void Refresh()
        {
            bool lActive = gameObject.activeInHierarchy;
            if (lActive && !mAwoken)
            {
                mAwoken = true;
                Call("Awake");
            }
            bool lLive = lActive && enabled && !mDestroyed;
            if (lLive != mLive)
            {
                mLive = lLive;
                Call(mLive ? "OnEnable" : "OnDisable");
            }
        }

        internal override void DestroyNow()
        {
            if (mLive)
            {
                mLive = false;
                Call("OnDisable");
            }
            if (mAwoken)
            {
                Call("OnDestroy");
            }
            mAll.Remove(this);
            PlayerLoop.Forget(this);
            base.DestroyNow();
        }

        internal object Call(string aMethod, params object[] aArgs)
        {
            var lKey = (GetType(), aMethod);
            if (!mMethods.TryGetValue(lKey, out MethodInfo lMethod))
            {
                for (Type lType = GetType(); lMethod == null && lType != null; lType = lType.BaseType)
                {
                    lMethod = lType.GetMethod(aMethod, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }
                mMethods[lKey] = lMethod;
            }
            if (lMethod == null)
            {
                return null;
            }
            try
            {
                return lMethod.Invoke(this, lMethod.GetParameters().Length == 0 ? null : aArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        public Coroutine StartCoroutine(IEnumerator aRoutine) => PlayerLoop.Start(this, aRoutine);
        public void StopAllCoroutines() => PlayerLoop.Forget(this, false);
        public void Invoke(string aMethod, float aDelay) => PlayerLoop.After(this, aDelay, () => Call(aMethod));
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        /// <summary>
        /// A plain stored value, not worked out from the parents as Unity's world position is.
        /// </summary>
        public Vector3 position { get; set; }
        public Transform parent { get => mParent; set => SetParent(value); }
        public int childCount => mChildren.Count;
        public Transform GetChild(int aIndex) => mChildren[aIndex];
        public int GetSiblingIndex() => mParent == null ? 0 : mParent.mChildren.IndexOf(this);

        public void SetSiblingIndex(int aIndex)
        {
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Math.Clamp(aIndex, 0, mParent.mChildren.Count), this);
        }

        /// <summary>
        /// aWorldPositionStays is ignored, since no local position is kept; in Unity true keeps the
        /// world position and false keeps the local one.
        /// </summary>
        public void SetParent(Transform aParent, bool aWorldPositionStays = true)
        {
            mParent?.mChildren.Remove(this);
            mParent = aParent;
            aParent?.mChildren.Add(this);
            gameObject.Refresh();
        }
    }

    // Every object here has a RectTransform, its pivot in the centre.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Worked from the centre pivot alone: anchorMax is never read and there is no anchorMin,
        /// whereas Unity measures these offsets from the anchors.
        /// </summary>
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta * 0.5f;
            set { Vector2 lDelta = value - offsetMin; sizeDelta -= lDelta; anchoredPosition += lDelta * 0.5f; }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta * 0.5f;
            set { Vector2 lDelta = value - offsetMax; sizeDelta += lDelta; anchoredPosition += lDelta * 0.5f; }
        }
    }
}
