/*
 * Static checks for Android hardware keys. Call them once per frame, since each reads only the
 * current frame's input.
 */
using UnityEngine;

public class AndroidKeyFunction {
	
	public static bool isBackButton () {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Debug.Log ("Escape");
			return true;
		} else if (Input.GetKeyUp (KeyCode.Backspace)) {
			Debug.Log ("Backspace");
			return true;
		}
		return false;
	}
	
	public static bool isMenuButton () {
		// Unlike the back check, this stays true on every frame the key is held, not only on
		// release.
		if (Input.GetKey (KeyCode.Menu)) {
			return true;
		}
		return false;
	}
	
	
	
}
