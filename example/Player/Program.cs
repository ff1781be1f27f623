// The host's part (Unity's place): builds scene 0, runs frames and reads typed commands on stdin.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame is a sixtieth of a second; every Frame call steps the player loop by this much,
    /// and the wait command turns seconds into a count of these frames.
    /// </summary>
    public const float mFrame = 1f / 60;

    // --debug: not a release build (the FPS counter shows); GAME_SERVER_URL: else the stand-in's port 8080
    public static void Main(string[] aArgs)
    {
        // Only an argument exactly equal to --debug matters, in any position; all other arguments
        // are ignored.
        MainUI.mIsReleaseVersion = !aArgs.Contains("--debug");
        // The game server is the stand-in on this machine, never the address written in WWWConnection
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/");
        // Invariant culture makes float.Parse read 0.5 in commands and makes printed floats use a
        // point, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.mBuildScene = Scene.Build;
        Scene.Build(0);
        // One frame is stepped right after scene 0 is built, so the scene has run once before the
        // first command is read.
        Frame();
        string lLine;
        // Reading stops on quit or at the end of input, where ReadLine gives null.
        while (!Application.mQuit && (lLine = Console.ReadLine()) != null)
        {
            // Echoing each command keeps the output a transcript in which every printout follows
            // the command that caused it.
            Console.WriteLine("> " + lLine);
            Run(lLine);
        }
    }

    // click NAME [N], touch/move F X Y, lift F, key NAME, wait SECONDS, pause, resume, show, quit
    public static void Run(string aCommand)
    {
        // Empty entries are dropped, so repeated spaces are harmless, and a blank line returns
        // without stepping a frame.
        string[] lWords = aCommand.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (lWords.Length == 0)
        {
            return;
        }
        switch (lWords[0])
        {
            // Commands that end in break get one frame from the Frame call at the end, including a
            // click that found no button; show, quit and unknown words return without a frame.
            // Missing words or unparsable numbers throw out of Run.
            case "click": Click(lWords[1], lWords.Length > 2 ? int.Parse(lWords[2]) : 1); break;
            case "touch": SetTouch(int.Parse(lWords[1]), TouchPhase.Began, float.Parse(lWords[2]), float.Parse(lWords[3])); break;
            case "move": SetTouch(int.Parse(lWords[1]), TouchPhase.Moved, float.Parse(lWords[2]), float.Parse(lWords[3])); break;
            // Lift keeps the position the touch already had, so no coordinates are needed.
            case "lift": SetTouch(int.Parse(lWords[1]), TouchPhase.Ended, 0, 0); break;
            case "key": Input.mKeysDown.Add(Enum.Parse<KeyCode>(lWords[1])); break;
            case "wait":
                // The loop runs one frame fewer than the rounded count because the Frame at the
                // end of Run adds the last one: wait 1 gives 60, so 59 here plus 1; wait 0 still
                // steps one frame.
                for (int i = (int)Math.Round(float.Parse(lWords[1]) / mFrame); i > 1; i--)
                {
                    Frame();
                }
                break;
            case "pause": PlayerLoop.Pause(true); break;
            case "resume": PlayerLoop.Pause(false); break;
            case "show":
                // Only parentless transforms start a walk; Show descends into the children itself.
                foreach (Transform lRoot in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                {
                    Show(lRoot, "");
                }
                // Show only prints and returns before Frame, so inspecting the scene never
                // advances time.
                return;
            case "quit": Application.Quit(); return;
            default: Console.WriteLine("Unknown command: " + lWords[0]); return;
        }
        Frame();
    }

    public static void Frame()
    {
        PlayerLoop.Step(mFrame);
        // Walking backwards lets RemoveAt drop entries without shifting ones not yet visited.
        for (int i = Input.mTouches.Count - 1; i >= 0; i--)
        {
            Touch lTouch = Input.mTouches[i];
            lTouch.phase = TouchPhase.Stationary;
            // The test reads the stored phase, not lTouch, whose phase was just overwritten.
            // Touches that ended in this step and click touches with finger -1 are dropped; all
            // others stay as Stationary, so Began or Moved is seen for one step only.
            if (Input.mTouches[i].phase == TouchPhase.Ended || lTouch.fingerId < 0)
            {
                Input.mTouches.RemoveAt(i);
            }
            else
            {
                Input.mTouches[i] = lTouch;
            }
        }
    }

    static void SetTouch(int aFinger, TouchPhase aPhase, float aX, float aY)
    {
        // FindIndex gives -1 for a finger not yet held, so touch and move then add a new touch.
        int lIndex = Input.mTouches.FindIndex(t => t.fingerId == aFinger);
        // An Ended touch reuses its stored position; Began and Moved take the given X and Y.
        Touch lTouch = new Touch { fingerId = aFinger, phase = aPhase, position = aPhase == TouchPhase.Ended ? Input.mTouches[lIndex].position : new Vector2(aX, aY) };
        if (lIndex < 0)
        {
            Input.mTouches.Add(lTouch);
        }
        else
        {
            Input.mTouches[lIndex] = lTouch;
        }
    }

    // The Nth active button of that name, if it can be pressed; the press is a touch for that frame (finger -1, at rest)
    static void Click(string aName, int aNth)
    {
        // Only buttons with exactly this name count, and Skip picks the Nth of them: click Quit 2
        // takes the second one found.
        Button lButton = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name == aName).Skip(aNth - 1).FirstOrDefault();
        if (lButton == null || !lButton.interactable)
        {
            Console.WriteLine("No button to click: " + aName);
            return;
        }
        // The finger -1 touch is added before the listeners run, so code reading Input during the
        // click sees a touch in progress; Frame drops it after the next step.
        Input.mTouches.Add(new Touch { fingerId = -1, phase = TouchPhase.Stationary });
        lButton.onClick.Invoke();
    }

    static void Show(Transform aTransform, string aIndent)
    {
        GameObject lObject = aTransform.gameObject;
        string lLine = aIndent + lObject.name;
        Text lText = lObject.GetComponent<Text>();
        Image lImage = lObject.GetComponent<Image>();
        Button lButton = lObject.GetComponent<Button>();
        Animator lAnimator = lObject.GetComponent<Animator>();
        Animation lAnimation = lObject.GetComponent<Animation>();
        // Each part is appended only when its component is present, so plain objects print just
        // their indented name; line breaks in text are printed as a backslash and n to keep one
        // line per object.
        lLine += lText != null && lText.enabled ? " \"" + lText.text.Replace("\n", "\\n") + "\"" : "";
        lLine += lImage != null && lImage.sprite != null ? " [" + lImage.sprite.name + "]" : "";
        lLine += lImage != null && !lImage.color.Equals(Color.white) ? " " + lImage.color : "";
        lLine += lButton != null ? (lButton.interactable ? " (button)" : " (button, off)") : "";
        lLine += lAnimator != null ? " {" + lAnimator.mLastTrigger + string.Concat(lAnimator.mBools.Select(p => " " + p.Key + "=" + p.Value)) + "}" : "";
        lLine += lAnimation != null ? " {" + lAnimation.mLastPlayed + "}" : "";
        // Every AudioSource in the scene is scanned, and only those on this object that are
        // playing print their clip name and volume.
        lLine += string.Concat(UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.gameObject == lObject && s.isPlaying).Select(s => " <" + s.clip?.name + " " + s.volume + ">"));
        // Only x and y are printed, and an object at 0, 0 prints no position.
        lLine += aTransform.position.x != 0 || aTransform.position.y != 0 ? " at (" + aTransform.position.x + ", " + aTransform.position.y + ")" : "";
        Console.WriteLine(lLine);
        for (int i = 0; i < aTransform.childCount; i++)
        {
            // An inactive child is skipped together with its whole subtree.
            if (aTransform.GetChild(i).gameObject.activeSelf)
            {
                Show(aTransform.GetChild(i), aIndent + "  ");
            }
        }
    }
}
