// Shared by the tests: a fresh stand-in world for each test, making objects and stepping the loop.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        Host.Reset();
    }

    /// <summary>Fails the test when the game threw inside the loop, where the host only logs it.</summary>
    public void Dispose()
    {
        var thrown = Host.Exceptions.ToArray();
        Host.Reset();
        Assert.Empty(thrown);
    }

    /// <summary>An object whose components get Awake and OnEnable only at Activate, as a loaded scene's do.</summary>
    protected static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent)
        {
            go.transform.SetParent(parent, false);
            go.SetActive(true);
        }
        return go;
    }

    protected static GameObject Activate(GameObject go)
    {
        go.SetActive(true);
        return go;
    }

    protected static T Asset<T>() where T : ScriptableObject
    {
        return ScriptableObject.CreateInstance<T>();
    }

    protected static void Run(float seconds)
    {
        Host.Run(seconds);
    }
}
