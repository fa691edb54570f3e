using System.Linq;
using UnityEngine;
using Xunit;

// The scripts keep static state, as in the engine: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static void Play(params string[] commands)
    {
        Example.Start(1024, 768);
        foreach (string command in commands) Example.Run(command);
    }

    static GameObject Bird => GameObject.FindWithTag("Bird");
    static Vector3 Velocity => Bird.GetComponent<Rigidbody2D>().velocity;
    static int Count(string name) => Engine.scene.Count(o => o.name == name);

    [Fact]
    public void PlayAimAndFling()
    {
        Play("click PlayMode");
        Assert.Equal(new Vector3(-3, -1, 0), Bird.transform.position);
        Example.Run("drag 100 230");
        Vector3 pull = Bird.transform.position - new Vector3(-3, -1, 0);
        Assert.True(pull.x < 0 && pull.y < 0);
        Assert.True(Engine.scene.Count(o => o.name == "Dot(Clone)" && o.transform.position.x > -1000) > 0);
        Example.Run("release");
        Assert.True(Velocity.x > 0 && Velocity.y > 0);
        Assert.Equal(0, Count("Dot(Clone)"));
    }
}
