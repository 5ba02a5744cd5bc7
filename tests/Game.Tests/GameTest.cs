using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new install would: an empty data folder, the shipped
/// device file, the host's scene builders and a fixed random seed.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Log = new StringWriter();
    readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Reset();
        Host.Output = Log;
        Host.DataPath = dataFolder;
        UnityEngine.Random.Override = null;
        UnityEngine.Random.InitState(1);
        Advertisement.NextResult = ShowResult.Finished;
        Android.Device.DeviceFile = Path.Combine(AppContext.BaseDirectory, "device.json");
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        Host.Reset();
        Host.Output = Console.Out;
        Directory.Delete(dataFolder, true);
    }

    /// <summary>Starts at the title, as the host does, and runs its first frames.</summary>
    protected void Start()
    {
        Host.LoadScene("entry");
        Host.Run(0.5f);
    }

    /// <summary>Loads a scene with the title's music and analytics already there, as after a start.</summary>
    protected void Load(string scene)
    {
        Scenes.Persistent();
        Host.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>A user who accepted the terms and finished the tutorial, started on the main screen.</summary>
    protected void StartOnMain()
    {
        RegisterUtility.Activate();
        TutorialSaveData.SetFinishedTutorial();
        Start();
        Do("click Canvas/button");
        Host.Run(1f);
        Assert.Equal("main", Host.CurrentScene);
    }

    /// <summary>Runs typed host commands, one a line.</summary>
    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(Program.Command(command.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
        }
    }

    protected static T Find<T>(string path, int index = 0) where T : Component
    {
        return Program.Find<T>(path, index, _ => true);
    }

    protected static string TextAt(string path) { return Find<Text>(path).text; }

    protected static bool IsActive(string path)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => Program.PathOf(t) == path);
    }

    protected static T Field<T>(object target, string field) { return SceneBuilder.Get<T>(target, field); }

    protected int Count(string line) { return Log.ToString().Split('\n').Count(l => l.Contains(line)); }
}
