/*
 * Reacts to the app pausing by handing the Photon master role to the next player and making the
 * registered Human stop judging its own damage. It turns that back on at the next Update.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
	private Human myHuman = null;
	private float enterBackgroundTime;
	private bool inBackground;

	public void LoginMyHuman( Human _myHuman )
	{
		myHuman = _myHuman;
	}

	void OnApplicationPause()
	{
		// 将主机权转移给其他玩家，仅主机玩家会数据缓存，所以当进入后台的是主机玩家时，就需要转移主机权
		if (PhotonNetwork.isMasterClient) 
		{
			PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
		}

		// 仅挂后台玩家可以锁血
		if (myHuman != null)
		{
			inBackground = true;
			myHuman.SetSelfJudgmentDamage(false);
			enterBackgroundTime = Time.realtimeSinceStartup;
		}
		
		// Flushes queued commands immediately, including the master-client change.
		PhotonNetwork.SendOutgoingCommands();
	}

	void Update()
	{
		if (inBackground) 
		{
			// Cleared on the first frame after the pause callback, so damage judgement is
			// re-enabled only once.
			inBackground = false;
			if (myHuman != null)
			{
				myHuman.SetSelfJudgmentDamage(true);
			}
		}
	}
}
