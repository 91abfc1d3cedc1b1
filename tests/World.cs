using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a fresh world with its own progress folder, and builds what its scene holds.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("progress").FullName;

    protected World()
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }

    /// <summary>
    /// Runs frames at 60 a second for the given game time.
    /// </summary>
    protected static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
            Engine.Step(1 / 60f);
    }

    /// <summary>
    /// A new object holding T; when fill is given, T is filled before Awake, as the inspector does.
    /// </summary>
    protected static T Make<T>(string tag = "Untagged", Action<T> fill = null) where T : Component
    {
        var gameObject = new GameObject(typeof(T).Name) { tag = tag };
        gameObject.SetActive(fill == null);
        T component = gameObject.AddComponent<T>();
        fill?.Invoke(component);
        gameObject.SetActive(true);
        return component;
    }

    protected static AudioClip Clip(float seconds) => AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Sets a [SerializeField] private field, as the inspector does.
    /// </summary>
    protected static void Inspect(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
