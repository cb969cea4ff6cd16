/*
 * Flashes a material between white and red in an endless coroutine; whoever starts it must stop
 * it.
 */
using System.Collections;
using UnityEngine;

public class MaterialUtils {

	public static IEnumerator FlashMaterial(Material material, float intervalTime) {

		while (true) {
			material.color = Color.Lerp (Color.white, Color.red, Mathf.PingPong (Time.time, 1));
			yield return new WaitForSeconds (intervalTime);
		}
	}
}
