/*
 * Opens and closes the match mode list by activating or deactivating its own GameObject.
 */
using UnityEngine;

public class MatchModeListMenu : MonoBehaviour
{
    //開啟選單。
    public void OpenMenu()
    {
        gameObject.SetActive(true);
    }
    //關閉選單。
    public void CloseMenu()
    {
        gameObject.SetActive(false);
    }
}
