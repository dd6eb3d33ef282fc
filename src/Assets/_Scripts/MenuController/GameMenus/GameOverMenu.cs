/*
 * Shows the end-of-match results screen. Callers store the rank, kill count and money earned
 * through the Set methods. OpenMenu then resets the panel and starts three coroutines that count
 * each label toward its stored value, with a tick sound and a scale pop per step. The rank
 * countdown ends by playing a new-best badge if NewScore was called first. Separately, a
 * once-per-second check mirrors the FreeGiftTimer state into the free-gift widgets, and other
 * handlers launch a video ad, credit its reward, open the store rating page and capture a
 * screenshot to share.
 */
using UnityEngine;
using System.Collections;

public class GameOverMenu : MonoBehaviour
{
	/// <summary>
	/// Rank, kills and money for the last match. They are set through SetSurvivor, SetKill and
	/// SetGetMoney and read only by the count-up coroutines, so they must be set before OpenMenu.
	/// </summary>
	private int survicorCount;
	private int killCount;
	private int getMoneyCount;
	/// <summary>
	/// Raised by NewScore and cleared by CloseMenu. It is checked once, after the rank countdown
	/// ends, to decide whether the new-best badge plays.
	/// </summary>
	private bool isNewScore;
	[SerializeField]
	private UILabel survivor_UILabel;
	[SerializeField]
	private UILabel kill_UILabel;
	[SerializeField]
	private UILabel getMoney_UILabel;
	[SerializeField]
	private UILabel best_UILabel;
	[SerializeField]
	private UILabel time_UILabel;
	[SerializeField]
	private UILabel playerMoney_UILabel;
	[SerializeField]
	private GameObject waterVideo;
	[SerializeField]
	private UIButtonEffect watchVideo_UIButtonEffect;
	[SerializeField]
	private UILabel watchVideoMoney_UILabel;
	[SerializeField]
	private GameManager gameManager;
	[SerializeField]
	private GameObject gameName_cn;
	[SerializeField]
	private GameObject gameName_en;
	[SerializeField]
	private AudioClip di_AudioClip;
	[SerializeField]
	private AudioClip newBest_AudioClip;
	[SerializeField]
	private GameObject newScore;
	[SerializeField]
	private FreeGiftTimer freeGiftTimer;
	[SerializeField]
	private UILabel getNextFreeGiftLeftTime_UILabel;
	[SerializeField]
	private GameObject getNextFreeGiftLeftTime_WaitForTime;
	[SerializeField]
	private GameObject getNextFreeGiftLeftTime_GetGift;

	[SerializeField]
	private GameObject survivor;
	[SerializeField]
	private GameObject win;
	[SerializeField]
	private GameObject disconnect;
	[SerializeField]
	private ShareSystem shareSystem;
	[SerializeField]
	private GameObject openWhenScreenshot;
	[SerializeField]
	private GameObject closeWhenScreenshot;

	private void Start ()
	{
		// Polls the free-gift state from the first frame at one-second intervals, whether or not
		// the results screen has been opened.
		InvokeRepeating ("CheckFreeGiftTime", 0f, 1f);
	}

	public void OpenMenu ()
	{
		// Hides the player-money label so it reappears only when ShowPlayerMoney runs after a
		// video reward.
		Reset ();
		this.gameObject.SetActive (true);
		newScore.SetActive (false);
		best_UILabel.text = PlayerInformation.theBestSurviveScore.ToString ();
		PlayAnimation ();

	}

	/// <summary>
	/// Shows the panel without refreshing the best score, hiding the badge or starting the count
	/// animations.
	/// </summary>
	public void OpenMenu2 ()
	{
		Reset ();
		this.gameObject.SetActive (true);
	}

	public void CloseMenu ()
	{
		isNewScore = false;
		this.gameObject.SetActive (false);
	}

	void Reset ()
	{
		playerMoney_UILabel.gameObject.SetActive (false);
	}

	void PlayAnimation ()
	{
		// All three start together but each waits its own delay (0.25 s, 1.5 s, 2.75 s), so the
		// labels seem to count one after another.
		StartCoroutine ("PlaySurvivorAnimation");
		StartCoroutine ("PlayKillAnimation");
		StartCoroutine ("PlayGetMoneyAnimation");
	}

	IEnumerator PlaySurvivorAnimation ()
	{
		survivor_UILabel.text = "第100名";

		yield return new WaitForSeconds (0.25f);
		// The displayed rank starts at 100 and falls to survicorCount in about one second, because
		// speed is the whole distance per second. For rank 12 it falls 88 per second. If
		// survicorCount is 100 or more the loop never runs and the label keeps its starting text.
		float nowCount = 100;
		float speed = (100 - survicorCount) / 1f;
		int oldNum = (int)nowCount;
		TweenScale ts = survivor_UILabel.GetComponent<TweenScale> ();
		while (nowCount > survicorCount) {
			nowCount -= Time.deltaTime * speed;
			// Clamps the last frame's overshoot so the final label shows exactly the stored rank.
			if (nowCount < survicorCount)
				nowCount = survicorCount;
			// Rounding up keeps the label on the higher number until the value has fully passed
			// it. The tick, label update and restarted scale tween happen only when that integer
			// changes, not every frame.
			if (oldNum != Mathf.CeilToInt (nowCount)) {
				AudioSource.PlayClipAtPoint (di_AudioClip, Vector3.zero, 0.5f);
				oldNum = Mathf.CeilToInt (nowCount);
				survivor_UILabel.text = "第" + oldNum.ToString () + "名";
				ts.ResetToBeginning ();
				ts.Play ();
            }
			yield return null;
		}
		if (isNewScore) {
			newScore.SetActive (true);
			TweenScale newScore_TweenScale = newScore.GetComponent<TweenScale> ();
			newScore_TweenScale.ResetToBeginning ();
			TweenAlpha newScore_TweenAlpha = newScore.GetComponent<TweenAlpha> ();
			newScore_TweenAlpha.ResetToBeginning ();
			TweenRotation newScore_TweenRotation = newScore.GetComponent<TweenRotation> ();
			newScore_TweenRotation.ResetToBeginning ();							//new動畫
			newScore_TweenScale.Play ();
			newScore_TweenAlpha.Play ();
			newScore_TweenRotation.Play ();
			AudioSource.PlayClipAtPoint (newBest_AudioClip, Vector3.zero);
		}
	}

	IEnumerator PlayKillAnimation ()
	{
		kill_UILabel.text = "0";
		yield return new WaitForSeconds (1.5f);
		float nowCount = 0;
		// Uses the same one-second pacing as the rank countdown, but counts up from zero and uses
		// the floor. With killCount 0 the loop is skipped and the label stays "0".
		float speed = killCount / 1f;
		int oldNum = (int)nowCount;
		TweenScale ts = kill_UILabel.GetComponent<TweenScale> ();
		while (nowCount < killCount) {
			nowCount += Time.deltaTime * speed;
			if (nowCount > killCount)
				nowCount = killCount;
			if (oldNum != Mathf.FloorToInt (nowCount)) {
				AudioSource.PlayClipAtPoint (di_AudioClip, Vector3.zero, 0.5f);
				oldNum = Mathf.FloorToInt (nowCount);
				kill_UILabel.text = oldNum.ToString ();
				ts.ResetToBeginning ();
				ts.Play ();
            }
			yield return null;
		}
	}

	IEnumerator PlayGetMoneyAnimation ()
	{
		getMoney_UILabel.text = "0";
		yield return new WaitForSeconds (2.75f);
		float nowCount = 0;
		// Same shape as the kill count, starting 1.25 s later.
		float speed = getMoneyCount / 1f;
		int oldNum = (int)nowCount;
		TweenScale ts = getMoney_UILabel.GetComponent<TweenScale> ();
		while (nowCount < getMoneyCount) {
			nowCount += Time.deltaTime * speed;
			if (nowCount > getMoneyCount)
				nowCount = getMoneyCount;
			if (oldNum != Mathf.FloorToInt (nowCount)) {
				AudioSource.PlayClipAtPoint (di_AudioClip, Vector3.zero, 0.5f);
				oldNum = Mathf.FloorToInt (nowCount);
				getMoney_UILabel.text = oldNum.ToString ();
				ts.ResetToBeginning ();
				ts.Play ();
			}
			yield return null;
		}
	}

	/// <summary>
	/// Replaces the rank panel with the win panel. Disconnect does the same with its own panel.
	/// </summary>
	public void Win ()
	{
		survivor.gameObject.SetActive (false);
		win.gameObject.SetActive (true);
	}

	public void Disconnect ()
	{
		survivor.gameObject.SetActive (false);
		disconnect.gameObject.SetActive (true);
	}

	public void SetSurvivor (int survivor)
	{
		survicorCount = survivor;
	}

	public void SetKill (int kill)
	{
		killCount = kill;
	}

	public void SetGetMoney (int money)
	{
		getMoneyCount = money;
	}

	public void SetTime (string str)
	{
		time_UILabel.text = str;
	}

    public void NewScore ()
    {
        isNewScore = true;
    }

	/// <summary>
	/// 99 matches none of the real states (0 connecting, 1 waiting, 2 gift ready), so the first
	/// check always updates the widgets. Later checks switch objects only when the state changes.
	/// </summary>
	int freeGiftState=99;
	void CheckFreeGiftTime ()
	{
		if (freeGiftTimer.getNetworkTimeCompleted) {
			if (freeGiftTimer.canGetGift) {
				if (freeGiftState != 2) {
					freeGiftState = 2;
					getNextFreeGiftLeftTime_WaitForTime.SetActive (false);
					getNextFreeGiftLeftTime_GetGift.SetActive (true);
				}
			} else {
				if (freeGiftState != 1) {
					freeGiftState = 1;
					getNextFreeGiftLeftTime_WaitForTime.SetActive (true);
					getNextFreeGiftLeftTime_GetGift.SetActive (false);
				}
				// While waiting, the countdown text is refreshed on every tick, not only on a
				// state change.
				getNextFreeGiftLeftTime_UILabel.text = FormatConvetor.TimeFormatTo_hh_mm_ss (freeGiftTimer.leftSecond);
			}
		} else {
			if (freeGiftState != 0) {
				freeGiftState = 0;
				getNextFreeGiftLeftTime_WaitForTime.SetActive (true);
				getNextFreeGiftLeftTime_GetGift.SetActive (false);
				// Sets the localization key to the connecting text, then deactivates and
				// reactivates the label so it runs its enable handling again and shows the new
				// key.
				getNextFreeGiftLeftTime_UILabel.GetComponent<UILocalize> ().key = "Connecting";
				getNextFreeGiftLeftTime_UILabel.gameObject.SetActive (false);
				getNextFreeGiftLeftTime_UILabel.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Tries the first ad provider and falls back to the second. Nothing here grants a reward; that
	/// is done by WatchVideoFinished or WatchVideoFinished_30.
	/// </summary>
	public void WatchVideo ()
	{
		if (OneWaySDK.IsReady ()) {
			OneWaySDK.show ();
		} else if (Vungle.isAdvertAvailable ("YOUR_PLACEMENT_ID")) {
			Vungle.playAd ("YOUR_PLACEMENT_ID");
			Debug.Log ("playingad");
		}

	}

	public void WatchVideoFinished ()
	{
		// Credits 100 money, hides the video button and, half a second later, shows the new
		// balance with a sound and scale pop. The _30 variant does the same with 20.
		PlayerInformation.Money += 100;
		waterVideo.SetActive (false);
		Invoke ("ShowPlayerMoney", 0.5f);
		adIndex = -1;
	}

	public void WatchVideoFinished_30 ()
	{
		PlayerInformation.Money += 20;
		waterVideo.SetActive (false);
		Invoke ("ShowPlayerMoney", 0.5f);
		adIndex = -1;
	}

	/// <summary>
	/// Opens the game's store listing, choosing the store by whether the player runs on iPhone.
	/// </summary>
	public void GiveMeGrade ()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			Application.OpenURL ("itms-apps://itunes.apple.com/app/id0000000000");
		else
			Application.OpenURL ("market://details?id=com.example.carbattlegame");
	}

	public void GetFreeGift ()
	{
		freeGiftTimer.CalculateTheLastGotFreeGiftDateTime ();
	}

	void ShowPlayerMoney ()
	{
		gameManager.PlayGetMoneySound ();
		playerMoney_UILabel.gameObject.SetActive (true);
		TweenScale ts = playerMoney_UILabel.GetComponent<TweenScale> ();
		ts.ResetToBeginning ();
		ts.Play ();
		playerMoney_UILabel.text = PlayerInformation.Money.ToString ();
	}

	int adIndex;

	public void ShareResult ()
	{
		StartCoroutine (Screenshot ());
	}

	/// <summary>
	/// Turns on the screenshot-only overlay and hides the parts left out of it. It waits for the
	/// end of the frame so the swapped UI is rendered, captures it to Screenshot.png, restores both
	/// objects, then shares.
	/// </summary>
	public IEnumerator Screenshot ()
	{
		openWhenScreenshot.SetActive (true);
		closeWhenScreenshot.SetActive (false);

		yield return new WaitForEndOfFrame ();

		yield return StartCoroutine (GameCommonlyMethod.CaptureScreenshot ("Screenshot.png"));

		openWhenScreenshot.SetActive (false);
		closeWhenScreenshot.SetActive (true);

		shareSystem.Share_WeChatMoments_MyBattleResult ();
	}
}
