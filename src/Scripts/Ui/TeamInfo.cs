/*
 * Serializable team data: TeammateInfo holds one member, and TeamInfo holds the team IDs plus an
 * ordered member list whose first entry is treated as leader. TeamPlayerInfo pairs a player with a
 * view ID. TeamInfo converts its member list to and from a comma-separated string of
 * pipe-separated fields, so SyncTeamPlayerList can rebuild a list written by
 * GetTeammateInfoListToString.
 */
using System.Collections.Generic;
using UnityEngine;


// 保存一个队友的信息
[System.Serializable]
public struct TeammateInfo
{
    public string playerId;
    public string playerName;
    public bool playerIsReady;
    public int characterNum;

    public TeammateInfo(string _playerId, string _playerName, bool _playerIsReady, int _characterNum)
    {
        playerId = _playerId;
        playerName = _playerName;
        playerIsReady = _playerIsReady;
        characterNum = _characterNum;
    }

    /// <summary>
    /// TeammateInfo is a struct, so these setters change only the copy they are called on; an
    /// element read through teammateInfoList[i] is a copy and must be written back to take effect.
    /// </summary>
    public void SetPlayerID(string _playerId)
    {
        playerId = _playerId;
    }

    public void SetPlayerName(string _playerName)
    {
        playerName = _playerName;
    }

    public void SetReady(bool _playerIsReady)
    {
        playerIsReady = _playerIsReady;
    }

    public void SetCharacterNum(int _characterNum)
    {
        characterNum = _characterNum;
    }
}

// 保存自己队伍的信息
[System.Serializable]
public struct TeamInfo
{
    public string leaderID;
    public string teamID;
    public string channelName;
    /// <summary>
    /// TeamInfo is a struct holding a list reference, so copies share one list until
    /// SyncTeamPlayerList assigns a new list to one of them.
    /// </summary>
    public List<TeammateInfo> teammateInfoList;

    /// <summary>
    /// The leader starts as the first and only member, not ready; _leaderName is stored only in
    /// that entry.
    /// </summary>
    public TeamInfo(string _leaderID, string _leaderName, string _teamID, string _channelName, int _characterNum)
    {
        leaderID = _leaderID;
        teamID = _teamID;
        channelName = _channelName;
        teammateInfoList = new List<TeammateInfo>();
        teammateInfoList.Add(new TeammateInfo(_leaderID, _leaderName, false, _characterNum));
    }

    /// <summary>
    /// 强制同步队伍人员
    /// </summary>
    public void SyncTeamPlayerList(string _playersStr)
    {
        // Entries are split on ',' and fields on '|' as id|name|ready|characterNum, so
        // "7|Ann|True|2,9|Bob|False|0" gives two members with Ann as leader. Ready is true only
        // for the exact text True. int.Parse throws on a non-number, and an entry with fewer than
        // four fields throws.
        string[] team = _playersStr.Split(new char[] { ',' });
        teammateInfoList = new List<TeammateInfo>();
        for (int i = 0; i < team.Length; i++)
        {
            string[] info = team[i].Split(new char[] { '|' });
            teammateInfoList.Add(new TeammateInfo(info[0], info[1], info[2] == ("True") ? true : false, int.Parse(info[3])));
        }
        // Whoever comes first in the string becomes leader.
        leaderID = teammateInfoList[0].playerId;
        Debug.Log("现在队伍人员：" + DebugList());
    }

    /// <summary>
    /// 添加队伍人员
    /// </summary>
    public void AddPlayer(string playerID, string playerName, int characterNum)
    {
        // New members join at the end and not ready, so they cannot become leader while earlier
        // members remain.
        teammateInfoList.Add(new TeammateInfo(playerID, playerName, false, characterNum));
        Debug.Log("现在队伍人员：" + DebugList());
    }

    /// <summary>
    /// 删除队伍人员
    /// </summary>
    public void RemovePlayer(string playerID)
    {
        // Removes only the first entry with that ID, then re-reads the leader from entry 0, so
        // removing the leader promotes the next member. Expects at least one member to remain.
        for (int i = 0; i < teammateInfoList.Count; i++)
        {
            if (teammateInfoList[i].playerId == playerID)
            {
                teammateInfoList.RemoveAt(i);
                break;
            }
        }

        leaderID = teammateInfoList[0].playerId;
        if (leaderID == PlayerInformation.GetPlayerNetworkID())
        {
            Debug.Log("我成为了队长");
        }
        Debug.Log("现在队伍人员：" + DebugList());
    }

    public string DebugList()
    {
        string _str = string.Empty;
        for (int i = 0; i < teammateInfoList.Count; i++)
        {
            // Same layout as GetTeammateInfoListToString but without characterNum, so each entry
            // has three fields.
            _str += teammateInfoList[i].playerId + "|" + teammateInfoList[i].playerName + "|" + teammateInfoList[i].playerIsReady;
            if (i != teammateInfoList.Count - 1)
            {
                _str += ",";
            }
        }
        return _str;
    }

    /// <summary>
    /// 获取所有队伍人员的ID
    /// </summary>
    public string[] PlayerIDListToString()
    {
        string[] playerNetworkIDList = new string[teammateInfoList.Count];
        for (int i = 0; i < teammateInfoList.Count; i++)
        {
            playerNetworkIDList[i] = teammateInfoList[i].playerId;
        }
        return playerNetworkIDList;
    }

    /// <summary>
    /// 获取所有队伍人员的ID 除了队长
    /// </summary>
    public string[] PlayerIDListToString_RemoveLeader()
    {
        // Returns null rather than an empty array when only the leader is present; otherwise
        // returns the IDs from index 1 onward.
        if (teammateInfoList.Count == 1)
        {
            return null;
        }
        else
        {
            string[] playerNetworkIDList = new string[teammateInfoList.Count - 1];
            for (int i = 1; i < teammateInfoList.Count; i++)
            {
                playerNetworkIDList[i - 1] = teammateInfoList[i].playerId;
            }
            return playerNetworkIDList;
        }
    }


    /// <summary>
    /// 获取队伍人员信息string
    /// </summary>
    public string GetTeammateInfoListToString()
    {
        string _str = string.Empty;
        for (int i = 0; i < teammateInfoList.Count; i++)
        {
            // bool prints as True or False, matching the exact True check in SyncTeamPlayerList.
            _str += teammateInfoList[i].playerId + "|" + teammateInfoList[i].playerName + "|" + teammateInfoList[i].playerIsReady + "|" + teammateInfoList[i].characterNum;
            if (i != teammateInfoList.Count - 1)
            {
                _str += ",";
            }
        }
        return _str;
    }

}


/// <summary>
/// 储存当前队伍玩家的内部顺序
/// </summary>
[System.Serializable]
public struct TeamPlayerInfo
{
    public string playerName;
    public string playerID;
    public int playerHumanViewID;

    public TeamPlayerInfo(string _playerName, string _playerID, int _playerHumanViewID)
    {
        playerName = _playerName;
        playerID = _playerID;
        playerHumanViewID = _playerHumanViewID;
    }
}
