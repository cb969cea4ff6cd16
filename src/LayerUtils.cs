/*
 * Checks a GameObject's layer bit against a LayerMask; layer 3 tests mask bit value 8.
 */
using UnityEngine;

public class LayerUtils {

	public static bool IsInLayerMask(GameObject obj, LayerMask mask) {
		if (((mask.value & (1 << obj.layer)) > 0)) {
			return true;
		}
		return false;
	}
}
