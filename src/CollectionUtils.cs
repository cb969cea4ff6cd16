using System;
using System.Collections.Generic;
using Random = System.Random;

public static class CollectionUtils {
	private static readonly Random rng = new Random();	// one generator, so that shuffles in the same clock tick differ

	public static void Shuffle<T>(this IList<T> list) {
		var n = list.Count;
		while (n > 1) {
			n--;
			var k = rng.Next(n + 1);
			var value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}
