/*
 * Shows one of three online rankings in a scrollable NGUI panel. Open runs Initialize, which
 * restores the scroll position and, when no fetch is cooling down, asks the GameNetwork object to
 * start the ranking coroutine chosen by leaderboardNum. A successful response is a '/'-separated
 * list of 'rank|id|value' entries, and each entry becomes one prefab row. The player's own rank,
 * if it is found, goes into a separate row together with the matching local stat. After a success,
 * canUpdate stays false for ten seconds, and during that time reopening or closing keeps the
 * existing rows instead of fetching again.
 */
using UnityEngine;

public class Leaderboard : MonoBehaviour
{
    [SerializeField]
    private int leaderboardNum;

    [SerializeField]
    private GameObject leaderboardPlayerInfo_Prefab;

    [SerializeField]
    private Transform instantiatePoint;

    [SerializeField]
    private LeaderboardPlayerInfo myLeaderboardPlayerInfo;

    [SerializeField]
    private GameObject bgs;//暫時100%顯示用。

    [SerializeField]
    private UIPanel uiPanel;

    [SerializeField]
    private UILabel connecting_UILabel;

    /// <summary>
    /// Captured only on the first Initialize, so later opens restore these values rather than
    /// overwrite them.
    /// </summary>
    private Vector3 instantiatePoint_OriginLocalPosition;
    private Vector2 uiPanel_Offset;
    private bool wasInitialize;

    /// <summary>
    /// False from a successful fetch until Wait runs ten seconds later; it gates both the new
    /// request in Initialize and the clearing in Close.
    /// </summary>
    private bool canUpdate = true;

    /// <summary>
    /// Rank string of the local player from the last response, or '--' when the player's id was not
    /// in it.
    /// </summary>
    private string playerNum;

    public void Open()
    {
        Initialize();
        gameObject.SetActive(true);
    }

    public void Close()
    {
        // During the cool-down the rows and the player's row are kept, so the next Open shows them
        // without a new request.
        if(canUpdate)
        {
            ClearPlayerInfos();
            myLeaderboardPlayerInfo.Clear();
        }
        gameObject.SetActive(false);
    }

    private void Initialize()
    {
        connecting_UILabel.GetComponent<UILocalize>().key = "Connecting...";
        // Deactivating and reactivating the label makes its UILocalize apply the key just
        // assigned.
        connecting_UILabel.gameObject.SetActive(false);
        connecting_UILabel.gameObject.SetActive(true);

        if(!wasInitialize)
        {
            wasInitialize = true;

            instantiatePoint_OriginLocalPosition = instantiatePoint.localPosition;
            uiPanel_Offset = uiPanel.clipOffset;
        }

        // Position and clip offset are restored together so the rows line up with the visible area
        // again.
        instantiatePoint.localPosition = instantiatePoint_OriginLocalPosition;
        uiPanel.clipOffset = uiPanel_Offset;

        if(canUpdate)
        {
            // bgs stays visible from the request until a successful response hides it; a failure
            // leaves it shown.
            bgs.SetActive(true);//暫時100%顯示用。
            GetPlayerInfoFromNetwork();
        }
    }

    private void GetPlayerInfoFromNetwork()
    {
        switch(leaderboardNum)
        {
            case 0:
                // The coroutine is started by name on the GameNetwork component found by tag, with
                // this leaderboard as its argument.
                GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("UpdateSurvivedTimesRank", this);
                break;
            case 1:
                GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("UpdateWeekSurvivedTimesRank", this);
                break;
            case 2:
                GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("UpdateKilledEnemyRank", this);
                break;
        }
    }

    public void GetPlayerInfoFromNetworkSucceed(string playerInfoss)
    {
        // '1|a|50/2|b|40/' splits into three parts, the last one empty, which
        // InstantiatePlayerInfos skips by stopping one short.
        string[] playerInfos = playerInfoss.Split("/"[0]);
        canUpdate = false;

        // Cancelling first restarts the ten-second window on repeated successes instead of
        // stacking invocations.
        CancelInvoke("Wait");
        Invoke("Wait", 10.0f);

        InstantiatePlayerInfos(playerInfos);

        // playerNum was set by InstantiatePlayerInfos just above, so that call must come first.
        switch(leaderboardNum)
        {
            case 0:
                myLeaderboardPlayerInfo.Initialize_My(playerNum, PlayerInformation.surviveQuantity.ToString(), true);
                break;
            case 1:
                myLeaderboardPlayerInfo.Initialize_My(playerNum, PlayerInformation.weekSurviveQuantity.ToString(), true);
                break;
            case 2:
                myLeaderboardPlayerInfo.Initialize_My(playerNum, PlayerInformation.totalKillsQuantity.ToString(), true);
                break;
        }

        bgs.SetActive(false);//暫時100%顯示用。
    }

    public void GetPlayerInfoFromNetworkFailed()
    {
        connecting_UILabel.GetComponent<UILocalize>().key = "Connection fails，Please retry";
        connecting_UILabel.gameObject.SetActive(false);
        connecting_UILabel.gameObject.SetActive(true);
    }

    public void InstantiatePlayerInfos(string[] playerInfos)
    {
        ClearPlayerInfos();
        playerNum = "--";
        // Each entry is rank|networkId|value; rows step down 74.5 units, so row 2 sits at y =
        // -149.
        for(int i=0; i<playerInfos.Length-1; i++)
        {
            string[] playerInfo = playerInfos[i].Split("|"[0]);

            GameObject go = GameObject.Instantiate(leaderboardPlayerInfo_Prefab) as GameObject;
            go.transform.parent = instantiatePoint;
            go.transform.localPosition = new Vector3(0.0f, i * -74.5f, 0.0f);
            go.transform.localScale = Vector3.one;

            // A match on the network id marks the row as the player's and records its rank.
            if(PlayerInformation.GetPlayerNetworkID() == playerInfo[1].ToString())
            {
                go.GetComponent<LeaderboardPlayerInfo>().Initialize(playerInfo[0].ToString(), playerInfo[2].ToString(), true);
                playerNum = playerInfo[0].ToString();
            }
            else
            {
                go.GetComponent<LeaderboardPlayerInfo>().Initialize(playerInfo[0].ToString(), playerInfo[2].ToString(), false);
            }
        }
    }

    public void ClearPlayerInfos()
    {
        for(int i=instantiatePoint.childCount-1; i>=0; --i)
        {
            Destroy(instantiatePoint.GetChild(i).gameObject);
        }
    }

    private void Wait()
    {
        canUpdate = true;
    }
}
