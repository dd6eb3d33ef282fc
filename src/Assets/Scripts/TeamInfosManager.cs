/*
 * Keeps the local player's team as one static TeamInfo and mirrors membership changes to teammates
 * through the chat client. MyTeamInfo_Create must run first, since every other method reads
 * myTeamInfo. Adding or removing a player edits the local copy and then publishes the whole
 * teammate list on the team channel as "#SyncTeamPlayerList/" followed by the serialized list.
 * MyTeamInfo_SyncTeamPlayerList applies such a list locally and does not publish again.
 */
using UnityEngine;




public class TeamInfosManager
{
    public static TeamInfo myTeamInfo;

    

    public static void MyTeamInfo_Create()
    {
        // The team ID and channel are built from the creator's network ID, "Team", and the
        // millisecond part (0–999) of the local clock, e.g. ID "abc" at 12:00:00.437 gives
        // "abcTeam437".
        PlayerInformation.MyTeamID = PlayerInformation.GetPlayerNetworkID() + "Team" + System.DateTime.Now.Millisecond;
        PlayerInformation.MyTeamChannel = PlayerInformation.GetPlayerNetworkID() + "Team" + System.DateTime.Now.Millisecond;
        myTeamInfo = new TeamInfo(PlayerInformation.GetPlayerNetworkID(), PlayerInformation.MyName, PlayerInformation.MyTeamID, PlayerInformation.MyTeamChannel, PlayerInformation.UsingCharacter);
    }
	public static void MyTeamInfo_AddPlayer(string playerID, string playerName, int characterNum)
	{
        Debug.Log("---MyTeamInfo_AddPlayer---");

        myTeamInfo.AddPlayer(playerID, playerName, characterNum);

        // Publishing comes after the local edit, so the list sent already includes the new player.
        SyncTeamPlayerList();
	}

    public static void MyTeamInfo_RemovePlayer(string playerID)
    {
        Debug.Log("---MyTeamInfo_RemovePlayer---");

        myTeamInfo.RemovePlayer(playerID);

        SyncTeamPlayerList();
    }

    public static void MyTeamInfo_SyncTeamPlayerList(string playerIDList)
    {
        Debug.Log("---MyTeamInfo_SyncTeamPlayerList---");

        myTeamInfo.SyncTeamPlayerList(playerIDList);
    }

    public static bool IsLeader(string playerID)
    {
        // Exact string match against the stored leader ID; a null or different ID gives false.
        if (myTeamInfo.leaderID == playerID)
        {
            return true;
        }
        return false;
    }

    public static bool IsMyTeam(string playerID)
    {
        for (int i = 0; i < myTeamInfo.teammateInfoList.Count; i++)
        {
            if (myTeamInfo.teammateInfoList[i].playerId == playerID)
            {
                return true;
            }
        }
        return false;
    }

    public static bool TeamIsFull()
    {
        // Counts as full at MaxPlayersOfTeam entries or more, so a list that exceeds the limit
        // still reports full.
        if (myTeamInfo.teammateInfoList.Count >= GameCommonProperties.MaxPlayersOfTeam)
        {
            return true;
        }
        return false;
    }
	public static bool IsSecond(string  playerID)
	{
		// "Second" means index 1 of the teammate list; with fewer than two entries nobody is
		// second.
		if(myTeamInfo.teammateInfoList.Count >= 2)
		{
			if(myTeamInfo.teammateInfoList[1].playerId == playerID)
			{
				return true;
			}
		}
		return false;
	}

    public static void TeammateIsReady(string teammateID, bool isReady)
    {
        for (int i = 0; i < myTeamInfo.teammateInfoList.Count; i++)
        {
            if (teammateID == myTeamInfo.teammateInfoList[i].playerId)
            {
                // The entry is read out, changed and stored back, so the change lands in the list
                // even when TeammateInfo is a value type; every entry with a matching ID is
                // updated.
                TeammateInfo teammateInfo = myTeamInfo.teammateInfoList[i];
                teammateInfo.SetReady(isReady);
                myTeamInfo.teammateInfoList[i] = teammateInfo;
            }
        }
    }

    public static void TeammateIsChangeCharacter(string teammateID, int characterNum)
    {
        for (int i = 0; i < myTeamInfo.teammateInfoList.Count; i++)
        {
            if (teammateID == myTeamInfo.teammateInfoList[i].playerId)
            {
                TeammateInfo teammateInfo = myTeamInfo.teammateInfoList[i];
                teammateInfo.SetCharacterNum(characterNum);
                myTeamInfo.teammateInfoList[i] = teammateInfo;
            }
        }
    }

	private static void SyncTeamPlayerList()
	{
        Debug.Log("---SyncTeamPlayerList---");

		// Sends the whole current list rather than the single change, so receivers replace their
		// list instead of patching it.
		ChatHandler.Instance.Client.PublishMessage(PlayerInformation.MyTeamChannel, "#SyncTeamPlayerList" + "/" + myTeamInfo.GetTeammateInfoListToString(), false);
	}
}
