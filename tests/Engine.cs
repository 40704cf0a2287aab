using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is shared, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the stand-in engine in this process, starting each test from an empty scene.</summary>
public abstract class InScene
{
    private static readonly IList _objects = (IList)typeof(GameObject).Assembly.GetType("UnityEngine.Scene")
        .GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

    protected InScene()
    {
        foreach (GameObject go in _objects) UnityEngine.Object.Destroy(go);
        FrameLoop.Frame();
    }

    protected static void Wait(float seconds)
    {
        Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>Runs input commands (';' between them) as the start's users type them.</summary>
    protected static void Run(string commands)
    {
        FrameLoop.Run(new StringReader(commands.Replace(";", "\n")), TextWriter.Null);
    }

    protected static GameObject Spawn(string prefab, float x, float z)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(prefab), new Vector3(x, 0, z), Quaternion.identity);
        FrameLoop.Frame();
        return go;
    }

    protected static int Count(string name)
    {
        return _objects.Cast<GameObject>().Count(go => go.name == name);
    }

    protected static Camera MakeCamera()
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = new Vector3(0, 10, -8);
        go.transform.rotation = Quaternion.LookRotation(new Vector3(0, -0.87f, 0.5f));
        go.AddComponent<Tonemapping>().exposureAdjustment = 1.4f;
        return go.AddComponent<Camera>();
    }
}
