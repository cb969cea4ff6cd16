/*
 * Angle and random-sign helpers for 2D positions.
 */
using UnityEngine;
using System;

public class MathUtils {

	public static float AngleBetweenPointsInUnityScale(Vector2 p1, Vector2 p2, float rotableEulerAngle) {
		float deltaX = p1.x - p2.x;
		float deltaY = p1.y - p2.y;

		// Atan2 takes deltaX first, so the angle is measured from the +y axis: p1 one unit right
		// of p2 gives 90, flipped to 270, then rotableEulerAngle is subtracted.
		float angleRad = Mathf.Atan2(deltaX, deltaY);
		float angleDegTopZero = angleRad * (180 / Mathf.PI);
		float angleDegBottomZero = 360 - angleDegTopZero;
		if (angleDegBottomZero > 360) {
			angleDegBottomZero = angleDegBottomZero - 360;
		}

		return angleDegBottomZero - rotableEulerAngle ;
	}

	public static int RandomSign() {
		return UnityEngine.Random.value < 0.5 ? 1 : -1;
	}
}
