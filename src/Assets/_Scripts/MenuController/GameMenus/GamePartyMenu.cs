/*
 * Manages the team lobby view. OpenMenu swaps the main-menu buttons for party controls and starts
 * two repeating checks: one lets the leader start a team match once everyone is ready, the other
 * has non-leaders look up the leader. Slot 0 of players and teammateInfoUIs is the local player,
 * and slots from 1 up show teammates from TeamInfosManager's team list. Ready, cancel and leave
 * actions publish messages on the team channel. PlayerReady, PlayerLeaveParty and
 * PlayerChangeCharacter apply other players' events by finding the slot whose playerID matches.
 * CloseMenu restores the main buttons and cancels both checks.
 */
using UnityEngine;

public class GamePartyMenu : MonoBehaviour
{
	[SerializeField]
	private CharactersManager charactersManager;
	[SerializeField]
	private GameObject leaveParty_Button;
	[SerializeField]
	private GameObject ready_Button;
	[SerializeField]
	private GameObject cancelReady_Button;
	[SerializeField]
	private GameObject fastMatch_Single_Button;
	[SerializeField]
	private GameObject fastMatch_Team_Button;
	[SerializeField]
	private GameObject fastMatch_Team2_Button;
	[SerializeField]
	private GameObject roomButtons_Button;
	[SerializeField]
	private GameObject buttons;
	[SerializeField]
	private GameObject[] players;
	[SerializeField]
	private TeammateInfoUI[] teammateInfoUIs;

	public void OpenMenu ()
	{
		// Party mode caps a team at four players.
		GameCommonProperties.MaxPlayersOfTeam = 4;
		leaveParty_Button.SetActive (true);
		ready_Button.SetActive (true);
		cancelReady_Button.SetActive (false);
		fastMatch_Single_Button.SetActive (false);
		fastMatch_Team_Button.SetActive (false);
		fastMatch_Team2_Button.SetActive (false);
		roomButtons_Button.SetActive (false);
        
        // Ready state is rechecked every second and the leader lookup every three seconds, until
        // CloseMenu cancels them.
        InvokeRepeating ("CheckIsAllReady", 1f, 1f);
        InvokeRepeating ("FindLeader", 3f, 3f);
	}

	public void CloseMenu ()
	{
		leaveParty_Button.SetActive (false);
		ready_Button.SetActive (false);
		cancelReady_Button.SetActive (false);
		fastMatch_Single_Button.SetActive (true);
		fastMatch_Team_Button.SetActive (false);
		fastMatch_Team2_Button.SetActive (true);
		roomButtons_Button.SetActive (true);

		CancelInvoke ("CheckIsAllReady");
		CancelInvoke ("FindLeader");
	}

	public void OpenButtons ()
	{
		buttons.SetActive (true);
	}

	public void CloseButtons ()
	{
		buttons.SetActive (false);
	}

	public void UpdatePlayersStatus ()
	{
		// p starts at 1 and advances only when a teammate is placed or a slot is hidden, so the
		// local player's entry uses no slot. For a list [me, A, B] and four slots: i=0 is skipped,
		// A goes to slot 1, B to slot 2, and i=3 hides slot 3.
		int p = 1;//除了自己的其他玩家計數

		for (int i = 0; i < players.Length; i++) {
			if (i < TeamInfosManager.myTeamInfo.teammateInfoList.Count) {
				if (PlayerInformation.GetPlayerNetworkID () != TeamInfosManager.myTeamInfo.teammateInfoList [i].playerId) {
					players [p].SetActive (true);
					charactersManager.InstantiateCharacter (TeamInfosManager.myTeamInfo.teammateInfoList [i].characterNum, players [p].transform);
					teammateInfoUIs [p].gameObject.SetActive (true);
					teammateInfoUIs [p].SetPlayer (TeamInfosManager.myTeamInfo.teammateInfoList [i].playerId, TeamInfosManager.myTeamInfo.teammateInfoList [i].playerName, TeamInfosManager.myTeamInfo.teammateInfoList [i].playerIsReady);
					p++;
				}
			} else {
				players [p].SetActive (false);
				teammateInfoUIs [p].gameObject.SetActive (false);
				p++;
			}
		}
	}

	public void LeaveParty ()
	{
		// Announces the departure on the team channel before that channel is cleared and left
		// below, since the message needs MyTeamChannel.
		ChatHandler.Instance.Client.PublishMessage (PlayerInformation.MyTeamChannel, "#LeaveParty/" + PlayerInformation.GetPlayerNetworkID () + "/" + PlayerInformation.MyName);
		// Slot 0 is kept with only its ready mark cleared; every teammate slot is hidden.
		for (int i = 1; i < players.Length; i++) {
			players [i].SetActive (false);
		}
		for (int i = 0; i < teammateInfoUIs.Length; i++) {
			if (i == 0)
				teammateInfoUIs [i].IsReady (false);
			else
				teammateInfoUIs [i].gameObject.SetActive (false);
		}

		PlayerInformation.MyTeamChannel = string.Empty;
		PlayerInformation.MyTeamID = string.Empty;

		ChatHandler.Instance.LeaveTeamChannels ();

		CloseMenu ();
	}

    public void PlayerLeaveParty (string playerID)
    {
        for (int i = 0; i < teammateInfoUIs.Length; i++) {
            if (teammateInfoUIs [i].playerID == playerID) {
                teammateInfoUIs [i].gameObject.SetActive (false);
                players [i].SetActive (false);
                break;
            }
        }

        // Only two clients change the team record. If the leaver was the leader, it is the member
        // for whom IsSecond is true; otherwise it is the current leader. Every other member only
        // updates its own slots.
        if (TeamInfosManager.IsLeader (playerID)) {       //離開的玩家是隊長
            if (TeamInfosManager.IsSecond (PlayerInformation.GetPlayerNetworkID ())) {	//這個玩家我是第二位順位
                Debug.Log ("我是顺位第二名玩家");
                TeamInfosManager.MyTeamInfo_RemovePlayer (playerID);

            }
        } else {
            if (TeamInfosManager.IsLeader (PlayerInformation.GetPlayerNetworkID ())) {
                Debug.Log ("我是队长");
                TeamInfosManager.MyTeamInfo_RemovePlayer (playerID);
            }
        }//其他不是發送玩家離開訊息的玩家與不是隊長的玩家，不執行這段
    }

	public void Ready ()
	{
		ready_Button.SetActive (false);
		cancelReady_Button.SetActive (true);
		// Marks the local slot ready before publishing, so the leader's own check below already
		// counts it.
		teammateInfoUIs [0].IsReady (true);
		ChatHandler.Instance.Client.PublishMessage (PlayerInformation.MyTeamChannel, "#Party_PlayerReady/" + PlayerInformation.GetPlayerNetworkID () + "/" + PlayerInformation.MyName);
		CheckIsAllReady ();
	}

	public void CancelReady ()
	{
		ready_Button.SetActive (true);
		cancelReady_Button.SetActive (false);
		teammateInfoUIs [0].IsReady (false);
		ChatHandler.Instance.Client.PublishMessage (PlayerInformation.MyTeamChannel, "#Party_PlayerCancelReady/" + PlayerInformation.GetPlayerNetworkID () + "/" + PlayerInformation.MyName);
		CheckIsAllReady ();
	}

	public void PlayerReady (string playerID, bool isReady)
	{
		for (int i = 0; i < teammateInfoUIs.Length; i++) {
			if (teammateInfoUIs [i].playerID == playerID) {
				teammateInfoUIs [i].IsReady (isReady);
				break;
			}
		}
		CheckIsAllReady ();
	}

	void CheckIsAllReady ()
	{
		if (TeamInfosManager.IsLeader (PlayerInformation.GetPlayerNetworkID ())) {
			// Starts from the number of team members and subtracts one for each slot showing
			// ready; the team-match button appears only at exactly zero. With three members and
			// three ready slots the count is 0 and the button shows; with one not ready it stays
			// hidden. Only the leader runs this.
			int noReadyPlayerCount = TeamInfosManager.myTeamInfo.teammateInfoList.Count;
			for (int i = 0; i < teammateInfoUIs.Length; i++) {
				if (teammateInfoUIs [i].isReady)
					noReadyPlayerCount--;
			}
			if (noReadyPlayerCount == 0)
				fastMatch_Team_Button.SetActive (true);
			else
				fastMatch_Team_Button.SetActive (false);
		}
	}

	public void PlayerChangeCharacter (string playerID, int characterNum)
	{
		for (int i = 0; i < teammateInfoUIs.Length; i++) {
			if (teammateInfoUIs [i].playerID == playerID) {
				// Spawns the new character under the matching slot's transform.
				charactersManager.InstantiateCharacter (characterNum, players [i].transform);
				break;
			}
		}
	}

    void FindLeader ()
    {
        // Members other than the leader ask Photon's friend lookup about the leader's ID.
        if (!TeamInfosManager.IsLeader (PlayerInformation.GetPlayerNetworkID ())) {
            PhotonNetwork.FindFriends (new string[] { TeamInfosManager.myTeamInfo.leaderID });
        }
    }
}
