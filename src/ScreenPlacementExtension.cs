/*
 * Moves a GameObject or Transform to one of the screen's anchor points, optionally inset by a
 * pixel offset, while keeping its distance from the rendering camera. Every public overload
 * forwards to DoScreenPlacement, filling in a zero offset and Camera.main where those arguments
 * are left out.
 */
using UnityEngine;

public static class ScreenPlacementExtension
{
    /// <summary>
    /// Overloads taking a GameObject pass its transform; those taking a Transform pass
    /// target.transform, which is that same Transform.
    /// </summary>
    public static void ScreenPlacement(this GameObject target, ScreenPosition position)
    {
        DoScreenPlacement(target.transform, position, new Vector2(), Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, new Vector2(), renderingCamera);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position)
    {
        DoScreenPlacement(target.transform, position, new Vector2(), Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, new Vector2(), renderingCamera);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
    }

    public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
    }

    private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
    {
        Vector3 positionResult = Vector3.zero;
        // The screen-space z for ScreenToWorldPoint is the distance from the camera. For example,
        // a camera at z -10 and a target at z 0 give 10, so for a camera facing +z without
        // rotation the target keeps its own z.
        float distanceToTarget = -renderingCamera.transform.position.z + target.position.z;

        // pixelsFromEdge is an inset from the anchored edge. Its x is added on left edges and in
        // the middle and subtracted on right edges; its y is subtracted at the top and middle and
        // added at the bottom. Screen.width / 2 is integer division, so a width of 1081 gives 540.
        switch (position)
        {
            case ScreenPosition.UpperLeft:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.UpperMiddle:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.UpperRight:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.Left:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.Middle:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.Right:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.LowerLeft:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.LowerMiddle:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, distanceToTarget));
                break;
            case ScreenPosition.LowerRight:
                positionResult = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, distanceToTarget));
                break;
        }
        // A position the switch does not cover leaves positionResult at Vector3.zero, which moves
        // the target to the world origin.
        target.transform.position = positionResult;
    }
}
