/*
 * Static settings kept in PlayerPrefs. When nothing is saved, BGM and shadows default to 1 and the
 * frame rate to 30.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour {
	public static int BGM {
		get {
			return PlayerPrefs.GetInt("BGM", 1);
		} set {
			PlayerPrefs.SetInt("BGM", value);
		}
	}
	
	public static int FrameRate {
		get {
			return PlayerPrefs.GetInt("Frame", 30);
		} set {
			PlayerPrefs.SetInt("Frame", value);
		}
	}
	
	public static int Shadow {
		get {
			return PlayerPrefs.GetInt("Shadow", 1);
		} set {
			PlayerPrefs.SetInt("Shadow", value);
		}
	}
}
