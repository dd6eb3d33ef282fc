/*
 * Forms waiting-room teams through chat messages. A team leader broadcasts a recruit message on
 * the room channel every 5 s. A player who receives it sends the leader a private request. The
 * leader adds the player if the team has room and replies with the team id, the team channel and
 * the member list. A player without a team creates their own after 10 s with no successful
 * contact; sending a request pushes that deadline back.
 */
using UnityEngine;

public class GameTeamMatchSystem : MonoBehaviour {

	public Human myHuman;
	
	void Start () {
		// An empty team id means this player has no team yet.
		if (PlayerInformation.MyTeamID != string.Empty)
		{
			if (TeamInfosManager.IsLeader(PlayerInformation.GetPlayerNetworkID()))//我是队长，创建队伍成功
			{

			}
		}
		else//无队伍
		{
			//10秒后，仍然没有队伍，自己创建队伍
			Invoke("CreateNewTeam", 10f);
		}
		
		// Starts right away and repeats every 5 s. The checks inside PartyNeedlayer decide whether
		// anything is sent.
		InvokeRepeating("PartyNeedlayer", 0f, 5f);
	}

	public void ResetGetLastMessageTime()
	{
		// Restarts the 10 s wait, so a player who is asking to join is not put into a new team of
		// their own first.
		CancelInvoke("CreateNewTeam");
		Invoke("CreateNewTeam", 10f);
	}

	//自己创建队伍
	void CreateNewTeam()
	{
		Debug.Log("创建新队伍");
		// The team is created locally before the channel join and FindMyTeam, which read
		// MyTeamChannel and MyTeamID.
		TeamInfosManager.MyTeamInfo_Create();
		
		//自己作为队伍，创建了队伍频道
		ChatHandler.Instance.JoinTeamChannel(PlayerInformation.MyTeamChannel);

		myHuman.FindMyTeam(PlayerInformation.MyTeamID);
	}

	//队长向房间频道广播招募队员
	void PartyNeedlayer()
	{
		// Only a leader of a team that is not full recruits. The message is the tag and the
		// leader's network id, joined by "/".
		if (PlayerInformation.MyTeamID != string.Empty && TeamInfosManager.IsLeader(PlayerInformation.GetPlayerNetworkID()) && !TeamInfosManager.TeamIsFull())
		{
			//自己向房间频道广播组队信息
			ChatHandler.Instance.Client.PublishMessage(ChatHandler.Instance.RoomChannelName, "#Party_NeedPlayer/" + PlayerInformation.GetPlayerNetworkID(), false);

		}
	}
	//收到广播消息，同意加入队伍了，向队长玩家发送申请信息
	public void GetPartyNeedPlayerMessage(string teamLeaderID)
	{
		// Request fields, in order after the tag: requester id, name, character, joined by "/".
		ChatHandler.Instance.Client.SendPrivateMessage(teamLeaderID, "#JoinParty_Request/" + PlayerInformation.GetPlayerNetworkID() + "/" + PlayerInformation.MyName + "/" + PlayerInformation.UsingCharacter, false);
		ResetGetLastMessageTime();
	}
	
	//收到加入队伍请求，如果队伍没满，允许加入队伍
	public  void GetJoinPartyRequestMessage(string playerID, string playerName, int characterNum)
	{
		// Ignores the request when the team is full or the requester is already listed. The player
		// is added before the reply is built, so the member list sent back is taken after the
		// addition.
		if (!TeamInfosManager.TeamIsFull() && !TeamInfosManager.IsMyTeam(playerID))
		{			
			Debug.Log("允许玩家" + playerID + "加入队伍");
                //存储队员列表
                TeamInfosManager.MyTeamInfo_AddPlayer(playerID, playerName, characterNum);

            //向对方发送允许加入队伍的信息
            ChatHandler.Instance.Client.SendPrivateMessage(playerID, "#JoinParty_Reply/" + PlayerInformation.MyTeamID + "/" + PlayerInformation.MyTeamChannel + "/" + TeamInfosManager.myTeamInfo.GetTeammateInfoListToString(), false);
			
		}
	}
	
	//收到允许加入队伍的信息，加入队伍
	public  void GetJoinPartyReplyMessage(string teamID, string channel, string teammateInfoList)
	{
		// Adopts the leader's team id and channel, then replaces the local member list with the
		// one in the reply.
		Debug.Log("已加入到队伍:" + teamID);
		PlayerInformation.MyTeamID = teamID;
		PlayerInformation.MyTeamChannel = channel;
		ChatHandler.Instance.JoinTeamChannel(PlayerInformation.MyTeamChannel);
		TeamInfosManager.MyTeamInfo_SyncTeamPlayerList(teammateInfoList);

		//加入队伍，取消自己创建队伍
		CancelInvoke("CreateNewTeam");

		myHuman.FindMyTeam(PlayerInformation.MyTeamID);
	}
	
	//收到拒绝加入队伍的消息，从队伍中移除该玩家
	public void GetJoinPartyRejectMessage(string playerID)
	{
		Debug.Log(playerID + " 已加入到其他队伍了，拒绝加入");
		// Undoes an addition the leader made in GetJoinPartyRequestMessage for a player who then
		// joined another team.
		TeamInfosManager.MyTeamInfo_RemovePlayer(playerID);
	}
	
	//某个玩家离开队伍
	public  void LeaveParty(string playerID, string teamID)
	{
		// Handled only in the waiting room and only for a team id that is not empty and matches
		// this player's team.
		if (GameManager.gameState == GameState.OnWaittingRoom && teamID != string.Empty)
		{
			if (teamID == PlayerInformation.MyTeamID)
			{
				// When the leader leaves, only the second player in order removes them. When
				// anyone else leaves, only the leader removes them. Other members keep their lists
				// unchanged.
				if (TeamInfosManager.IsLeader(playerID))
				{
					if (TeamInfosManager.IsSecond(PlayerInformation.GetPlayerNetworkID()))//我是队长顺位第二名
					{
						Debug.Log("我是顺位第二名玩家");
						
						TeamInfosManager.MyTeamInfo_RemovePlayer(playerID);
					}
				}
				else if (TeamInfosManager.IsLeader(PlayerInformation.GetPlayerNetworkID()))//我是队长
				{
					Debug.Log("我是队长");

					TeamInfosManager.MyTeamInfo_RemovePlayer(playerID);
				}
			}
		}
	}
}
