/*
 * Hands out sequential player IDs and team IDs, with the master client as the source. Other
 * clients ask the master by RPC and receive the pair through RequestCompleted, which passes it to
 * the stored callback. A team sign number of -1 always gets a fresh team ID. Any other sign number
 * maps to one team ID, allocated on its first request and reused afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Photon;

public class IDManager : PunBehaviour
{
    public int now_ID_Index;
    public int now_TeamID_Index;
    public List<TeamSignIndex> teamSignIndex;

    private Action<int, int> callBack;

    public int GetID()
    {
        // The post-increment returns the current value, then advances it. Starting from 0, calls
        // return 0, 1, 2 and so on.
        return now_ID_Index++;
    }

    public int GetTeamID()
    {
        return now_TeamID_Index++;
    }

    public int GetTeamID(int teamSignNum)
    {
        for (int i = 0; i < teamSignIndex.Count; i++)
        {
            if (teamSignNum == teamSignIndex[i].teamSignNum)
            {
                return teamSignIndex[i].teamID;
            }
        }

        // For example, with the counter at 3 and a new sign 7, the pair (7, 3) is recorded, 3 is
        // returned and the counter moves to 4. A later request for sign 7 returns 3 again.
        teamSignIndex.Add(new TeamSignIndex
        {
            teamSignNum = teamSignNum,
            teamID = now_TeamID_Index
        });
        return now_TeamID_Index++;
    }

    public void RequestID(int teamSignNum, Action<int, int> _callBack)
    {
        // Only one callback is stored. A second RequestID sent before the first reply replaces it,
        // so both replies reach the newer callback.
        callBack = _callBack;
        if (!PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RequestToMasterClient", PhotonTargets.MasterClient, teamSignNum);
        }
        else
        {
            // The master answers itself directly without an RPC.
            RequestCompleted(GetID(), teamSignNum == -1 ? GetTeamID() : GetTeamID(teamSignNum));
        }
    }

    [PunRPC]
    public void RequestToMasterClient(int teamSignNum, PhotonMessageInfo info)
    {
        // The reply goes only to the client that sent the request.
        photonView.RPC("RequestCompleted", info.sender, GetID(), teamSignNum == -1 ? GetTeamID() : GetTeamID(teamSignNum));
    }

    [PunRPC]
    public void RequestCompleted(int _id, int _teamID)
    {
        // callBack is set only by RequestID. A RequestCompleted arriving on a client that never
        // called it would throw a NullReferenceException.
        callBack(_id, _teamID);
    }
}
