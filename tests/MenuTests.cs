/*
 * Walks the main menu and its sub-panels through the Run command script. It covers the mode
 * picker, credits, options toggles, the premium buy popup, achievements and leaderboard buttons,
 * external page buttons, app suspend and resume, and background scaling on resize. Unpaid games
 * only allow Run Through, and a buy is refused here, so it leaves everything locked. Pay() is the
 * only route these tests use to unlock the paid buttons. The Google Play Services option controls
 * both the connection state and whether the achievements and leaderboard buttons are enabled.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewGameOpensModeMenuWithOnlyRunThroughFreeAndBackReturns()
    {
        Start();
        string modes = Run("click NewGame", "wait 0.1", "show");
        Assert.Contains("[RunThrough: Run Through]\n", modes);
        // Locked modes are listed with a "(disabled)" suffix, and clicking one reports that no
        // such button exists.
        Assert.Contains("[Assassin: Assassin] (disabled)", modes);
        Assert.Contains("[Blitz: Blitz] (disabled)", modes);
        Assert.DoesNotContain("[NewGame", modes);
        Assert.Contains("no button Assassin", Run("click Assassin"));
        string menu = Run("click Back", "wait 0.1", "show");
        Assert.Contains("[NewGame: New Game]", menu);
        Assert.DoesNotContain("[RunThrough", menu);
        Assert.Equal(GameManager.Phase.MENU, Game.currentPhase);
    }

    [Fact]
    public void CreditsPlayItsSoundShowTheVersionAndGoBack()
    {
        Start();
        // Opening credits plays the credits clip and draws the version text and logo; Back removes
        // them and plays the theme clip again.
        string credits = Run("click Credits", "wait 0.1", "show");
        Assert.Contains("sound: creditsClip", credits);
        Assert.Contains("gui: v1.13", credits);
        Assert.Contains("<Logo 0>", credits);
        Assert.DoesNotContain("[NewGame", credits);
        string menu = Run("click Back", "wait 0.1", "show");
        Assert.Contains("[NewGame: New Game]", menu);
        Assert.DoesNotContain("v1.13", menu);
        Assert.Contains("sound: themeClip", menu);
    }

    [Fact]
    public void OptionsToggleSoundsGooglePlayAndHint()
    {
        Start();
        string options = Run("click Options", "wait 0.1", "show");
        Assert.Contains("[Sounds: Sounds: On]", options);
        Assert.Contains("[GooglePlay: Google Play Services: On]", options);
        Assert.Contains("[Hint: Hint: On]", options);
        // All three options are turned off in one script before the panel is read again.
        options = Run("click Sounds", "click GooglePlay", "click Hint", "wait 0.1", "show");
        Assert.Contains("[Sounds: Sounds: Off]", options);
        Assert.Contains("[GooglePlay: Google Play Services: Off]", options);
        Assert.Contains("[Hint: Hint: Off]", options);
        // Turning the Google Play option off disconnects at once, and the hint flag is stored on
        // the game object.
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
        Assert.False(Game.isHintOn);
        // The returned text covers the menu shown after Back and the Credits click. The
        // Achievements button is disabled while disconnected. No "sound:" line appears because
        // sounds were switched off.
        string menu = Run("click Back", "wait 0.1", "show", "click Credits", "wait 0.1");
        Assert.Contains("[Achievements: Achievements] (disabled)", menu);
        Assert.DoesNotContain("sound:", menu);
        // Switching the option back on and leaving the panel reconnects.
        Run("click Back", "wait 0.1", "click Options", "click GooglePlay", "click Back", "wait 0.1");
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
    }

    [Fact]
    public void BuyNowIsRefusedAndTheGameStaysUnpaid()
    {
        Start();
        // Premium opens a popup that hides the main menu until it is closed.
        string popup = Run("click Premium", "wait 0.1", "show");
        Assert.Contains("[BuyNow: Buy Now]", popup);
        Assert.DoesNotContain("[NewGame", popup);
        string menu = Run("click BuyNow", "wait 0.1", "show");
        // The refused purchase leaves the Premium label at "No", the store reporting unbought, and
        // Blitz still disabled in the mode list.
        Assert.Contains("store: purchase of no_ads_1 refused", menu);
        Assert.Contains("[Premium: Premium: No]", menu);
        Assert.False(Game.iap.IsBought());
        Run("click Premium", "click Close", "wait 0.1");
        Assert.Contains("[NewGame: New Game]", Run("show"));
        Run("click NewGame", "wait 0.1");
        Assert.Contains("[Blitz: Blitz] (disabled)", Run("show"));
    }

    [Fact]
    public void AchievementsAndLeaderboardOfferTheBuyPopupUntilPaidThenOpenGooglePlay()
    {
        Start();
        // Before paying, both Achievements and Leaderboard open the buy popup rather than the
        // service views.
        string popup = Run("click Achievements", "wait 0.1", "show");
        Assert.Contains("[BuyNow: Buy Now]", popup);
        Assert.DoesNotContain("achievements:", popup);
        Run("click Close", "click Leaderboard", "wait 0.1");
        Assert.Contains("store: purchase of no_ads_1 refused", Run("click BuyNow"));
        // After Pay, the same buttons open the service's achievements and leaderboards views.
        Pay();
        Assert.Contains("achievements:", Run("wait 0.1", "click Achievements"));
        Assert.Contains("leaderboards:", Run("click Leaderboard"));
        // Disconnecting disables both service buttons, and a paid game shows the Premium button as
        // "Yes!" and disabled.
        string menu = Run("click Options", "click GooglePlay", "click Back", "wait 0.1", "show");
        Assert.Contains("[Achievements: Achievements] (disabled)", menu);
        Assert.Contains("[Leaderboard: Leaderboard] (disabled)", menu);
        Assert.Contains("[Premium: Premium: Yes!] (disabled)", menu);
    }

    [Fact]
    public void FacebookAndLikeUsOpenTheirPage()
    {
        Start();
        // The menu's button and the in-game LikeUs button each report the page address they open.
        Assert.Contains("open http://www.facebook.com/examplepage", Run("click Facebook"));
        NewGame();
        Assert.Contains("open http://www.facebook.com/example.page", Run("click LikeUs"));
    }

    [Fact]
    public void ComingBackFromTheBackgroundReconnectsWhenWanted()
    {
        Start();
        // The connection is dropped by hand, and a suspend and resume cycle brings it back while
        // the option is on.
        GooglePlayConnection.Instance.disconnect();
        Run("suspend", "resume");
        Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
        // With the option turned off, resuming leaves the connection closed.
        Run("click Options", "click GooglePlay", "suspend", "resume");
        Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
    }

    [Fact]
    public void ResizeRescalesTheMenuBackgroundToFillTheView()
    {
        Start();
        // On the default 1280 by 720 view the background's x scale is 8 * 1280 / 720, about
        // 14.222, to cover the wide screen.
        Assert.Equal(8f * 1280 / 720, Game.menuBackgroundObject.transform.localScale.x, 3);
        Run("resize 600 900", "wait 0.1");
        Vector3 scale = Game.menuBackgroundObject.transform.localScale;
        // After resizing to 600 by 900 and letting a frame pass, both axes are back to 8.
        Assert.Equal(8f, scale.x, 3);
        Assert.Equal(8f, scale.y, 3);
    }
}
