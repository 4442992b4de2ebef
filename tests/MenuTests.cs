/*
 * Each test starts from a menu scene or a level, presses named buttons, keys or screen points
 * through Play, and checks Engine.scene, PlayerPrefs, selection flags, ball heights, the chosen
 * skin and the GameManager singleton. One test hooks Application.quitting to see that the exit
 * button quits.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10, 11 and 14: the menu buttons, choosing a ball and the loader.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void MenuButtonsAndEscapeMoveBetweenScenesAndExit()
    {
        Load("MainMenu");
        var audioManager = Find<ButtonDelegate>().audioManager;
        // An unknown sound name logs one error for each call, from both Play and PlayDelayed, and
        // must leave no object named missing_source behind.
        audioManager.Play("missing");
        audioManager.PlayDelayed("missing", 1);
        Assert.Equal(2, this.Count("error: Invalid sound name: missing"));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "missing_source");
        Play("button ChooseBallMenu");
        Assert.Equal("ChooseBallMenu", Engine.scene);
        Play("key Escape");
        Assert.Equal("MainMenu", Engine.scene);
        Play("button LoadRandomLevel");
        // The random level must be one of the two level scenes.
        Assert.Contains(Engine.scene, new[] { "Level01", "Level02" });
        Play("button ExitToMenu");
        Assert.Equal("MainMenu", Engine.scene);

        var quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Play("button ExitApplication");
        // The handler is removed right away so that the static event holds nothing from this test
        // for the tests that follow.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void AChosenBallIsSavedJumpsAndIsWornInTheNextLevel()
    {
        Load("ChooseBallMenu");
        var balls = UnityEngine.Object.FindObjectsOfType<BallSelector>().OrderBy(b => b.name).ToArray();
        // A press at x 504 picks the second ball. The choice is kept on the coordinator and in
        // PlayerPrefs, and only that ball is flagged as selected.
        Play("press 504 300", "release");
        Assert.Equal("SelectBall02", Find<BallSelectionCoordinator>().selectedBall);
        Assert.Equal("SelectBall02", PlayerPrefs.GetString(BallSelectionCoordinator.SELECTED_BALL_KEY));
        Assert.Equal((false, true), (balls[0].selected, balls[1].selected));
        // After 0.7 s the chosen ball has jumped above 0.55, while the other still rests at 0.5.
        Play("wait 0.6", "wait 0.1");
        Assert.True(balls[1].transform.position.y > 0.55f);
        Assert.Equal(0.5f, balls[0].transform.position.y, 2);

        Play("button LoadRandomLevel", "wait 0.1");
        // The next level's ball must wear a clone of the chosen ball's skin.
        Assert.Equal("BallSkin02(Clone)", Ball.GetComponentInChildren<MeshRenderer>().name);
    }

    [Fact]
    public void AnySceneStartedDirectlyGetsOneGameManagerListingTheLevels()
    {
        // Destroying the manager and clearing the static reference makes Level02, loaded directly,
        // create its own manager. Loading MainMenu afterwards must not add a second one.
        if (GameManager.Instance != null)
        {
            UnityEngine.Object.Destroy(GameManager.Instance.gameObject);
            GameManager.Instance = null;
        }
        Load("Level02");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameManager>());
        Assert.Equal(new[] { "Level01", "Level02" }, GameManager.Instance.levels);
        Load("MainMenu");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameManager>());
    }
}
