/*
 * Drives the pre-game countdown in the waiting room and then moves every player into the BigWorld
 * scene. The master client polls the player count once a second and starts or stops the countdown.
 * It sends its decision to the other clients as buffered RPCs, so players who join later receive
 * it as well. Every client works out the remaining seconds from the shared GameSyncTimer clock, so
 * the countdowns agree. When the count reaches zero, the master sends one RPC that shows the
 * loading UI and loads the level on all clients.
 */
using Photon;
using UnityEngine;

public class GameStartCountdown : PunBehaviour {
    bool isStartCountDown;
    bool roomIsOpen;
    
    bool isForceStart;//是否强制立即开始
    bool loadingScene;//是否加载场景

    public int countDownMaxTime = 60;//倒计时最大值
    public int time = 60;//当前时间

    /// <summary>
    /// Reading of the shared clock (GameSyncTimer.totalPassTime) taken when the countdown began.
    /// The master forwards this value, so every client measures elapsed time from the same point.
    /// </summary>
    float whenStartCountDownTime;
    
    bool isFixedNetworkTime;
    
    [SerializeField] UILabel time_UILabel;
    [SerializeField] GameObject loadingGO;
    [SerializeField] ProgressBarUI networkProgressBarUI;

    GameSyncTimer gameSyncTimer;

    void Awake() {
        // Needs an object tagged GameSyncTimer in the scene; CheckPlayerCount and Countdown read
        // its clock.
        gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();
    }

    //强制开始倒计时，立即开始进入游戏场景
    public void ForceStart() {
        // Sent to all clients as a buffered RPC, so a player who joins afterwards also switches to
        // the short countdown.
        photonView.RPC("ForceStart_MasterClient", PhotonTargets.AllBuffered);
    }
    
    [PunRPC]
    void ForceStart_MasterClient() {
        // From now on, CheckPlayerCount skips the player-count test. If a countdown is already
        // running, Countdown recomputes against the old start time with a maximum of 5. For
        // example, started at 100 and forced at 130 gives 5 - 30, which is clamped to 0, and the
        // load starts on the next tick.
        isForceStart = true;
        countDownMaxTime = 5;
        time = 5;
    }

    void Start() {
        //UI初始化
        if (Localization.language == "English") {
            time_UILabel.text = "Players not enough(" + GameCommonProperties.StartGamePlayerCount + "Player)";
        } else {
            time_UILabel.text = "人数不足，无法开始（需" + GameCommonProperties.StartGamePlayerCount + "人)";
        }
        
        // Polls every second, starting one second after Start.
        InvokeRepeating("CheckPlayerCount", 1f, 1f);
    }

    //检查人数是否已经满足开始倒计时的条件
    void CheckPlayerCount() {
        // Only the master decides. It waits until the sync timer has fixed its clock, so the start
        // time it sends is read from the shared clock.
        if (PhotonNetwork.isMasterClient && gameSyncTimer.isFixNetworkTime) {
            if (!isForceStart && PhotonNetwork.room.PlayerCount < GameCommonProperties.StartGamePlayerCount) {
                if (Localization.language == "English") {
                    time_UILabel.text = "Players not enough(" + GameCommonProperties.StartGamePlayerCount + "Player)";
                } else {
                    time_UILabel.text = "人数不足，无法开始（需" + GameCommonProperties.StartGamePlayerCount + "人)";
                }

                // roomIsOpen makes the room visible only once per shortage. Countdown hides the
                // room again when 10 seconds or fewer remain.
                if (!roomIsOpen) {
                    roomIsOpen = true;
                    PhotonNetwork.room.IsVisible = true;
                }

                StopCountDown();
            } else {
                // Runs every second while there are enough players. The guard in StartCountDown
                // turns the repeated calls into no-ops, so the start time is not moved.
                StartCountDown((float) gameSyncTimer.totalPassTime);
            }
        }
    }

    //开始倒计时
    [PunRPC]
    void StartCountDown(float _whenStartCountDownTime) {
        // The flag keeps repeated calls and repeated RPCs from resetting the start time or
        // stacking a second Countdown repeat.
        if (!isStartCountDown) {
            isStartCountDown = true;

            whenStartCountDownTime = _whenStartCountDownTime;

            InvokeRepeating("Countdown", 1f, 1f);
            
            // Clients that receive this RPC run the same method but do not forward it, because
            // they are not master. OthersBuffered also sends it to clients that join later.
            if(PhotonNetwork.isMasterClient)
                photonView.RPC("StartCountDown",PhotonTargets.OthersBuffered,whenStartCountDownTime);
        }
    }

    //停止倒计时
    [PunRPC]
    void StopCountDown() {
        // Mirror of StartCountDown: the flag makes repeated stops harmless, and only the master
        // forwards the stop.
        if (isStartCountDown) {
            isStartCountDown = false;

            CancelInvoke("Countdown");

            if (Localization.language == "English") {
                time_UILabel.text = "Players not enough(" + GameCommonProperties.StartGamePlayerCount + "Player)";
            } else {
                time_UILabel.text = "人数不足，无法开始（需" + GameCommonProperties.StartGamePlayerCount + "人)";
            }
            
            if(PhotonNetwork.isMasterClient)
                photonView.RPC("StopCountDown",PhotonTargets.OthersBuffered);
        }
    }

    //倒计时
    void Countdown() {
        // Example: countDownMaxTime 60, start 100.0, clock 112.7 gives floor(12.7) = 12, so time
        // is 48. The line below clamps negative results to 0.
        time = countDownMaxTime - Mathf.FloorToInt((float) gameSyncTimer.totalPassTime - whenStartCountDownTime);
        time = time < 0 ? 0 : time;

        time_UILabel.text = time.ToString()+"秒后游戏正式开始";

        // Hides the room only when this script made it visible. From then on, new players can no
        // longer find the room.
        if (roomIsOpen && time <= 10 && PhotonNetwork.isMasterClient) {
            roomIsOpen = false;
            PhotonNetwork.room.IsVisible = false;
        }

        //倒计时结束，进入大地图场景
        if (time == 0 && PhotonNetwork.isMasterClient && !loadingScene) {
            // loadingScene stops the repeating Countdown from sending LoadBigWorld again while
            // time stays at 0.
            loadingScene = true;
            photonView.RPC("LoadBigWorld", PhotonTargets.AllBuffered);
        }
    }
    [PunRPC]
    void LoadBigWorld()
    {

        loadingGO.SetActive(true);
        networkProgressBarUI.Initialized(0f);
        // The level load starts 0.1 s later, after the loading object has been switched on and the
        // progress bar reset.
        Invoke("DelayLoad", 0.1f);
    }
    void DelayLoad()
    {
        PhotonNetwork.LoadLevel("BigWorld");
    }
}
