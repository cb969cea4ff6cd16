/*
 * Drives the camera through the host's text commands after a new game and checks its orthographic
 * size and position. Pinch and wheel zoom stay between 2 and 20. Drag and right-drag pans glide on
 * after release and stop at the map's limits. The Pause menu's Center button resets the zoom and
 * puts the camera back on the player.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    private static float Size => Camera.main.orthographicSize;

    private static Vector3 At => Camera.main.transform.position;

    [Fact]
    public void PinchAndWheelZoomWithinTwoToTwenty()
    {
        NewGame();
        Run("pinch 1.04");
        Assert.True(Size < 3.6f, "a slow pinch zooms by all of its spread");
        Run("pinch 2");
        Assert.Equal(2f, Size);
        Run("pinch 0.5");
        Assert.InRange(Size, 2.1f, 19.9f);
        Run("pinch 0.1");
        Assert.Equal(20f, Size);
        Run("scroll 1");
        Assert.Equal(8f, Size);
        Run("scroll 5");
        Assert.Equal(2f, Size);
        Run("scroll -5");
        Assert.Equal(20f, Size);
    }

    [Fact]
    public void DragAndRightDragPanInsideTheMapThenCenterResets()
    {
        NewGame();
        MapLimits limits = Game.bm.mapLimits;
        float start = At.x;
        Run("drag 50 0");
        Assert.True(At.x < start, "a slow drag moves the camera");
        Run("drag 100 0");
        float afterDrag = At.x;
        Run("wait 1");
        Assert.True(At.x < afterDrag, "the pan glides on after the finger is lifted");
        // A drag of -3000 pixels pushes the camera toward +x, opposite to the finger, and 15
        // seconds lets the glide settle at xUnityMax.
        Run("drag -3000 0", "wait 15");
        Assert.Equal(limits.xUnityMax, At.x);
        Run("rightdrag 0 5000", "wait 15");
        Assert.Equal(limits.yUnityMin, At.y);
        Run("scroll -2", "click Pause", "click Center", "wait 0.1");
        Assert.Equal(4f, Size);
        Assert.Equal((Vector2)Game.player.transform.position, (Vector2)At);
    }
}
