/*
 * Posts forms to a game server for the time, the server version, new IDs and leaderboard uploads,
 * each as a coroutine. Each one hands the response text to a callback or a leaderboard. Every
 * request carries the same hash field plus a method field naming the server action. Leaderboard
 * uploads first make sure a network ID exists, fetching and saving one through GetNewID and
 * SetNewID when it is empty, and report failure for that attempt. GetTodayBestRank also waits for
 * FreeGiftTimer's network time and, on failure, asks the timer for fresh time and starts itself
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameNetwork : MonoBehaviour {

    [SerializeField]
    private FreeGiftTimer freeGiftTimer;

    private string hash = "hashcode";

    public DateTime lastGotDateTime;

    private bool isGettingNetworkTime;

    private bool isGettingTodayBest100;

    private string GetURL()
    {
        // Empty segments are dropped before indexing, so "a||b|c" gives c. Fewer than three
        // entries throws IndexOutOfRangeException.
        string[] IPs = PlayerInformation.ServerIPs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        return IPs[2];
    }


    public IEnumerator GetNetworkTime(Action<string> action)
    {
        // While a request is pending, another call ends at once without calling action.
        if (!isGettingNetworkTime) { 
        isGettingNetworkTime = true;
        WWWForm form = new WWWForm();
        form.AddField("hash", hash);
        form.AddField("method", "GetTime");

            WWW w = new WWW(GetURL(), form);
            yield return w;
            // A failed request passes an empty string, so callers must treat an empty result as
            // failure.
            if (w.error != null)
            {
                action(string.Empty);
            }
            else
            {
                action(w.text);
            }
            isGettingNetworkTime = false;
        }
    }

    public IEnumerator GetServerVersion(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", hash);
        form.AddField("method", "GetServerVersion");

        WWW w = new WWW(GetURL(), form);
        yield return w;
        // On error the callback is never called, so the caller gets no result at all; GetNewID and
        // GetServerVersionAndLimitID behave the same.
        if (w.error != null)
        {
        }
        else
        {
            callBack(w.text);
        }
    }

    public IEnumerator GetNewID(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", hash);
        form.AddField("method", "GetNewID");

        WWW w = new WWW(GetURL(), form);
        yield return w;
        if (w.error != null)
        {
        }
        else
        {
            callBack(w.text);
        }
    }

    //新ID：保存，并作为名字
    private void SetNewID(string text)
    {
        // The trimmed response becomes both the network ID and the player name.
        PlayerInformation.SetPlayerNetworkID(text.Trim());
        PlayerInformation.MyName = text.Trim();
    }


    public IEnumerator GetServerVersionAndLimitID(Action<string> callBack)
    {
        WWWForm form = new WWWForm();
        form.AddField("hash", hash);
        form.AddField("method", "GetServerVersionAndLimitID");

        WWW w = new WWW(GetURL(), form);
        yield return w;
        if (w.error != null)
        {
        }
        else
        {
            callBack(w.text);
        }
    }

    /// <summary>
    /// 上传击杀敌人的数据
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateKilledEnemyRank(Leaderboard leaderboard)
    {

        string id = PlayerInformation.GetPlayerNetworkID();

        // With no ID, a new one is fetched and saved, but this attempt still reports failure; the
        // next call uses the stored ID.
        if (id == string.Empty)
        {
            yield return StartCoroutine(GetNewID(SetNewID));
            leaderboard.GetPlayerInfoFromNetworkFailed();
            yield break;
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("hash", hash);
            form.AddField("method", "UpdateKilledEnemyRank");
            form.AddField("killedEnemy", PlayerInformation.totalKillsQuantity);
            form.AddField("id", id);

            WWW w = new WWW(GetURL(), form);
            yield return w;
            if (w.error != null)
            {
                leaderboard.GetPlayerInfoFromNetworkFailed();
            }
            else
            {
                leaderboard.GetPlayerInfoFromNetworkSucceed(w.text);
            }

        }
    }

    /// <summary>
    /// 上传生存局数的数据
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateSurvivedTimesRank(Leaderboard leaderboard)
    {
        string id = PlayerInformation.GetPlayerNetworkID();

        if (id == string.Empty)
        {
            yield return StartCoroutine(GetNewID(SetNewID));
            leaderboard.GetPlayerInfoFromNetworkFailed();
            yield break;
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("hash", hash);
            form.AddField("method", "UpdateSurvivedTimesRank");
            form.AddField("survivedTimes", PlayerInformation.surviveQuantity);
            form.AddField("id", id);

            WWW w = new WWW(GetURL(), form);
            yield return w;
            if (w.error != null)
            {
                leaderboard.GetPlayerInfoFromNetworkFailed();
            }
            else
            {
                leaderboard.GetPlayerInfoFromNetworkSucceed(w.text);
            }
        }
    }



    /// <summary>
    /// 上传每周生存局数的数据
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateWeekSurvivedTimesRank(Leaderboard leaderboard)
    {
        // The upload runs only once FreeGiftTimer has the network time, which is first passed to
        // SetLastMondayDateTime.
        if (freeGiftTimer.getNetworkTimeCompleted)
        {

            PlayerInformation.SetLastMondayDateTime(freeGiftTimer.lastGotDateTime);

            string id = PlayerInformation.GetPlayerNetworkID();
            if (id == string.Empty)
            {
                yield return StartCoroutine(GetNewID(SetNewID));
                leaderboard.GetPlayerInfoFromNetworkFailed();
                yield break;
            }
            else
            {
                WWWForm form = new WWWForm();
                form.AddField("hash", hash);
                form.AddField("method", "UpdateWeekSurvivedTimesRank");
                form.AddField("weekSurvivedTimes", PlayerInformation.weekSurviveQuantity);
                form.AddField("id", id);

                WWW w = new WWW(GetURL(), form);
                yield return w;
                if (w.error != null)
                {
                    leaderboard.GetPlayerInfoFromNetworkFailed();
                }
                else
                {
                    leaderboard.GetPlayerInfoFromNetworkSucceed(w.text);
                }
            }
        }
        else
        {
            leaderboard.GetPlayerInfoFromNetworkFailed();
            
        }
    }


    /// <summary>
    /// 获取今日吃鸡最好的100名几率
    /// </summary>
    /// <param name="gameLeaderboardMenu">排行榜菜单</param>
    /// <returns></returns>
    public IEnumerator GetTodayBestRank(GameLeaderboardMenu gameLeaderboardMenu)
    {
        // Guard flag that allows one lookup at a time. It is cleared on every exit path below.
        if (!isGettingTodayBest100)
        {
            bool succeed = false;
            string backMessage=string.Empty;
            int time = 0;
            isGettingTodayBest100 = true;
            //确保更新了具体的时间
            while (!freeGiftTimer.getNetworkTimeCompleted)
            {
                yield return new WaitForSeconds(0.1f);
                time++;
                if (time == 50)
                {
                    break;
                }
            }

            if (freeGiftTimer.getNetworkTimeCompleted)
            {
                Debug.Log("已获取时间 : " + freeGiftTimer.lastGotDateTime);
                PlayerInformation.SetTodayDateTime(freeGiftTimer.lastGotDateTime);

                //检查是否存在网络ID
                string id = PlayerInformation.GetPlayerNetworkID();
                if (id == string.Empty)
                {
                    Debug.Log("没有ID");
                    yield return StartCoroutine(GetNewID(SetNewID));
                    // The ID is read again after GetNewID. If it is still empty, the method fails
                    // without retrying.
                    id = PlayerInformation.GetPlayerNetworkID();
                    if (id == string.Empty)
                    {
                        succeed = false;
                        isGettingTodayBest100 = false;
                        gameLeaderboardMenu.GetPlayerInfoFromNetworkFailed();
                        yield break;
                    }
                    else
                    {
                        succeed = true;
                    }
                }
                WWWForm form = new WWWForm();
                form.AddField("hash", hash);
                form.AddField("method", "GetTodayBestRank");
                form.AddField("id", id);
                form.AddField("name", PlayerInformation.MyName);
                form.AddField("chiji", PlayerInformation.TodayBestChiJiScore.ToString());

                WWW w = new WWW(GetURL(), form);
                yield return w;
                if (w.error != null)
                {
                    Debug.Log(w.error);
                    succeed = false;
                }
                else
                {
                    backMessage = w.text;
                    succeed = true;
                }
            }
            else
            {
                succeed = false;
            }

            // Cleared before the retry below, or the restarted call would see the flag and do
            // nothing.
            isGettingTodayBest100 = false;

            if (succeed)
            {
                gameLeaderboardMenu.GetPlayerInfoFromNetworkSucceed(backMessage);
            }
            else
            {
                //失败后重审获取时间
                freeGiftTimer.needGetNewTime = true;
                StartCoroutine(GetTodayBestRank(gameLeaderboardMenu));
            }
        }
    }
}
