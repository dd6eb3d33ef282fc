/*
 * Lists the players stored in PlayerInformation.LastTeammate and sends friend requests to them.
 * OpenMenu shows the menu and rebuilds one LastTeammateInfoUI row per entry; each row calls
 * FriendRequests with its id, and the ChatHandler result is shown in messageWindow.
 */
using UnityEngine;

public class LastTeammateMenu : MonoBehaviour {
    [SerializeField]
    private MessageWindow messageWindow;
    [SerializeField]
    private LastTeammateInfoUI lastTeammateInfoUI_Prefab;
    [SerializeField]
    private Transform lastTeammateListRoot;
    [SerializeField]
    private UIGrid uiGrid;
    [SerializeField]
    private UIPanel scrollView_UIPanel;

    [SerializeField]
    private UICullContent uiCullContent;

    private float lastFriendRequestsTime;

    public void OpenMenu()
    {
        gameObject.SetActive(true);
        InitializedFriendsList();
    }
    public void CloseMenu()
    {
        gameObject.SetActive(false);
    }




    /// <summary>
    /// Resets the scroll view to zero offset, then parses '/'-separated entries of the form
    /// id|name. Empty entries, such as the one after a trailing '/', are skipped; every other entry
    /// needs a '|' or the index read throws. Example: "idA|nameA/idB|nameB/" yields two rows.
    /// </summary>
    public void InitializedFriendsList()
    {
        ClearFriendsInfoUIs();
        uiCullContent.Reset();
        scrollView_UIPanel.transform.localPosition = Vector3.zero;
        scrollView_UIPanel.clipOffset = Vector2.zero;

        string[] items = PlayerInformation.LastTeammate.Split('/');

        for (int a=0;a< items.Length; a++)
        {
            if (items[a] != string.Empty)
            {
                string[] information = items[a].Split('|');
                LastTeammateInfoUI lastTeammateInfoUI = Instantiate(lastTeammateInfoUI_Prefab, Vector3.zero, Quaternion.identity, lastTeammateListRoot);
                lastTeammateInfoUI.Initialized(this, information[1], information[0]);
            }
        }
        uiGrid.Reposition();
        uiCullContent.Invoke("Initialize", 0.1f);
    }
    private void ClearFriendsInfoUIs()
    {
        // Walks backwards because each DestroyImmediate removes a child at once and shifts later
        // indices.
        for (int a = lastTeammateListRoot.childCount - 1; a >= 0; a--)
        {
            DestroyImmediate(lastTeammateListRoot.GetChild(a).gameObject);
        }
    }




    /// <summary>
    /// Allows one request per second of Time.time; the timestamp starts at 0, so the first second
    /// after startup is refused too, and it is updated before the call whatever the result. Codes 0
    /// and 1 show localized messages, 2 and 3 fixed text, any other code nothing.
    /// </summary>
    public void FriendRequests(string id)
    {

        if (Time.time - lastFriendRequestsTime >= 1)
        {
            lastFriendRequestsTime = Time.time;
            switch (ChatHandler.Instance.FriendRequests(id))
            {
                case 0:
                    Debug.Log("ID不能为空");
                    messageWindow.ShowMessage(Localization.Get("ID can't be empty"));
                    break;
                case 1:
                    Debug.Log("该ID已经是你的好友了");
                    messageWindow.ShowMessage(Localization.Get("This id is your friend already"));
                    break;
                case 2:
                    Debug.Log("发送申请成功");
                    messageWindow.ShowMessage("已发送好友申请，请等待对方回复");
                    break;
                case 3:
                    Debug.Log("发送申请失败");
                    messageWindow.ShowMessage("对方不在线或ID不存在");
                    break;
            }
        }
        else
        {
            Debug.Log("请勿频繁操作");
            messageWindow.ShowMessage("请勿频繁操作");
        }
    }
}
