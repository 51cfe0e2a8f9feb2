using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own PlayerPrefs (its own PERSISTENT_DATA_PATH) and a freshly loaded scene
/// from the example, and sees the log lines the scene writes.
/// </summary>
public abstract class Scene : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "kick-tests", Guid.NewGuid().ToString("N"));

    protected Scene()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string message, string stackTrace, LogType type) { Log.Add(message); }

    protected void Load(string scene) { Host.Load(scene); }

    protected string Run(string command) { return Host.Run(command); }

    protected string Show(string path) { return Host.Show(path); }

    protected static T Find<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

    protected static string Text(string path) { return Find<TMPro.TextMeshProUGUI>(path).text; }

    protected static MetaGame.ProfileManager Profile { get { return Find<MetaGame.MetaGameManager>("Game").ProfileManager; } }

    /// <summary>Completes the first-time flow, so the store fades in and takes input.</summary>
    protected void OpenStore()
    {
        Profile.FTUECompleted = true;
        Run("send Store StoreController.FadeUIIn");
        Run("run 1");
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        foreach (var name in new[] { "DALMEVAN_COHORT", "DALMEVAN_GDPR_APPLICABLE", "DALMEVAN_CROSSPROMO_GAME", "DALMEVAN_NO_FILL", "PLATFORM" })
        {
            Environment.SetEnvironmentVariable(name, null);
        }
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }
}
