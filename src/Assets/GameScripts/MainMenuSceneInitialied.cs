/*
 * Prepares the main menu on Awake: it loads saved data, sets the menu game state, applies the
 * options, and shows the Chinese or English title depending on the language. It then asks
 * GameNetwork for the network time every five seconds, starting after one, until an answer
 * arrives.
 */
using UnityEngine;

public class MainMenuSceneInitialied : MonoBehaviour
{
    public GameOptionsMenu gameOptionsMenu;

    public GameObject kingOfSurvival_CN;
    public GameObject kingOfSurvival_EN;

    private bool gotNetworkTime;

    private void Awake()
    {
        PlayerInformation.LoadGameDatas();

        GameManager.gameState = GameState.OnMenu;

        gameOptionsMenu.InitializedSetting();

        if(Localization.language == "English")
        {
            kingOfSurvival_CN.SetActive(false);
            kingOfSurvival_EN.SetActive(true);
        }
        else
        {
            kingOfSurvival_CN.SetActive(true);
            kingOfSurvival_EN.SetActive(false);
        }

        InvokeRepeating("GetNetworkTime", 1.0f, 5.0f);
    }

    private void GetNetworkTime()
    {
        if (!gotNetworkTime)
        {
            StartCoroutine(GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().GetNetworkTime(WaittingForNetworkTimeGetBack));
        }
    }

    public void WaittingForNetworkTimeGetBack(string time)
    {
        // An empty string counts as no answer, so polling continues; a non-empty one is parsed
        // with Convert.ToDateTime, which throws on text it cannot parse.
        if(time != string.Empty)
        {
            gotNetworkTime = true;
            PlayerInformation.SetTodayDateTime(System.Convert.ToDateTime(time));
            CancelInvoke("GetNetworkTime");
        }
    }
}
