/*
 * Tracks how long until the free gift can be claimed, using time fetched from the network rather
 * than the device clock. Start, and any frame after needGetNewTime is set (for example by
 * OnApplicationPause), request the time through GameNetwork. Unanswered requests retry every 60
 * seconds. When the time arrives, leftSecond is computed from the stored last-claim time. From
 * then on, TimeBackwards lowers it once per real-time second and sets canGetGift when it reaches
 * zero.
 */
using UnityEngine;
using System;
using System.Threading;

public class FreeGiftTimer : MonoBehaviour
{
   
    [SerializeField]
    private GameNetwork gameNetwork;

    private Thread getNetworkTimeThread;

    public bool needGetNewTime = false;

    public DateTime lastGotDateTime;

    public bool getNetworkTimeCompleted = false;

    private bool startTimeBackwards = false;

    public bool canGetGift = false;

    private bool isGettingTime = false;

    public int leftSecond;

    private float time;

    // Use this for initialization
    void Start()
    {
        //获得网络时间
        GetNetworkTime();
    }

    /// <summary>
    /// 获得网络时间
    /// </summary>
    public void GetNetworkTime()
    {
        // Once a time has been received this does nothing, which also ends the retry chain
        // scheduled below; Update clears the flag when a fresh time is needed.
        if (!getNetworkTimeCompleted)
        {
            CancelInvoke("DestroyTimeThread");
            getNetworkTimeCompleted = false;
            startTimeBackwards = false;
            canGetGift = false;

            StartCoroutine(gameNetwork.GetNetworkTime(WaittingForNetworkTimeGetBack));

            // Schedules a retry after 60 seconds; it repeats until a reply sets
            // getNetworkTimeCompleted.
            Invoke("GetNetworkTime", 60f);
        }
    }

    /// <summary>
    /// 等待网络时间返回
    /// </summary>
    /// <param name="time">格式化时间.</param>
    public void WaittingForNetworkTimeGetBack(string time)
    {
        // An empty string is treated as a failed request and ignored, so the pending 60-second
        // retry will try again.
        if (time != string.Empty)
        {
            // Convert.ToDateTime parses with the current culture and throws on text it cannot
            // parse.
            lastGotDateTime  = Convert.ToDateTime(time);
            getNetworkTimeCompleted = true;

            CalculateLeftSecond();
        }
    }

    void DestroyTimeThread()
    {
        if (getNetworkTimeThread != null)
        {
            getNetworkTimeThread.Abort();
            getNetworkTimeThread = null;
        }

        if (getNetworkTimeCompleted == false)
        {
            GetNetworkTime();
        }
    }

    /// <summary>
    /// 计算还剩多少秒，获得免费补给物品
    /// </summary>
    void CalculateLeftSecond()
    {
        //上次领取免费补给奖励的日期与网络上获得的时间，经过多少秒
        int allTime = TimeTools.GetTheLastDateTimeToTargetDateTimePassedSecond(lastGotDateTime, TimeTools.StringToDateTime(PlayerInformation.theLastGotFreeGiftDateTime));
        //距离下一次的获得补给的时间还剩余多少时间 = 玩家已经领取的免费补给物品的时间 - 经过多少秒
        leftSecond = PlayerInformation.nextFreeGiftNeedSecond - allTime;

        // The remaining time is clamped at zero. For example, needing 10800 seconds with 3600
        // elapsed leaves 7200; with 12000 elapsed it gives 0 instead of -1200.
        leftSecond = leftSecond < 0 ? 0 : leftSecond;

        startTimeBackwards = true;
    }

    void TimeBackwards()
    {
        if (startTimeBackwards)
        {
            // Uses realtimeSinceStartup, so the countdown continues at the same rate whatever
            // Time.timeScale is.
            if (Time.realtimeSinceStartup - time >= 1)
            {
                time = Time.realtimeSinceStartup;

                // The value keeps decreasing below zero after the gift becomes available, and
                // canGetGift stays true from then on.
                leftSecond --;

                if (leftSecond > 0)
                {
                    canGetGift = false;
                }
                else
                {
                    canGetGift = true;
                }
            }
        }
    }

    void Update()
    {
        if (needGetNewTime)
        {
            // The request is made from Update, and getNetworkTimeCompleted is cleared first,
            // because GetNetworkTime returns early while it is set.
            needGetNewTime = false;
            getNetworkTimeCompleted = false;
            GetNetworkTime();
        }

        TimeBackwards();
    }

    //获得从其他应用程序返回
    void OnApplicationPause()
    {
        needGetNewTime = true;
    }

    /// <summary>
    /// 设置玩家领取物品的时间
    /// </summary>
    public void CalculateTheLastGotFreeGiftDateTime()
    {
        // Stores lastGotDateTime plus the absolute value of leftSecond as the new claim time, then
        // restarts the countdown at 10800 seconds.
        PlayerInformation.SetFreeGiftTime(lastGotDateTime.AddSeconds(Mathf.Abs(leftSecond)).ToString());
        //重新将时间设置为  3小时 0分钟0秒在进行获得物品
        leftSecond = 10800;
    }
}
