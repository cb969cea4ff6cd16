/*
 * Whole-number Euclidean distance between grid points, truncated: (0,0) to (3,4) gives 5, (0,0) to
 * (1,1) gives 1.
 */
using UnityEngine;

public class MapUtils : MonoBehaviour {

	public static int Length(int x1, int y1, int x2, int y2) {
		return Length(new MapCoordinates(x1, y1), new MapCoordinates(x2, y2));
	}

	public static int Length(MapCoordinates c1, MapCoordinates c2) {
		return (int)Mathf.Sqrt((Mathf.Pow(Mathf.Abs(c1.x - c2.x), 2) + Mathf.Pow(Mathf.Abs(c1.y - c2.y), 2)));
	}
}
