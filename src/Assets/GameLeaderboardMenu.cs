/*
 * Shows a ranking list. Opening the menu starts a GameNetwork coroutine, found by tag, and hands
 * it this menu. A reply string passed to the success method is split into records, and each record
 * is rebuilt as a row widget under listRoot. Scroll and culling state are reset around the
 * rebuild.
 */
using UnityEngine;

public class GameLeaderboardMenu : MonoBehaviour
{
    [SerializeField]private GameNetwork gameNetwork;
    public ChiJiPerWeekPlayerInfoUI chiJiPerWeekPlayerInfoUI_Prafab;
    [SerializeField]private Transform listRoot;
    private bool canUpdate;
    [SerializeField]private UICullContent uiCullContent;
    [SerializeField]private UIPanel scrollView_UIPanel;
    [SerializeField]private UIGrid uiGrid;
    
    public void UpdateLeaderboardList(string[] playerInfos)
    {
        ClearFriendsInfoUIs();
        ClearFriendsInfoUIs();
        uiCullContent.Reset();
        scrollView_UIPanel.transform.localPosition = Vector3.zero;
        scrollView_UIPanel.clipOffset = Vector2.zero;
        // Stops one short of the end, so the piece after the final '/' never becomes a row. For
        // example, "a|b|c/" splits into two pieces and only "a|b|c" is shown, as rank 1, with
        // fields b, a and c in that order.
        for (int i = 0; i < playerInfos.Length - 1; i++)
        {
            string[] pInfo = playerInfos[i].Split("|".ToCharArray());
            ChiJiPerWeekPlayerInfoUI ui = Instantiate(chiJiPerWeekPlayerInfoUI_Prafab, Vector3.zero, Quaternion.identity, listRoot);
            ui.Initialized((i + 1), pInfo[1], pInfo[0], pInfo[2]);
        }

        uiGrid.Reposition();
        // Destroy removes the old rows only at the end of the frame, so culling is initialized a
        // moment later, once they are gone.
        uiCullContent.Invoke("Initialize", 0.1f);
    }

    public void OpenMenu()
    {
        this.gameObject.SetActive(true);
        GetPlayerInfoFromNetwork();
    }
    
    public void CloseMenu()
    {
        this.gameObject.SetActive(false);
    }

    void GetPlayerInfoFromNetwork()
    {
        GameNetwork gn = GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>();
        gn.StartCoroutine(gn.GetTodayBestRank(this));
    }

    public void GetPlayerInfoFromNetworkSucceed(string playerInfoss)
    {
        string[] pInfos = playerInfoss.Split("/".ToCharArray());
        canUpdate = false;
        // Cancelling first leaves a single pending timer, so canUpdate becomes true 30 seconds
        // after the latest success.
        this.CancelInvoke("Wait");
        this.Invoke("Wait", 30);
        UpdateLeaderboardList(pInfos);
    }

    public void GetPlayerInfoFromNetworkFailed()
    {

    }
    
    void ClearFriendsInfoUIs()
    {
        for (int i = listRoot.childCount - 1; i >= 0 ; i--)
        {
            Destroy(listRoot.GetChild(i).gameObject);
        }
    }
    
    void Wait()
    {
        canUpdate = true;
    }
}
