using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a scene as the example does and plays the example's commands, one frame each.
public class GameTests
{
    public GameTests()
    {
        Time.timeScale = 1f;
        Application.hasQuit = false;
    }

    static string Play(string scene, params string[] commands)
    {
        Host.Start(scene);
        return Run(commands);
    }

    // Returns what the game wrote: its sounds and log.
    static string Run(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var command in commands) Host.Do(command);
        return output.ToString();
    }

    static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    static bool Active(string name) => Host.Find(name).activeSelf;
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuPlayLoadsTheIntroAndQuitQuits()
    {
        Play("MainMenu", "button MainMenu PlayGame");
        Assert.Equal("TutorialContext", Scene);
        Play("MainMenu", "button MainMenu QuitGame");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void IntroShowsTheControlsThenLoadsTheGame()
    {
        Play("TutorialContext", "key Space");
        Assert.False(Active("IntroText"));
        Assert.True(Active("ControlText") && Active("DisplayImage"));
        Run("key Space");
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void GameOverMenuGoesBackToTheMainMenuOrQuits()
    {
        Play("GameOver", "button MenuGameOver GoToMainMenu");
        Assert.Equal("MainMenu", Scene);
        Play("GameOver", "button MenuGameOver QuitGame");
        Assert.True(Application.hasQuit);
    }
}
