using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's jobs (../shared/JOBS.md), each played in the level that example/ builds, from a freshly loaded scene.
public class JobTests : IDisposable
{
    readonly StringWriter output = new StringWriter();

    static GameObject player => Level.player;
    static Rigidbody2D body => player.GetComponent<Rigidbody2D>();

    public JobTests()
    {
        Console.SetOut(output);
        Level.Load(0);
        Engine.Frame();
    }

    public void Dispose()
    {
        foreach (GameObject o in Engine.objects)
            UnityEngine.Object.Destroy(o);
        Engine.Frame();
        CheckpointController.last = 0;
        CheckpointController.pos = new Vector2();
        Time.timeScale = 1;
        Physics2D.gravity = new Vector2(0, -9.81f);
    }

    static void Hold(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame(keys);
    }

    static void Place(float x, float y) => player.transform.position = new Vector3(x, y, 0);

    static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

    static T Get<T>(string name) => Find(name).GetComponent<T>();

    int Count(string line) => output.ToString().Split('\n').Count(l => l == line);

    void Until(string line, int times = 1, params KeyCode[] keys)
    {
        for (int i = 0; i < 300 && Count(line) < times; i++)
            Engine.Frame(keys);
    }

    [Fact]
    public void Walk()
    {
        player.transform.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        Hold(50, KeyCode.D);
        Assert.Equal(5, player.transform.position.x, 2);
        Assert.Equal(1, player.transform.up.y, 3);
        Hold(20, KeyCode.LeftArrow);
        Assert.Equal(3, player.transform.position.x, 2);
    }
}
