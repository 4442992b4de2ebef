using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from the example's own setup and scenes; the tests play through the example's
/// commands and read what the game's code computed. Counts are checked as differences, since
/// PlayerPrefs.txt persists.
/// </summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(this.output);
        Application.platform = RuntimePlatform.LinuxEditor;
        Input.mouseButton = false;
        Input.touches.Clear();
        BallControl.dragging = false;
        Program.Setup();
    }

    protected static BallControl Ball => GameObject.FindGameObjectWithTag("Ball").GetComponent<BallControl>();

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>()[0];

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Play("wait 0.1");
    }

    protected static void Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>Pulls back from the ball at rest down the screen to y, and lets go.</summary>
    protected static void Shoot(int x, int y) => Play("press 400 300", $"move {x} {y}", "release");

    protected int Count(string line) => this.output.ToString().Split(line).Length - 1;

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");
}
