/*
 * Drives whole games through the HUD and checks what the player sees: the score, bonus, move,
 * level and mode lines, the arrow pointing at the level's goal, the pause panel and the
 * end-of-game buttons. Each test starts a game through the shared helpers, then sends text
 * commands to Run and checks the text it returns against game state. That state includes
 * Time.timeScale, the current phase, player fields and the enemy list. The ad test needs two
 * clicks per button: the first only shows the interstitial ad and leaves the won screen in place.
 */
using System;
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
    /// <summary>
    /// Returns how many degrees the arrow's z rotation is off from the bearing to the target,
    /// folded into 0..180. The bearing is measured clockwise from up and stored as 360 minus it, so
    /// it can exceed 360. For example, a target due left gives atan2(-1, 0) = -90, so expected =
    /// 450, and an arrow at z = 90 gives |90 - 450| % 360 = 0. Near the wrap, z = 359 against
    /// expected = 1 gives 358, which folds to 2.
    /// </summary>
    private static float ArrowError(GameObject target)
    {
        Vector3 from = Game.player.transform.position, to = target.transform.position;
        double expected = 360 - Math.Atan2(to.x - from.x, to.y - from.y) * 180 / Math.PI;
        double error = Math.Abs(Game.infoFrame.arrowObject.transform.eulerAngles.z - expected) % 360;
        return (float)Math.Min(error, 360 - error);
    }

    [Fact]
    public void TheHudShowsTheGameAndTheArrowTurnsTowardTheExit()
    {
        // A Run Through game on Normal has no timer, so the HUD must not show a "Time left" line.
        string hud = NewGame("RunThrough", "Normal") + Run("wait 2", "show");
        Assert.Contains("Score 0\nBonus NONE\nMoves 0\nLevel 1 / 5\nRun Through - Normal\n", hud);
        Assert.DoesNotContain("Time left", hud);
        Assert.True(ArrowError(Tagged("LevelExit")) < 1f);
        // The first tile the player is allowed to reach is used, so the move succeeds on any
        // generated map.
        MapCoordinates step = Game.player.GetAllMovableTilesForPlayer()[0];
        Assert.Contains("Moves 1", Move(step.x, step.y) + Run("show"));
    }

    [Fact]
    public void PauseStopsTimeAndOffersItsButtonsResignGoesBackToTheMenu()
    {
        NewGame();
        OpenRoom(4, 4);
        string paused = Run("click Pause", "wait 0.1", "show");
        Assert.Equal(0f, Time.timeScale);
        // Buttons are rendered as "[name: label]", so the Sounds entry repeats the word.
        foreach (string button in new[] { "Sounds: Sounds: On", "Hint: Hint: On", "Center: Center", "Resign: Resign", "Resume: Resume" })
            Assert.Contains("[" + button + "]", paused);
        // While paused the move is ignored and the player stays on 4,4.
        Move(5, 5);
        Assert.Equal(new MapCoordinates(4, 4), PlayerAt);
        Assert.Contains("[Sounds: Sounds: Off]", Run("click Sounds", "wait 0.1", "show"));
        Assert.True(Game.am.GetComponent<AudioSource>().mute);
        // Sounds is clicked again so that audio is back on before resuming.
        Run("click Sounds", "click Resume", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("[Resign", Run("show"));
        Move(5, 5);
        Assert.Equal(new MapCoordinates(5, 5), PlayerAt);
        // Resigning restores the time scale to 1, returns to the menu and clears every enemy from
        // the board.
        string menu = Run("click Pause", "click Resign", "wait 0.1", "show");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameManager.Phase.MENU, Game.currentPhase);
        Assert.Contains("[NewGame: New Game]", menu);
        Assert.DoesNotContain("Score", menu);
        Assert.Empty(Game.bm.GetEnemies());
    }

    [Fact]
    public void PlayAgainAndBackToMenuShowAnAdFirstWhenNotPremium()
    {
        NewGame();
        Win();
        Assert.Equal(GameManager.Phase.GAME_WON_PHASE, Game.currentPhase);
        // The first PlayAgain click when not premium only shows the interstitial ad, and the won
        // screen stays up.
        string ad = Run("click PlayAgain", "wait 0.1", "show");
        Assert.Contains("ad: interstitial", ad);
        Assert.Contains("You Won!", ad);
        // The second click really restarts, so score and move count are back to zero on level 1.
        string again = Run("click PlayAgain", "wait 0.1", "show");
        Assert.DoesNotContain("ad:", again);
        Assert.DoesNotContain("You Won!", again);
        Assert.Contains("Level 1 / 5", again);
        Assert.Equal((0, 0), (Game.player.score, Game.player.moveCount));
        Assert.Equal(GameManager.Phase.PLAYER_MOVEMENT_PHASE, Game.currentPhase);
        Win();
        Assert.Equal(GameManager.Phase.GAME_WON_PHASE, Game.currentPhase);
        // BackToMenu also shows the ad on its first click; the second click reaches the menu and
        // plays the theme clip.
        Assert.Contains("ad: interstitial", Run("click BackToMenu"));
        string menu = Run("click BackToMenu", "wait 0.1", "show");
        Assert.Contains("sound: themeClip", menu);
        Assert.Contains("[NewGame: New Game]", menu);
        Assert.Equal(GameManager.Phase.MENU, Game.currentPhase);
    }
}
