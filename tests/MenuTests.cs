/*
 * Each test restarts the host and drives the menus with text commands such as click, press, wait
 * and show, then checks the screen text that comes back or the engine's static state. The assembly
 * attribute makes the tests run one at a time, which matters because they share the static Host,
 * GameController and PhotonNetwork state. Play returns only the last command's output, so a test
 * that checks the screen ends its commands with "show". The options test loads its scene directly,
 * since the main menu offers no Options button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start, the main menu, credits and options, played through the host as a player would
public class MenuTests
{
    /// <summary>
    /// Host.Start runs before any command, so each call begins again from the main menu, and
    /// earlier output is overwritten on each pass.
    /// </summary>
    static string Play(params string[] commands)
    {
        Host.Start();
        string output = "";
        foreach (string c in commands) output = Host.Run(c);
        return output;
    }

    [Fact]
    public void StartsAtTheMainMenuWithOneKeptNetworkManager()
    {
        string screen = Play("show");
        Assert.StartsWith("== MainMenuScene ==", screen);
        // Only the four top-level buttons appear here; the Host, Join, Back and Options buttons
        // belong to other screens and must be absent.
        foreach (string b in new[] { "PlayButton", "TutorialButton", "CreditsButton", "ExitButton" }) Assert.Contains("[button] " + b, screen);
        foreach (string b in new[] { "HostButton", "JoinButton", "BackButton", "OptionsButton" }) Assert.DoesNotContain("[button] " + b, screen);
        // Going to the credits and back reloads the main menu, and the checks after it show that
        // the reload leaves exactly one PhotonLauncher and keeps the NetworkManager object.
        Host.Run("click CreditsButton");
        Host.Run("wait 0.1");
        Host.Run("click BackButton");
        Host.Run("wait 0.1");
        Assert.Single(Object.FindObjectsOfType<PhotonLauncher>());
        Assert.NotNull(GameObject.Find("NetworkManager"));
    }

    [Fact]
    public void PlayAndTutorialAskHostOrJoinAndBackRestores()
    {
        string screen = Play("click TutorialButton", "show");
        // Tutorial sets the static flag and Play clears it again at 44, so both buttons lead to
        // the same Host or Join choice in different modes.
        Assert.True(GameController.tutorial);
        Assert.Contains("[button] HostButton", screen);
        Assert.Contains("[button] JoinButton", screen);
        Assert.DoesNotContain("[button] PlayButton", screen);
        Host.Run("click BackButton");
        Host.Run("click PlayButton");
        Assert.False(GameController.tutorial);
        Host.Run("click BackButton");
        screen = Host.Run("show");
        Assert.Contains("[button] PlayButton", screen);
        Assert.DoesNotContain("[button] HostButton", screen);
    }

    [Theory]
    [InlineData("HostButton", "HostCreateScene")]
    [InlineData("JoinButton", "JoinHostScene")]
    public void HostAndJoinOpenTheirScenes(string button, string scene)
    {
        // The 0.1 second wait lets the scene load finish before "show" reports the header.
        Assert.StartsWith("== " + scene, Play("click PlayButton", "click " + button, "wait 0.1", "show"));
    }

    [Fact]
    public void ExitQuits()
    {
        Play("click ExitButton");
        Assert.True(Engine.QuitRequested);
    }

    [Theory]
    [InlineData("click BackButton")]
    [InlineData("press Escape")]
    public void CreditsReturnToTheMainMenu(string back)
    {
        Assert.StartsWith("== CreditsScene", Play("click CreditsButton", "wait 0.1", "show"));
        Host.Run(back);
        // The wait's output is put in front, so the check passes only if that output is empty or
        // itself begins with the main menu header.
        Assert.StartsWith("== MainMenuScene", Host.Run("wait 0.1") + Host.Run("show"));
    }

    [Fact]
    public void OptionsBackReturnsToTheMainMenu()
    {
        Host.Start();
        // The scene is loaded by name through SceneManager because no menu button leads to it.
        UnityEngine.SceneManagement.SceneManager.LoadScene("OptionsMenuScene");
        Host.Run("wait 0.1");
        Assert.Contains("[button] GeneralButton", Host.Run("show"));
        Host.Run("click BackButton");
        Host.Run("wait 0.1");
        Assert.StartsWith("== MainMenuScene", Host.Run("show"));
    }
}
