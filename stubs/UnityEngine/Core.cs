// Stand-in for Unity's UnityEngine (not Unity): maths, input, screen, application, saved prefs, sound and animation records.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float aX, float aY) { x = aX; y = aY; }
        public static Vector2 operator +(Vector2 aA, Vector2 aB) => new Vector2(aA.x + aB.x, aA.y + aB.y);
        public static Vector2 operator -(Vector2 aA, Vector2 aB) => new Vector2(aA.x - aB.x, aA.y - aB.y);
        public static Vector2 operator *(Vector2 aA, float aB) => new Vector2(aA.x * aB, aA.y * aB);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float aX, float aY, float aZ = 0) { x = aX; y = aY; z = aZ; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float aR, float aG, float aB, float aA = 1) { r = aR; g = aG; b = aB; a = aA; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class Mathf
    {
        public static float Max(float aA, float aB) => Math.Max(aA, aB);
        public static int Max(int aA, int aB) => Math.Max(aA, aB);
        public static float Min(float aA, float aB) => Math.Min(aA, aB);
        public static float Pow(float aValue, float aPower) => MathF.Pow(aValue, aPower);
        public static int CeilToInt(float aValue) => (int)MathF.Ceiling(aValue);
    }

    public static class Random
    {
        static readonly System.Random mRandom = new System.Random();
        public static int Range(int aMin, int aMax) => aMax <= aMin ? aMin : mRandom.Next(aMin, aMax);
        public static float Range(float aMin, float aMax) => aMin + (float)mRandom.NextDouble() * (aMax - aMin);
    }

    public static class Debug
    {
        public static void Log(object aMessage) => Console.WriteLine(aMessage);
        public static void LogWarning(object aMessage) => Console.WriteLine("Warning: " + aMessage);
        public static void LogError(object aMessage) => Console.Error.WriteLine("Error: " + aMessage);
        public static void LogException(Exception aException) => Console.Error.WriteLine("Exception: " + aException);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum SystemLanguage { English }
    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, whereas Unity reports the real screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub gives the machine name, whereas Unity gives the device's model.
        /// </summary>
        public static string deviceModel => Environment.MachineName;
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    // The host sets the touches and the keys pressed this frame.
    public static class Input
    {
        public static readonly List<Touch> mTouches = new List<Touch>();
        public static readonly HashSet<KeyCode> mKeysDown = new HashSet<KeyCode>();
        public static int touchCount => mTouches.Count;
        public static Touch GetTouch(int aIndex) => mTouches[aIndex];
        public static bool GetKeyDown(KeyCode aKey) => mKeysDown.Contains(aKey);
    }

    public static class Application
    {
        public static string persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always LinuxPlayer and English in this stub, whereas Unity reports the actual platform
        /// and system language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static string mLastURL;
        public static bool mQuit;

        /// <summary>
        /// Only records and prints the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string aURL)
        {
            mLastURL = aURL;
            Console.WriteLine("OpenURL: " + aURL);
        }

        /// <summary>
        /// Only sets a flag here, whereas Unity quits the player.
        /// </summary>
        public static void Quit() => mQuit = true;
    }

    // Kept in a file under persistentDataPath, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> mValues;
        static string mFile;

        static Dictionary<string, string> Values()
        {
            string lFile = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (mFile != lFile)
            {
                mFile = lFile;
                mValues = File.Exists(lFile) ? File.ReadAllLines(lFile).Select(l => l.Split('\t')).ToDictionary(l => l[0], l => Uri.UnescapeDataString(l[1])) : new Dictionary<string, string>();
            }
            return mValues;
        }

        /// <summary>
        /// Every set writes the file in this stub, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string aKey, string aValue)
        {
            Values()[aKey] = aValue ?? "";
            Save();
        }

        public static void Save()
        {
            Values();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(mFile, mValues.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
        }

        public static bool HasKey(string aKey) => Values().ContainsKey(aKey);
        public static void DeleteKey(string aKey) { Values().Remove(aKey); Save(); }
        public static string GetString(string aKey, string aDefault = "") => Values().TryGetValue(aKey, out string lValue) ? lValue : aDefault;
        public static int GetInt(string aKey, int aDefault = 0) => int.TryParse(GetString(aKey), out int lValue) ? lValue : aDefault;
        public static float GetFloat(string aKey, float aDefault = 0) => float.TryParse(GetString(aKey), System.Globalization.CultureInfo.InvariantCulture, out float lValue) ? lValue : aDefault;
        public static void SetString(string aKey, string aValue) => Set(aKey, aValue);
        public static void SetInt(string aKey, int aValue) => Set(aKey, aValue.ToString());
        public static void SetFloat(string aKey, float aValue) => Set(aKey, aValue.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
    }

    public class ExecuteInEditMode : Attribute { }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type aType) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string aHeader) { }
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int aMinLines, int aMaxLines) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float aHeight) { }
    }

    // Named placeholders: no picture, no sound.
    public class Sprite : Object
    {
        public Sprite(string aName) { name = aName; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string aName) { name = aName; }
    }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool loop, isPlaying;
        public AudioClip mLastOneShot;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Only records the clip here and ignores the volume, whereas Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip aClip, float aVolume = 1) => mLastOneShot = aClip;
    }

    public class Camera : MonoBehaviour
    {
    }

    public class Animation : MonoBehaviour
    {
        public string mLastPlayed;
        /// <summary>
        /// Always returns true here, whereas Unity returns false when the clip cannot be played.
        /// </summary>
        public bool Play(string aClip) { mLastPlayed = aClip; return true; }
    }

    // Keeps the last trigger and the bools (a bool the scene binds to an object shows or hides it); plays the events the scene gives it (trigger null: on entry).
    public class Animator : MonoBehaviour
    {
        public string mLastTrigger;
        public Dictionary<string, bool> mBools = new Dictionary<string, bool>();
        public Dictionary<string, GameObject> mBoolObjects = new Dictionary<string, GameObject>();
        public List<(string aTrigger, float aDelay, string aMethod)> mEvents = new List<(string, float, string)>();

        internal override Component Copy()
        {
            var lCopy = (Animator)base.Copy();
            lCopy.mBools = new Dictionary<string, bool>(mBools);
            return lCopy;
        }

        void OnEnable() => Play(null);

        public void SetTrigger(string aTrigger)
        {
            mLastTrigger = aTrigger;
            Play(aTrigger);
        }

        public void SetBool(string aName, bool aValue)
        {
            mBools[aName] = aValue;
            if (mBoolObjects.TryGetValue(aName, out GameObject lObject))
            {
                lObject.SetActive(aValue);
            }
        }

        public bool GetBool(string aName) => mBools.TryGetValue(aName, out bool lValue) && lValue;

        void Play(string aTrigger)
        {
            foreach (var lEvent in mEvents.Where(e => e.aTrigger == aTrigger))
            {
                PlayerLoop.After(this, lEvent.aDelay, () => gameObject.SendMessage(lEvent.aMethod));
            }
        }
    }
}
