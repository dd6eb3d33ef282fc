/*
 * Picks a fullscreen resolution near a 1280x720 design size, stretched to the device's aspect
 * ratio. The result is cached in static fields.
 */
using UnityEngine;

public class GameResolutionSetting : MonoBehaviour
{
	static int scaleWidth = 0;
	static int scaleHeight;

	void Awake ()
	{
		SetGameResolution ();
	}

	public static void SetGameResolution ()
	{
		// Both at zero means nothing is computed yet. If the adjusted design width is not below
		// the device width, nothing is stored and the next call recomputes.
		if (scaleWidth == 0 && scaleHeight == 0) {

			//解析度數值
			int deviceWidth = Screen.currentResolution.width;   
			int deviceHeight = Screen.currentResolution.height;
			int designWidth = 1280;
			int designHeight = 720;

			//求解析度比例
			float preWHRatio = ((float)designWidth) / ((float)designHeight);      
			float curWHRatio = ((float)deviceWidth) / ((float)deviceHeight);
			// Lengthens whichever design side is short for the device's aspect. On a 1920x1080
			// screen the ratios match, 1280/1920 is below 1, and 1280x720 is chosen.
			if (preWHRatio < curWHRatio) {                                   
				designWidth = Mathf.FloorToInt (designHeight * curWHRatio);
			} else if (preWHRatio > curWHRatio) {
				designHeight = Mathf.FloorToInt (designWidth / curWHRatio);
			}

			//按裝置像素縮放
			float requiredNumberOfDevicePixels = (float)designWidth / (float)deviceWidth;
			if (requiredNumberOfDevicePixels < 1.0f) {
				scaleWidth = designWidth;
				scaleHeight = designHeight;
			}
		}

		// An even width gains one and an odd width loses one, so that 1280 becomes 1281 on the
		// first call and flips again on each later call.
		if (scaleWidth > 0 && scaleHeight > 0) {
			if (scaleWidth % 2 == 0)
				scaleWidth += 1;
			else
				scaleWidth -= 1;
			Screen.SetResolution (scaleWidth, scaleHeight, true);	//true為全螢幕，false則無
		}
	}
}
