/*
 * Options menu. Each toggle reads the stored value from GameOptions, flips it, applies the effect
 * and updates its button. InitializedSetting reapplies the stored shadow and frame settings
 * without messages. The rest opens platform store pages.
 */
using UnityEngine;

public class GameOptionsMenu : MonoBehaviour {
	[SerializeField]
	private MessageWindow messageWindow;
	
	[SerializeField]
	private GameFrameSetting gameFrameSetting;
	
	[SerializeField]
	private GameBGM gameBGM;
	
	[SerializeField]
	private UIButtonEffect shadow_UIButtonEffect;
	
	[SerializeField]
	private UIButtonEffect bgm_UIButtonEffect;
	
	[SerializeField]
	private UIButtonEffect frameRate_UIButtonEffect;
	
	//---
	public void OpenMenu() {
		this.gameObject.SetActive(true);
	}
	
	public void CloseMenu() {
		this.gameObject.SetActive(false);
	}
	
	//---
	public void InitializedSetting() {
		if(GameOptions.Shadow == 0) {
			CloseShadows();
		} else {
			OpenCloseFitShadows();
		}
		// Any stored value other than 30 is treated as 60.
		if(GameOptions.FrameRate == 30) {
			Frame30(false);
		} else {
			Frame60(false);
		}
	}
	
	public void ShadowButton() {
		if(GameOptions.Shadow == 0) {
			OpenCloseFitShadows();
		} else {
			CloseShadows();
		}
	}
	
	/// <summary>
	/// Shadows on selects quality level 0 and shadows off selects level 2, with expensive changes
	/// applied each time.
	/// </summary>
	public void OpenCloseFitShadows() {
		GameOptions.Shadow = 1;
		QualitySettings.SetQualityLevel(0, true);
		shadow_UIButtonEffect.SetButtonState_On();
	}
	
	public void CloseShadows() {
		GameOptions.Shadow = 0;
		QualitySettings.SetQualityLevel(2, true);
		shadow_UIButtonEffect.SetButtonState_Off();
	}
	
	public void BGMButton() {
		if(GameOptions.BGM == 0) {
			OpenBGM();
		} else {
			CloseBGM();
		}
	}
	
	public void OpenBGM() {
		GameOptions.BGM = 1;
		gameBGM.Play();
		bgm_UIButtonEffect.SetButtonState_On();
	}
	
	public void CloseBGM() {
		GameOptions.BGM = 0;
		gameBGM.Stop();
		bgm_UIButtonEffect.SetButtonState_Off();
	}
	
	public void FrameButton() {
		if(GameOptions.FrameRate == 30) {
			Frame60(true);
		} else {
			Frame30(true);
		}
	}
	
	public void Frame30(bool isShowMessage) {
		GameOptions.FrameRate = 30;
		// At 30 FPS the label state is On; Frame60 sets it Off.
		frameRate_UIButtonEffect.SetLabelState_On();
		gameFrameSetting.UpdateFrameRate();
		
		if(isShowMessage) {
			// Only the button path passes true. Startup restores the setting silently.
			messageWindow.ShowMessage(Localization.Get ("FPS set to " , true) + "30");
		}
	}
	
	public void Frame60(bool isShowMessage) {
		GameOptions.FrameRate = 60;
		frameRate_UIButtonEffect.SetLabelState_Off();
		gameFrameSetting.UpdateFrameRate();
		
		if(isShowMessage) {
			messageWindow.ShowMessage(Localization.Get ("FPS set to " , true) + "60");
		}
	}
	
	public void MoreGames() {
		// Opens the iOS store page on iPhone and a market: link on every other platform;
		// GameRating branches the same way.
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("https://itunes.apple.com/us/artist/example-studio/id000000000?mt=8");
		} else {
			Application.OpenURL("market://developer?id=Example+Studio");
		}
	}
	
	public void GameRating() {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("itms-apps://itunes.apple.com/app/id000000000");
		} else {
			Application.OpenURL("market://details?id=com.example.carsbattle");
		}
	}
	
	public void Restore() {
	
	}
}
