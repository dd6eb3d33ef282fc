/*
 * Rating prompt shown on a counter kept in PlayerPrefs; closing it, directly or after opening the
 * store page, resets the game.
 */
using UnityEngine;

public class RateWindow : MonoBehaviour
{
    [SerializeField]
    private GameManager gameManager;

    //评论开关
    public void OpenMenu(){
        transform.gameObject.SetActive(true);
    }

    //评论开关
    public void CloseMenu()
    {
        transform.gameObject.SetActive(false);
        gameManager.ResetGame();
    }

    //去评价
    public void Rate() {
        //如果是Iphone
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Application.OpenURL("itms-apps://itunes.apple.com/app/id1076224914");
        } else {
            Application.OpenURL("market://details?id=com.ixvatix.carsbattle");
        }
        CloseMenu();
    }

    /// <summary>
    /// 是否显示评论
    /// </summary>
    public bool IsShow()
    {
        // The stored count is decremented on each call and reset to 10 when it reaches 0 or below,
        // so the first call ever returns true and after that every tenth call does.
        int count = PlayerPrefs.GetInt("Rate", 0);
        count--;
        if (count <= 0)
        {
            count = 10;
            PlayerPrefs.SetInt("Rate", count);
            PlayerPrefs.Save();
            return true;
        }
        PlayerPrefs.SetInt("Rate", count);
        PlayerPrefs.Save();
        return false;
    }
}
