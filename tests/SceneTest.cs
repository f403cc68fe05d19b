/*
 * Base class for the component tests. Its constructor resets Host and points PlayerPrefs at a new
 * temporary file, so no scene or saved value carries over between tests, and parallel runs are
 * disabled because that state is static. Make places objects at y 0, and Add gives each object a
 * cube collider before the component.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty stand-in engine with its own saved preferences.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    }

    protected static GameObject Make(string name, Transform parent = null, float x = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    protected static T Add<T>(GameObject g, float size, bool trigger = false, string tag = null) where T : Component, new()
    {
        Collider c = g.AddComponent<Collider>();
        c.size = new Vector3(size, size, size);
        c.isTrigger = trigger;
        g.tag = tag ?? g.tag;
        return g.AddComponent<T>();
    }

    protected static void Run(float seconds)
    {
        // The frame count is rounded: 0.1 s gives 2 frames and 2.1 s gives 42.
        for (int i = 0; i < Math.Round(seconds / 0.05f); i++)
        {
            Host.Frame(0.05f);
        }
    }
}
