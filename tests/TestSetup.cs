using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The shared clean world: preferences file, engine, the game's and the sign-in stand-in's static state, the captured log; input and lookups.</summary>
static class World
{
    public static StringWriter Log;

    /// <summary>A clean start on a fresh preferences file.</summary>
    public static void Clean(bool boot = false)
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS_FILE", Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N") + ".prefs"));
        Restart(boot);
    }

    /// <summary>A restart on the same preferences file (the engine reloads it); static state forgotten, no sign-in account.</summary>
    public static void Restart(bool boot = false)
    {
        Forget(typeof(UserPreferencesContext), "currentContext");
        Forget(typeof(UserProgressionContext), "currentContext", "knownContextNames");
        Forget(typeof(NotificationCenter), "defaultCenter");
        Forget(typeof(FacebookAndroid), "account");
        Forget(typeof(FacebookManager), "loginSucceededEvent", "loginFailedEvent");
        ((Queue<Action>)typeof(FacebookManager).GetField("pending", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", null);
        EngineHost.Log = Log = new StringWriter();
        EngineHost.Reset();
        UnityEngine.Random.seed = 1;
        if (boot)
            ExampleGame.Boot();
    }

    static void Forget(Type type, params string[] fields)
    {
        foreach (var field in fields)
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    /// <summary>The example booted (or restarted), a key skipping the splash logos: the title screen shows.</summary>
    public static void ToTitle(bool restart = false)
    {
        if (restart)
            Restart(boot: true);
        else
            Clean(boot: true);
        Run("frames 3", "key Space", "frames 30");
    }

    /// <summary>The example booted, then Level1 loaded with that control and difficulty.</summary>
    public static PlayerController Level(LevelConfiguration.ControlSetting control = LevelConfiguration.ControlSetting.Touch,
        LevelConfiguration.DifficultySetting difficulty = LevelConfiguration.DifficultySetting.Easy)
    {
        Clean(boot: true);
        EngineHost.Frames(2);
        UserPreferencesContext.CurrentContext.ControlSetting = control;
        UserPreferencesContext.CurrentContext.LevelDifficultySetting = difficulty;
        UserPreferencesContext.CurrentContext.LevelName = "Level1";
        AppController.SharedAppController.LoadLevel();
        EngineHost.Frames(3);
        var player = GameObject.FindWithTag("Player");
        return player == null ? null : player.GetComponent<PlayerController>();
    }

    /// <summary>Builds objects as a scene does: Awake runs after the builder has set every field.</summary>
    public static void Scene(Action build)
    {
        EngineHost.RegisterScene("Test", build);
        EngineHost.LoadScene("Test");
    }

    public static void Run(params string[] lines)
    {
        foreach (var line in lines)
            Commands.Execute(line);
    }

    /// <summary>The log written since the last call.</summary>
    public static string Since()
    {
        var text = Log.ToString();
        Log.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>Log lines starting with that text.</summary>
    public static int Count(string line)
    {
        return Log.ToString().Split('\n').Count(l => l.StartsWith(line));
    }

    /// <summary>The active object of that name on the screen whose root has that tag.</summary>
    public static GameObject Named(string screenTag, string name)
    {
        return EngineHost.SceneObjects.FirstOrDefault(go => go.active && go.name == name && go.transform.root.gameObject.tag == screenTag);
    }

    public static void Tap(string screenTag, string name)
    {
        var p = Named(screenTag, name).transform.position;
        Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y));
    }

    public static IEnumerable<T> All<T>() where T : Component
    {
        return EngineHost.SceneObjects.Where(go => go != null && go.active).Select(go => go.GetComponent<T>()).Where(c => c != null);
    }

    public static T Find<T>() where T : Component { return All<T>().FirstOrDefault(); }

    /// <summary>Frames until done (a short real sleep each frame when waiting for the network); false if it never is.</summary>
    public static bool Until(Func<bool> done, int frames = 300, int sleepMs = 0)
    {
        for (var i = 0; i < frames && !done(); i++)
        {
            EngineHost.Step();
            if (sleepMs > 0)
                Thread.Sleep(sleepMs);
        }
        return done();
    }
}
