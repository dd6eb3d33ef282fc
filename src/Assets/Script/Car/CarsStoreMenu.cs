/*
 * Drives the car store screen. lDrag holds the index of the car being shown; LateUpdate notices
 * when it changes and refreshes the name, HP icons, hit rate, stunt, prices and buy/choose buttons
 * from carInfos at that index. Buying with in-game money checks and deducts
 * PlayerInformation.Money, records the purchase and plays a spin tween. Choosing stores the index
 * with the car's current colour. While the menu is open, CheckAD repeats every second; ad rewards
 * add money and refresh the balance label half a second later.
 */
using UnityEngine;


public class CarsStoreMenu : MonoBehaviour {

	[SerializeField] private LDrag lDrag;
	
	[SerializeField] private UILabel carName_UILabel;
	[SerializeField] private UILabel hp_UILabel;
	[SerializeField] private UILabel carHitRate_UILabel;
	[SerializeField] private UILabel carStunt_UILabel;
	[SerializeField] private UILabel carNeedMoney_Money_UILabel;
	[SerializeField] private UILabel carNeedMoney_Cash_UILabel;
	
	[SerializeField] private UILabel playerMoney_UILabel;

	[SerializeField] public CarInfo[] carInfos;
	
	[SerializeField] private GameObject buyCarButton;
	[SerializeField] private GameObject chooseCarButton;
	[SerializeField] private GameObject[] hps;
	
	[SerializeField] private AudioClip gotNewCarSound;
	[SerializeField] private AudioClip notEnoughMoneySound;

	/// <summary>
	/// Index into hps of the icon now shown, so the next SetHp can hide it.
	/// </summary>
	private int oldHpIndex;


	
	/// <summary>
	/// −1 matches no valid index, so the first LateUpdate sees a change and fills the panel.
	/// </summary>
	[SerializeField] private int oldCarIndex = -1;



	//看廣告拿錢
	[SerializeField] private GameObject waterVideo;
	[SerializeField] private UILabel watchVideoMoney_UILabel;
	[SerializeField] private UIButtonEffect watchVideo_UIButtonEffect;

	[SerializeField] private GameManager gameManager;


	//廣告的時間序 -1:沒廣告 0:30s 1~2:60s
	private int adIndex;



	//開啟選車子Menu
	public void OpenMenu()
	{		
		gameObject.SetActive(true);

		playerMoney_UILabel.text = PlayerInformation.Money.ToString();

		// If this differs from the car last shown, the next LateUpdate rebuilds the panel.
		lDrag.SetNowIndex(PlayerInformation.usingCarIndex);

		// Cancelling first keeps repeated opens from stacking a second repeat.
		CancelInvoke ("CheckAD");

		InvokeRepeating ("CheckAD", 1, 1);
	}
	
	//關閉選車子Menu
	public void CloseMenu()
	{
		CancelInvoke ("CheckAD");
		
		gameObject.SetActive(false);
	}

	
	//更新(車子資訊)UI
	private void UpdateCarUIsInfo()
	{
		
		// Name and stunt are set as localization keys, not display text.
		carName_UILabel.GetComponent<UILocalize> ().key = carInfos [oldCarIndex].carName;
		//更新數字
		carName_UILabel.gameObject.SetActive (false);
		carName_UILabel.gameObject.SetActive (true);
		
		
		SetHp ();

		carHitRate_UILabel.text = carInfos [oldCarIndex].hitRate.ToString() + "%";

		carStunt_UILabel.GetComponent<UILocalize> ().key = carInfos [oldCarIndex].stunt;
		//更新數字
		carStunt_UILabel.gameObject.SetActive (false);
		carStunt_UILabel.gameObject.SetActive (true);

		// A money price of 0 or less means cash only; the cash label then moves to local x 0,
		// otherwise it sits at x 130 beside the money price.
		if (carInfos [oldCarIndex].money > 0) {
			
			//能用金幣買
			carNeedMoney_Money_UILabel.transform.parent.gameObject.SetActive(true);
			carNeedMoney_Money_UILabel.text = carInfos [oldCarIndex].money.ToString();

			carNeedMoney_Cash_UILabel.transform.parent.transform.localPosition = new Vector3(130,0,0);
		} else {

			
			//只能用美元買
			carNeedMoney_Money_UILabel.transform.parent.gameObject.SetActive(false);

			carNeedMoney_Cash_UILabel.transform.parent.transform.localPosition = new Vector3(0,0,0);
		}
		
		//錢
		carNeedMoney_Cash_UILabel.text =  carInfos [oldCarIndex].cash.ToString() + " $";
	}
	
	//設置最大血量
	private void SetHp ()
	{
		// HP 1 to 5 shows hps[0] to hps[4]; any other value shows hps[5] with an "x N" label, so
		// hps needs six entries. Example: hp 7 hides the old icon, shows hps[5] and sets "x 7".
		switch (carInfos [oldCarIndex].hp) {
			
		case 1:
			
			hps [oldHpIndex].SetActive (false);
			
			hps [0].SetActive (true);
			oldHpIndex = 0;
			break;
			
		case 2:
			
			hps [oldHpIndex].SetActive (false);
			
			hps [1].SetActive (true);
			
			oldHpIndex = 1;
			break;
			
		case 3:
			hps [oldHpIndex].SetActive (false);
			
			hps [2].SetActive (true);
			
			oldHpIndex = 2;
			break;
			
		case 4:
			
			hps [oldHpIndex].SetActive (false);
			
			hps [3].SetActive (true);
			
			oldHpIndex = 3;
			break;
			
		case 5:
			
			hps [oldHpIndex].SetActive (false);
			
			hps [4].SetActive (true);
			
			oldHpIndex = 4;
			break;
		default:

			hp_UILabel.text = "x " + carInfos [oldCarIndex].hp.ToString();

			hps [oldHpIndex].SetActive (false);
			
			hps [5].SetActive (true);
			
			oldHpIndex = 5;
			break;
			
		}
	}
	
	//是否擁有
	private void IsOwn ()
	{
		
		// Each ownCars entry is turned to text and parsed; 1 means owned, any other number means
		// not owned.
		int owment = int.Parse (PlayerInformation.ownCars [oldCarIndex].ToString ());
		
		if (owment == 1) {
			buyCarButton.SetActive (false);
			chooseCarButton.SetActive (true);
			
			
			
		} else {
			buyCarButton.SetActive (true);
			chooseCarButton.SetActive (false);
		}	
	}
	
	//買車子(用錢)
	public void BuyCarByMoney ()
	{
		// On failure only the sound plays, since BuyCarFailure has an empty body.
		if (IsEnoughMoney (carInfos [oldCarIndex].money)) {
			
			BuyCarSucceedByMoney ();
			
			
		} else {
			AudioSource.PlayClipAtPoint(notEnoughMoneySound,Vector3.zero);
			BuyCarFailure ();
			
		}
	}
	
	
	//買車子(用美元)
	public void BuyCarByDollar ()
	{
		Debug.Log (oldCarIndex);
	}
	
	//夠不夠錢
	private bool IsEnoughMoney (int needMoney)
	{
		// The >= comparison lets a balance equal to the price buy the car.
		if (PlayerInformation.Money >= needMoney) {
			
			return true;
			
		} else {
			
			return false;
		}
	}
	
	//買車失敗
	private void BuyCarFailure ()
	{
		
	}
	
	//買車成功(用錢)
	private void BuyCarSucceedByMoney ()
	{
		//金錢與選擇紀錄
		PlayerInformation.Money -= carInfos [oldCarIndex].money;
		// Money is deducted before ownership is recorded; IsOwn then swaps Buy for Choose.
		PlayerInformation.BuyCar (oldCarIndex);
		
		
		playerMoney_UILabel.text = PlayerInformation.Money.ToString ();
		
		IsOwn ();
		
		//動畫
		BuyCarAnimation ();
	}
	
	//買車動畫
	private void BuyCarAnimation()
	{
		AudioSource.PlayClipAtPoint(gotNewCarSound,Vector3.zero);
		
		// The tween sits on the shown car's CarInfo object; resetting first replays it from the
		// start on each purchase.
		TweenRotation tweenRotation = carInfos [oldCarIndex].GetComponent<TweenRotation> ();
		
		tweenRotation.ResetToBeginning ();
		
		tweenRotation.Play ();
	}
	
	//買車成功(用美元)
	private void BuyCarSucceedByDollar ()
	{
		// Records ownership without touching Money.
		PlayerInformation.BuyCar (oldCarIndex);
		
		IsOwn ();
	}
	
	//選擇車
	public void ChooseCar ()
	{
		
		// Needs a CarChangeColor on the car's CarInfo object; its current colour is saved with the
		// choice.
		PlayerInformation.ChooseCar (oldCarIndex, carInfos [oldCarIndex].GetComponent<CarChangeColor> ().usingColor);
	}
	
	
	
	void LateUpdate () {
		// Checked every frame; the panel is rebuilt only when the dragged index changes.
		if (lDrag.nowIndex != oldCarIndex) {
			
			oldCarIndex = lDrag.nowIndex;
			
			UpdateCarUIsInfo ();
			
			IsOwn ();
			
		}
		
	}
	
	//看廣告
	
	//檢查廣告
	public void CheckAD()
	{

	}
	//看廣告
	public void WatchVideo()
	{

	}
	//看完廣告
	public void WatchVideoFinished()
	{
		// The full ad adds 100 and the 30-second one adds 20; both hide the video button, reset
		// adIndex to −1 and show the balance after 0.5 s.
		PlayerInformation.Money += 100;
		waterVideo.SetActive (false);
		Invoke ("ShowPlayerMoney", 0.5f);
		
		adIndex = -1;
	}
	//看完廣告
	public void WatchVideoFinished_30()
	{
		PlayerInformation.Money += 20;
		waterVideo.SetActive (false);
		Invoke ("ShowPlayerMoney", 0.5f);
		
		adIndex = -1;
	}
	
	//顯示錢
	private void ShowPlayerMoney()
	{
		
		gameManager.PlayGetMoneySound ();
		// Reactivated in case it was hidden, then pulsed by a replayed scale tween as the text
		// takes the new balance.
		playerMoney_UILabel.gameObject.SetActive (true);  
		TweenScale ts = playerMoney_UILabel.GetComponent<TweenScale> ();
		ts.ResetToBeginning ();
		ts.Play ();
		
		playerMoney_UILabel.text = PlayerInformation.Money.ToString ();
	}
}
