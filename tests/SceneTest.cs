using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the mod in the example's scene, driven by the example's commands and the stand-in's frames.
public abstract class SceneTest
{
    protected SceneTest()
    {
        // Frames are stepped only by the test, never by the clock.
        Host.RealTime = false;
        // xUnit makes a new instance for each test, so every test gets a fresh scene.
        Scene.Build();
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    protected static GameObject Named(string name)
    {
        // First throws when no object has this name, which fails the test.
        return Engine.SceneObjects.First(g => g.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Named(name).GetComponent<T>();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }

    // Runs frames until the track's seed is made, and returns it.
    protected static string AwaitSeed()
    {
        PreCalculate pre = Get<PreCalculate>("Precalculate");
        // The 1000-frame cap makes a generation that never finishes fail the assert instead of
        // hanging.
        for (int i = 0; i < 1000 && !pre.GeneratedSeed; i++)
        {
            Engine.RunFrame();
        }
        Assert.True(pre.GeneratedSeed);
        return pre.Seed;
    }

    protected static List<string> LaidPieces()
    {
        return Named("RoomParent").transform.Cast<Transform>().Select(t => t.GetComponent<ObjectID>().GOID).ToList();
    }
}
