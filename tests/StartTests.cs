/*
 * Drives the game through text commands to check loading-screen timing, the main menu's contents
 * and services at startup, and which commands end the program.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void LoadingScreenForFiveSecondsThenMainMenuWithTheme()
    {
        Scene.Load();
        // At 4.9 seconds the loading screen still shows; 0.3 seconds later, past 5, the menu has
        // replaced it.
        string loading = Run("wait 4.9", "show");
        Assert.Contains("Loading", loading);
        Assert.DoesNotContain("[NewGame", loading);
        string menu = Run("wait 0.3", "show");
        Assert.Contains("sound: themeClip", menu);
        Assert.DoesNotContain("Loading", menu);
        Assert.Contains("[NewGame: New Game]", menu);
        Assert.Contains("[Premium: Premium: No]", menu);
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
        Assert.False(Game.iap.IsBought());
    }

    [Fact]
    public void ExitAndEscapeEndTheProgram()
    {
        Start();
        // Execute returns false once a command ends the program.
        Assert.False(Host.Execute("click Exit"));
        NewGame();
        Assert.True(Host.Execute("wait 0.1"));
        Assert.False(Host.Execute("key escape"));
    }
}
