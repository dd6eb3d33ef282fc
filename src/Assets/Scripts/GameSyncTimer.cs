/*
 * Keeps a game clock, totalPassTime, that all clients share, counted in seconds from when the
 * master client set up its clock. Start asks for the server timestamp three times, then fixes the
 * clock after 4 s. The master then sets its clock to zero and sends its PhotonNetwork.time to the
 * others as a buffered RPC. Each client sets its clock to the time that has passed since that
 * master reading. If the client's own clock is not fixed yet, it retries once a second. Between
 * periodic resamples, Update advances the value by frame time.
 */
using Photon;
using UnityEngine;

public class GameSyncTimer : PunBehaviour {
    public bool isFixNetworkTime; //是否已经固定时间

    /// <summary>
    /// Set only once, either on the master or when a client receives the master's start time. It
    /// gates Update and stops any second setup.
    /// </summary>
    bool isInitialized;
    double lastNetworkTime; //上次联网专用时间

    public double totalPassTime = 0; //游戏总时间
    /// <summary>
    /// The authoritative total built from PhotonNetwork.time differences. totalPassTime is reset to
    /// it at each resample, which removes drift from the per-frame additions.
    /// </summary>
    double realTotalPassTime;

    void Start() {
        // Three fetches at 1 s, 2 s and 3 s come before the clock is treated as fixed at 4 s.
        Invoke("FetchServerTimestamp", 1f); //获取联网专用时间
        Invoke("FetchServerTimestamp", 2f);
        Invoke("FetchServerTimestamp", 3f);
        Invoke("FixedNetworkTime", 4f); //4秒后确定联网时钟位置
    }

    void FetchServerTimestamp() {
        PhotonNetwork.FetchServerTimestamp(); //获取网络专用时间
    }

    void FixedNetworkTime() {
        isFixNetworkTime = true; //已确定联网时钟位置
        // Repeats every second, but it does something only on the master and only the first time.
        // On other clients each call does nothing.
        InvokeRepeating("SyncNetworkTime", 0f, 1f);
    }

    void SyncNetworkTime() {
        if (!isInitialized && PhotonNetwork.isMasterClient) //主机，时钟初始化完毕
        {
            isInitialized = true;

            lastNetworkTime = PhotonNetwork.time; //记录主机上次联网专用时钟的时间

            realTotalPassTime = 0; //主机本地总时间为0

            // The master resamples every 3 s. Clients use a 5 s period.
            InvokeRepeating("CalculateRealTotalPassTime", 3f, 3f); //定期计算整个游戏时间（3秒时间误差）

            // Buffered, so clients that join later still get the master's starting time.
            photonView.RPC("RPCSyncNetworkTime", PhotonTargets.OthersBuffered, PhotonNetwork.time); //"授时过程"(主机的联网时间传给客户端)
        }
    }

    //客户端接受主机的联网时间(每隔一段时间头都同步一次,至少是一次)
    [PunRPC]
    void RPCSyncNetworkTime(double _masterClientStartNetworkTime) {
        if (!isInitialized) //客户端的本地时间还没初始化（暂未联网）
        {
            lastNetworkTime = _masterClientStartNetworkTime; //记录主机时间为客户端的上次联网时间

            // A buffered RPC can arrive before this client's own FixedNetworkTime at 4 s. In that
            // case the setup is put off.
            if (isFixNetworkTime) //可直接计算时间
            {
                CancelInvoke("DelaySyncNetworkTime_Client");

                isInitialized = true;

                // Example of a small lag: master start 1000.2 and local time 1000.0 give lostTime
                // -0.2. lastNetworkTime becomes 1000.0, so the clock starts at 0 instead of a
                // negative value.
                if (PhotonNetwork.time - lastNetworkTime < 0) //小于0，有些时间被丢失了
                {
                    var lostTime = PhotonNetwork.time - lastNetworkTime;
                    if (lostTime > -4294967.5 / 2) //差值不到计时周期的一半，只是联网时间的误差（没有重新计时），重新调整时间
                    {
                        lastNetworkTime = lastNetworkTime + lostTime; //修改上次联网时间
                        realTotalPassTime = PhotonNetwork.time - lastNetworkTime; //叠加网络时间差
                    } else {
                        // The code treats 4294967.5 as the length of one cycle of
                        // PhotonNetwork.time. Example: start 4294960.5 and now 3.0 give 7.0 + 3.0
                        // = 10.0 s.
                        realTotalPassTime = (4294967.5 - lastNetworkTime) + PhotonNetwork.time; //叠加联网时间重新计时前的时间
                    }
                } else {
                    realTotalPassTime = PhotonNetwork.time - lastNetworkTime; //叠加网络时间差
                }

                // From here on, each resample adds only the time since this moment.
                lastNetworkTime = PhotonNetwork.time; //记录上次联网时间
                totalPassTime = realTotalPassTime;

                InvokeRepeating("CalculateRealTotalPassTime", 5f, 5f); //定期计算整个游戏时间（5秒时间误差）
            } else {
                CancelInvoke("DelaySyncNetworkTime_Client");
                // CancelInvoke first, so that only one delayed retry is ever pending.
                Invoke("DelaySyncNetworkTime_Client", 1f);
            }
        }
    }

    //客户端延迟同步主机联网时间（客户端没联网）
    void DelaySyncNetworkTime_Client() {
        if (!isInitialized) {
            if (isFixNetworkTime) {
                isInitialized = true;

                if (PhotonNetwork.time - lastNetworkTime < 0) {
                    var lostTime = PhotonNetwork.time - lastNetworkTime;
                    if (lostTime > -4294967.5 / 2) //差值不到计时周期的一半，只是联网时间的误差（没有重新计时），重新调整时间
                    {
                        lastNetworkTime = lastNetworkTime + lostTime; //修改上次联网时间
                        realTotalPassTime = PhotonNetwork.time - lastNetworkTime; //叠加网络时间差（没有精度损失）
                    } else {
                        realTotalPassTime = (4294967.5 - lastNetworkTime) + PhotonNetwork.time; //叠加联网时间重新计时前的时间
                    }
                } else {
                    realTotalPassTime = PhotonNetwork.time - lastNetworkTime; //叠加网络时间差（没有精度损失）
                }

                lastNetworkTime = PhotonNetwork.time; //记录上次联网时间
                totalPassTime = realTotalPassTime;

                InvokeRepeating("CalculateRealTotalPassTime", 5f, 5f); //定期计算整个游戏时间
            } else {
                // Keeps retrying every second until this client's clock is fixed.
                Invoke("DelaySyncNetworkTime_Client", 1f);
            }
        }
    }

    void CalculateRealTotalPassTime() {
        // A drop in PhotonNetwork.time is counted as a wrap: the rest of the old cycle is added to
        // the new reading.
        if (PhotonNetwork.time - lastNetworkTime < 0) //小于0，PhotonNetwork.time重新计时
        {
            realTotalPassTime += (4294967.5 - lastNetworkTime) + PhotonNetwork.time; //叠加PhotonNetwork.time重新计时的时间
        } else {
            realTotalPassTime += PhotonNetwork.time - lastNetworkTime; //叠加网络时间差
        }

        lastNetworkTime = PhotonNetwork.time; //记录上次联网时间

        // Resets the smoothed value. It may jump by up to the error built up since the last
        // resample.
        totalPassTime = realTotalPassTime;
    }

    void Update() {
        if (isInitialized) {
            // Lets readers such as the countdown see time advance smoothly between resamples.
            totalPassTime += Time.deltaTime;
        }
    }
}
