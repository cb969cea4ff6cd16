/*
 * Tracks the bounding box of both map grid coordinates and Unity world positions, fed one point at
 * a time. Mins start at int.MaxValue and maxes at int.MinValue, so the first UpdateMapLimits call
 * sets every bound; before any call ToString shows those extremes.
 */
using System;
using UnityEngine;

public class MapLimits {
	public int xUnityMin = int.MaxValue;
	public int xUnityMax = int.MinValue;
	public int yUnityMin = int.MaxValue;
	public int yUnityMax = int.MinValue;

	public int xMapMin = int.MaxValue;
	public int xMapMax = int.MinValue;
	public int yMapMin = int.MaxValue;
	public int yMapMax = int.MinValue;

	public override string ToString() {
		String s = "MapLimits unity:(" + xUnityMin + ", " + yUnityMin + ")-(" + xUnityMax + "," + yUnityMax + ")";
		s += " map:(" + xMapMin + ", " + yMapMin + ")-(" + xMapMax + "," + yMapMax + ")";
		return s;
	}

	public void UpdateMapLimits(int xMap, int yMap, float xUnity, float yUnity) {
		// Compared as float but stored with an int cast that truncates toward zero: 2.7 stores 2,
		// -1.5 stores -1.
		if (xUnityMin > xUnity)
			xUnityMin = (int)xUnity;
		if (xUnityMax < xUnity)
			xUnityMax = (int)xUnity;
		if (yUnityMin > yUnity)
			yUnityMin = (int)yUnity;
		if (yUnityMax < yUnity)
			yUnityMax = (int)yUnity;

		if (xMapMin > xMap)
			xMapMin = xMap;
		if (xMapMax < xMap)
			xMapMax = xMap;
		if (yMapMin > yMap)
			yMapMin = yMap;
		if (yMapMax < yMap)
			yMapMax = yMap;
	}
}
