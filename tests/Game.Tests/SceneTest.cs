using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene 0 anew, its PlayerPrefs and replays in a folder of its own
public abstract class SceneTest
{
    protected static readonly GameServer mServer;
    protected readonly StringWriter mErrors = new StringWriter();

    // The game server stand-in on a free loopback port, before the game reads GAME_SERVER_URL
    static SceneTest()
    {
        System.Net.Sockets.TcpListener lFree = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        lFree.Start();
        int lPort = ((System.Net.IPEndPoint)lFree.LocalEndpoint).Port;
        lFree.Stop();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + lPort + "/");
        mServer = new GameServer(lPort, Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Levels"));
        mServer.Start();
    }

    protected SceneTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        // The invariant culture gives the same decimal point on every machine, e.g. 65.5 is never
        // written 65,5.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        Input.mTouches.Clear();
        MaskHide.inProgress = false;
        Console.SetError(mErrors);
        // FirstTimePlaying = 1 skips the intro; TheIntroPlaysOnTheFirstStartOnly deletes the key
        // to see it.
        PlayerPrefs.SetInt("FirstTimePlaying", 1);
        SceneManager.mBuildScene = Scene.Build;
        // LoadScene only records the pending scene; the frames that follow build it.
        SceneManager.LoadScene(0);
        Program.Frame();
        Program.Frame();
    }

    protected static GameObject Find(string aName, int aNth = 1)
    {
        // aNth counts from 1; a missing object gives null, on which Text throws a
        // NullReferenceException.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == aName).Skip(aNth - 1).FirstOrDefault()?.gameObject;
    }

    protected static string Text(string aName, int aNth = 1)
    {
        return Find(aName, aNth).GetComponent<UnityEngine.UI.Text>().text;
    }

    protected static void Run(params string[] aCommands)
    {
        foreach (string lCommand in aCommands)
        {
            Program.Run(lCommand);
        }
    }
}
