using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, with the example's scene builders registered and
/// persistentDataPath in a fresh temporary folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Host.Reset();
        Host.DataPath = data;
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        Host.Reset();
        Directory.Delete(data, true);
    }

    /// <summary>Boots as the game does: the logo, then the title (with the run's DataManager; its
    /// ManagerLoader makes the Steam managers), then a scene the test builds; its objects wake
    /// together, as a loaded scene's do.</summary>
    protected static void Boot(string scene, int buildIndex, Action build)
    {
        Host.Load("logo");
        Host.Step();
        Host.Load("title");
        Host.Step();
        Host.Register(scene, buildIndex, build);
        Host.Load(scene);
    }

    /// <summary>No script callback threw or logged an error.</summary>
    protected static void Clean() { Assert.Empty(Host.Errors); }
}
