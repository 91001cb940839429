using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scene afresh, as the game starts, and runs it frame by frame.
public abstract class SceneTest : System.IDisposable
{
    readonly string prefs = Path.GetTempFileName();

    protected SceneTest() => Start();

    public void Dispose() => File.Delete(prefs);

    // A start of the game, with the prefs that the test's last start left
    protected void Start()
    {
        Host.Clear();
        PlayerPrefs.UseFile(prefs);
        PathGenerator.pathCount = 1;
        PlayerControls.useButtonControls = true;
        GameScene.Build();
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < (int)System.Math.Round(seconds / Time.fixedDeltaTime); i++) Host.Frame();
        Assert.Empty(Host.Errors);
    }

    // Runs frames until the condition holds, failing after the given game time
    protected static void RunUntil(System.Func<bool> condition, float seconds = 20)
    {
        for (float t = 0; !condition(); t += Time.fixedDeltaTime)
        {
            Assert.True(t < seconds, "condition not met in time");
            Host.Frame();
        }
        Assert.Empty(Host.Errors);
    }

    // Clicks the screen's button or toggle of that name, as the example does
    protected static void Click(string name) => Assert.True(GameScene.Click(name, () => Host.Frame()));

    // For tests of moves that are not about the spiked walls
    protected static void NoSpikes() => Physics2D.IgnoreLayerCollision(GameScene.Walls, GameScene.BodiesWForce);

    protected static T Private<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
