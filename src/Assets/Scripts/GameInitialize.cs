/*
 * Runs startup setup in Awake. It requests a network ID when none is stored, loads saved game
 * data, and pushes the saved BGM and shadow options into the options menu. It then polls every
 * second until the free gift timer has network time, records that time once, and stops polling.
 */
using UnityEngine;

public class GameInitialize : MonoBehaviour
{
    [SerializeField]
    GameOptionsMenu gameOptionsMenu;

    [SerializeField]
    FreeGiftTimer freeGiftTimer;

    void Awake()
    {
        if (PlayerInformation.GetPlayerNetworkID() == string.Empty)
        {
            GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().StartCoroutine("GetNewID");
        }
            
        PlayerInformation.LoadGameDatas();

        if (GameOptions.BGM == 0)
        {
            gameOptionsMenu.CloseBGM();
        }
        else
        {
            gameOptionsMenu.OpenBGM();
        }

        if (GameOptions.Shadow == 0)
        {
            gameOptionsMenu.CloseShadows();
        }
        else
        {
            gameOptionsMenu.OpenCloseFitShadows();
        }

        //因為開發者可以掛機 所以不准手動更改時間來領取金幣 上次的領取金幣時間會儲存現在的時間
        InvokeRepeating("SetLastMondayDateTime", 1f, 1f);
    }

    void SetLastMondayDateTime()
    {
        // Polls until the timer's network time is ready, then stores it once and cancels the
        // repeat.
        if (freeGiftTimer.getNetworkTimeCompleted)
        {
            PlayerInformation.SetLastMondayDateTime(freeGiftTimer.lastGotDateTime);
            CancelInvoke("SetLastMondayDateTime");
        }
    }

}
