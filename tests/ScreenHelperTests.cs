/*
 * Checks three screen-fitting helpers on the menu camera: XScaleModifayer sizing objects to a
 * tenth of the screen width, ScreenPlacement anchoring an object at nine screen points with a
 * pixel offset, and SpriteResizer scaling a sprite to the screen or a fraction of it.
 */
using UnityEngine;
using Xunit;

/// <summary>On the menu's camera: 1280 x 720 pixels showing 8 world units of height, 90 pixels a unit.</summary>
public class ScreenHelperTests : GameTest
{
    private static GameObject Blank(float scale)
    {
        GameObject blank = new GameObject("Blank");
        blank.AddComponent<SpriteRenderer>().sprite = Game.player.normalPlayer;
        blank.transform.localScale = new Vector3(scale, scale, 1);
        return blank;
    }

    private static XScaleModifayer Scaled(float scale, bool scaleDownOnly = false, bool calulateStartOnly = false)
    {
        GameObject blank = Blank(scale);
        // Added while inactive so both flags are set before the component's startup runs on
        // reactivation.
        blank.SetActive(false);
        XScaleModifayer modifier = blank.AddComponent<XScaleModifayer>();
        modifier.scaleDownOnly = scaleDownOnly;
        modifier.calulateStartOnly = calulateStartOnly;
        blank.SetActive(true);
        return modifier;
    }

    /// <summary>
    /// A tenth of 1280 pixels is 128, which at 90 pixels a unit is about 1.422 world units.
    /// </summary>
    private const float TenthOfWidth = 128f / 90f;

    [Fact]
    public void XScaleModifayerScalesToItsShareOfTheScreenWidth()
    {
        Start();
        XScaleModifayer up = Scaled(1), downOnly = Scaled(1, scaleDownOnly: true), down = Scaled(3, scaleDownOnly: true);
        XScaleModifayer once = Scaled(1, calulateStartOnly: true);
        Assert.Equal(TenthOfWidth, up.transform.localScale.x, 4);
        // When scaling down only, scale 1 is kept while scale 3 is shrunk to the share.
        Assert.Equal(1f, downOnly.transform.localScale.x);
        Assert.Equal(TenthOfWidth, down.transform.localScale.x, 4);
        Assert.Equal(TenthOfWidth, once.transform.localScale.y, 4);
        up.transform.localScale = once.transform.localScale = Vector3.one;
        // After the reset only the modifier without calulateStartOnly recomputes its scale.
        Run("wait 0.1");
        Assert.Equal(TenthOfWidth, up.transform.localScale.x, 4);
        Assert.Equal(1f, once.transform.localScale.x);
    }

    [Fact]
    public void ScreenPlacementPutsAnObjectAtEachAnchorWithItsOffset()
    {
        Start();
        GameObject blank = Blank(1);
        // Each point is its anchor pixel moved by the (10, 20) offset: x gets +10 at left and
        // middle but −10 at right, and y gets −20 at upper and middle but +20 at lower.
        var anchors = new (ScreenPosition position, float x, float y)[]
        {
            (ScreenPosition.UpperLeft, 10, 700), (ScreenPosition.UpperMiddle, 650, 700), (ScreenPosition.UpperRight, 1270, 700),
            (ScreenPosition.Left, 10, 340), (ScreenPosition.Middle, 650, 340), (ScreenPosition.Right, 1270, 340),
            (ScreenPosition.LowerLeft, 10, 20), (ScreenPosition.LowerMiddle, 650, 20), (ScreenPosition.LowerRight, 1270, 20),
        };
        foreach (var (position, x, y) in anchors)
        {
            blank.ScreenPlacement(position, new Vector2(10, 20));
            Vector3 onScreen = Camera.main.WorldToScreenPoint(blank.transform.position);
            Assert.Equal((x, y), ((float)System.Math.Round(onScreen.x, 3), (float)System.Math.Round(onScreen.y, 3)));
            Assert.Equal(0f, blank.transform.position.z, 4);
        }
        blank.transform.ScreenPlacement(ScreenPosition.Middle);
        Assert.Equal((0f, 0f), (blank.transform.position.x, blank.transform.position.y));
    }

    [Fact]
    public void SpriteResizerFitsASpriteToTheScreen()
    {
        Start();
        GameObject blank = Blank(3);
        // Both scales become the screen width in world units, 8 × 1280 / 720 ≈ 14.22, from a start
        // of 3.
        SpriteResizer.ScaleImageToScreen(blank, Camera.main);
        Assert.Equal(8f * 1280 / 720, blank.transform.localScale.x, 4);
        Assert.Equal(8f * 1280 / 720, blank.transform.localScale.y, 4);
        // x becomes half that width, about 7.11, and y a quarter of the 8-unit height, 2.
        SpriteResizer.ResizeSpriteToScreen(blank, Camera.main, 2, 4);
        Assert.Equal(4f * 1280 / 720, blank.transform.localScale.x, 4);
        Assert.Equal(2f, blank.transform.localScale.y, 4);
        SpriteResizer.ResizeSpriteToScreen(blank, Camera.main, 1, 0);
        Assert.Equal((8f * 1280 / 720, 1f), (blank.transform.localScale.x, blank.transform.localScale.y));
    }
}
