using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the stand-in engine in this process, starting each test from an empty scene.</summary>
public abstract class InScene
{
    protected InScene()
    {
        var objects = (IList)typeof(GameObject).Assembly.GetType("UnityEngine.Scene")
            .GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        foreach (GameObject go in objects) UnityEngine.Object.Destroy(go);
        FrameLoop.Frame();
    }

    protected static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--) FrameLoop.Frame();
    }

    protected static GameObject Spawn(string prefab, float x, float z)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), new Vector3(x, 0, z), Quaternion.identity);
        FrameLoop.Frame();
        return go;
    }
}
