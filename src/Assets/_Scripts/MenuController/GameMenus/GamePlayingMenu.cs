/*
 * Drives the in-match HUD. Open and close calls toggle control groups such as the joystick, action
 * buttons, microphone and chat. Short tips for reloading, money gained, a full backpack and full
 * weapon slots are shown by activating their object and replaying a fade tween from the start.
 * Each tip stays active until its Hide method deactivates it. The poison-gas warning also starts
 * and stops an outline-colour effect on its label.
 */
using UnityEngine;

public class GamePlayingMenu : MonoBehaviour
{
	[SerializeField]
	private TweenAlpha tips_Reloading_TweenAlpha;
	[SerializeField]
	private TweenAlpha tips_GetItem_TweenAlpha;
	[SerializeField]
	private UILabel tips_GetItem_UILabel;
	[SerializeField]
	private TweenAlpha tips_BackpackWasFull_TweenAlpha;
	[SerializeField]
	private TweenAlpha tips_WeaponWasFull_TweenAlpha;
	[SerializeField]
	private TweenAlpha money_TweenAlpha;
	[SerializeField]
	private TweenScale money_TweenScale;
	[SerializeField]
	private UILabel money_UILabel;
	[SerializeField]
	private TweenAlpha warning_LeaveThePoisonGas_TweenAlpha;
	[SerializeField]
	private UILabelOutLineColor warning_LeaveThePoisonGas_UILabelOutLineColor;
	[SerializeField]
	private GameObject gameTarget;
	public ProgressBarUI healing_ProgressBarUI;
	public ProgressBarUI rescuing_ProgressBarUI;
	[SerializeField]
	private GameObject controlButtons;
	[SerializeField]
	private GameObject humanJoystickController;
	[SerializeField]
	private GameObject microphoneButtons;
	[SerializeField]
    private GameObject chatWindowAndButton;

	public void OpenMenu ()
	{
		// Hides the objective marker every time the menu opens.
		HideGameTarget ();
		this.gameObject.SetActive (true);
	}

	public void CloseMenu ()
	{
		this.gameObject.SetActive (false);
	}

	public void CloseControlButton ()
	{
		controlButtons.SetActive (false);
	}

	public void CloseHumanJoystickController ()
	{
		humanJoystickController.SetActive (false);
	}

	public void OpenControlButton ()
	{
		controlButtons.SetActive (true);
	}

	public void OpenHumanJoystickController ()
	{
		humanJoystickController.SetActive (true);
	}

	public void CloseMicrophoneButtons ()
	{
		microphoneButtons.SetActive (false);
	}

	public void CloseChatWindowAndButton()
	{
		chatWindowAndButton.SetActive (false);
	}

	public void GetItem (GameItemName gameItemName)
	{
	}

	public void WeaponReloading ()
	{
		tips_Reloading_TweenAlpha.gameObject.SetActive (true);
		// Resetting before Play restarts the fade even if the last one is still running, so each
		// reload shows the whole tip.
		tips_Reloading_TweenAlpha.ResetToBeginning ();
		tips_Reloading_TweenAlpha.Play ();
	}

	public void GetMoney ()
	{
		// Runs a fade and a scale pop together and reads the label from PlayerInformation.Money,
		// so it must be called after the balance changes.
		money_TweenAlpha.gameObject.SetActive (true);
		money_TweenAlpha.ResetToBeginning ();
		money_TweenAlpha.Play ();

		money_TweenScale.gameObject.SetActive (true);
		money_TweenScale.ResetToBeginning ();
		money_TweenScale.Play ();

		money_UILabel.text = PlayerInformation.Money.ToString ();
	}

	public void HideGetItemUI ()
	{
		tips_GetItem_TweenAlpha.gameObject.SetActive (false);
	}

	public void HideWeaponReloadingUI ()
	{
		tips_Reloading_TweenAlpha.gameObject.SetActive (false);
	}

	public void HideMoneyUI ()
	{
		money_TweenAlpha.gameObject.SetActive (false);
	}

	public void ShowWarning_LeaveThePoisonGas ()
	{
		warning_LeaveThePoisonGas_TweenAlpha.gameObject.SetActive (true);
		// The outline-colour effect runs only while the warning is visible; the hide call stops
		// it.
		warning_LeaveThePoisonGas_UILabelOutLineColor.Play ();
	}

	public void HideWarning_LeaveThePoisonGas ()
	{
		warning_LeaveThePoisonGas_TweenAlpha.gameObject.SetActive (false);
		warning_LeaveThePoisonGas_UILabelOutLineColor.Stop ();
	}

	void ShowGameTarget ()
	{
		gameTarget.SetActive (true);
	}

	void HideGameTarget ()
	{
		gameTarget.SetActive (false);
	}

	public void ShowTipsBackpackWasFull ()
	{
		tips_BackpackWasFull_TweenAlpha.gameObject.SetActive (true);
		tips_BackpackWasFull_TweenAlpha.ResetToBeginning ();
		// Reset then PlayForward replays the fade from its start each time the tip is shown again.
		tips_BackpackWasFull_TweenAlpha.PlayForward ();
	}

	public void ShowTipsWeaponWasFull ()
	{
		tips_WeaponWasFull_TweenAlpha.gameObject.SetActive (true);
		tips_WeaponWasFull_TweenAlpha.ResetToBeginning ();
		tips_WeaponWasFull_TweenAlpha.PlayForward ();
	}

	public void HideShowTipsBackpackWasFull ()
	{
		tips_BackpackWasFull_TweenAlpha.gameObject.SetActive (false);
	}

	public void HideShowTipsWeaponWasFull ()
	{
		tips_WeaponWasFull_TweenAlpha.gameObject.SetActive (false);
	}
}
