/*
 * Runs one networked match round from start to end screen. It keeps a registry of living Human
 * objects and of cars, shows the live survivor count, and decides win, loss or observer mode each
 * time SurvivorDie removes someone. Static fields (gameState, random seed, survivor count, indoor
 * flags) are shared with other scripts. The End state guards GameOver, Win and Disconnect so each
 * one runs its body once per round. On the master client it also shares a random seed over RPC,
 * forces a death or car exit for humans whose owners drop out, and switches car rigidbodies
 * between kinematic and simulated when Photon ownership moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏过程主管理
/// </summary>
public class GameManager : Photon.PunBehaviour {

    /// <summary>
    /// 游戏难度等级
    /// </summary>
    public static int gameDifficultyLevel = 1;
    /// <summary>
    /// Phase of the match, static so other scripts can read it. GameStart and GameResume set
    /// OnWaittingRoom, ResetGame sets OnMenu, and the end paths set End. OnBigWorld is only
    /// compared in this class.
    /// </summary>
    public static GameState gameState;



    //==========================================游戏菜单组件
    [SerializeField]
    private GameObject logo;
    [SerializeField]
    private GameMainMenu gameMainMenu;
    [SerializeField]
    private GamePlayingMenu gamePlayingMenu;
    [SerializeField]
    private GameObject gameResumeMenu;
    [SerializeField]
    private GameOverMenu gameOverMenu;
    [SerializeField]
    private GameWinMenu gameWinMenu;

    /// <summary>
    /// Kept equal to humanList.Count each time a human is registered or removed.
    /// </summary>
    [SerializeField]
    private UILabel nowSurvivorCount_UIlabel;

    [SerializeField]
    private PlayerCreater playerCreater;
    [SerializeField]
    private GameResetSystem gameResetSystem;
    [SerializeField]
    private GameBGM gameBGM;
    [SerializeField]
    private GameCamera gameCamera;
    [SerializeField]
    private PlantAndStoneCreater plantAndStoneCreater;

    [SerializeField]
    private AudioClip gameOverSound;
    [SerializeField]
    private AudioClip getMoneySound;

    //=============================毒气圈
    [SerializeField]
    private PoisonGas poisonGas;

    //游戏提示
    [SerializeField]
    private GameTutorial gameTutorial;

    [SerializeField]
    private BroadcastSystem broadcastSystem;


    [SerializeField]
    private Helicopter helicopter;

    [SerializeField]
    private AmbientSystem ambientSystem;
    [SerializeField]
    private CloudSystem cloudSystem;

    [SerializeField]
    private RateWindow rateWindow;

    [SerializeField]
    private GameObserverMenu gameObserverMenu;
    //===================小地图根物体
    [SerializeField]
    private GameObject miniMapTextureRoot1;
    [SerializeField]
    private GameObject miniMapTextureRoot2;
    //==================

    [SerializeField]
    private TeammateManager teammateManager;





    //同步系统，主要用于车辆的等控制权问题
    [SerializeField]
    private SycManager sycManager;


    [SerializeField]
    private GameTeamMatchSystem gameTeamMatchSystem;

    [SerializeField]
    private FreeGiftTimer freeGiftTimer;

    /// <summary>
    /// Hidden whenever a win, game-over or disconnect screen opens.
    /// </summary>
    [SerializeField]
    private GameObject messages_WhenWinOrGameOverClose;

    /// <summary>
    /// Hidden on entering observer mode.
    /// </summary>
    [SerializeField]
    private GameObject messages_WhenObserverModeClose;



    /// <summary>
    /// 战场随机数种子
    /// </summary>
    public static int gameRandomSeed;
    /// <summary>
    /// 战场随机数种子是否初始化
    /// </summary>
    public static bool wasInitializedRandomSeed;

    /// <summary>
    /// 战斗中剩余的人数
    /// </summary>
    public static int leftSurvivorCount;
    //战斗中的人列表
    private List<Human> humanList = new List<Human>();

    //战斗中的车辆列表
    private List<CarRigidbodyIsKinematicControl> carRigidbodyIsKinematicControlList = new List<CarRigidbodyIsKinematicControl>();

    /// <summary>
    /// Set by CalculateScoreAndTime as a rank: the humans still listed, plus one when the local
    /// human is no longer among them. Lower is better, and 1 means the player outlasted everyone.
    /// </summary>
    private int gameScore;//游戏积分
    /// <summary>
    /// Money earned this round: +1 per kill in PlayerKill and +300 in WinAddMoney, both outside
    /// custom rooms only. Cleared by Reset.
    /// </summary>
    private int getMoney;//获取的金钱
    /// <summary>
    /// Time.time when GameStart ran; CalculateScoreAndTime subtracts it to get the round length.
    /// </summary>
    private float gameStartTime;//游戏开始的时间
    /// <summary>
    /// The round length formatted as mm:ss, shown on the end menu.
    /// </summary>
    private string gamePassTime;//游戏通过的时间

    /// <summary>
    /// 击杀敌人的数量
    /// </summary>
    public int playerKills;

    private int idIndex;

    private int myID;//自己的ID
    /// <summary>
    /// 玩家是否游戏结束
    /// </summary>
    private bool playerIsGameOver = false;
    /// <summary>
    /// 玩家是否在室内地图
    /// </summary>
    public static bool playerIsIndoor;
    /// <summary>
    /// 玩家当前所在的室内地图层级编号（从0开始）
    /// </summary>
    public static int playerFloorNum;


    //是否为自定义房间
    private bool isCustomRoom;

    /// <summary>
    /// Set by ForceLeaveRoom so OnLeftRoom loads MainMenu whatever gameState is.
    /// </summary>
    private bool forceLeaveRoom;




    /// <summary>
    /// Awake schedules the cloud preset and the master-side disconnect sweep. In the waiting room
    /// it frees the local player's reserved slot; in any other state it reads whether this is a
    /// custom room.
    /// </summary>
    private void Awake()
    {
        playerIsGameOver = false;

        // Invoke finds methods by name string, so renaming RandomBornPoint silently stops this
        // call.
        Invoke("RandomBornPoint", 1);

        // Starts after 30 seconds and repeats every 5. CheckHumanIsDisconnect returns at once on
        // non-master clients, so only the master acts.
        InvokeRepeating("CheckHumanIsDisconnect", 30, 5);



        if (gameState == GameState.OnWaittingRoom)
        {
            if (PhotonNetwork.room.ExpectedUsers != null)
            {
                for (int i = 0; i < PhotonNetwork.room.ExpectedUsers.Length; i++)
                {
                    if (PlayerInformation.GetPlayerNetworkID() == PhotonNetwork.room.ExpectedUsers[i])
                    {
                        Debug.Log("找到自己的id，去除预留");
                        PhotonNetwork.room.RemoveExpectedUsers(PlayerInformation.GetPlayerNetworkID());
                        // Returning here leaves isCustomRoom at its default false, because the
                        // custom-room check runs only in the else branch.
                        return;
                    }
                }
            }

        }
        else
        {
            ExitGames.Client.Photon.Hashtable hashtable = PhotonNetwork.room.CustomProperties;
            // A missing key counts as not custom. The cast assumes the stored property is a bool.
            if (hashtable.ContainsKey("IsCustomRoom") && (bool)hashtable["IsCustomRoom"])
            {
                isCustomRoom = true;
            }
            else
            {
                isCustomRoom = false;
            }
        }
        
    }

    /// <summary>
    /// Logs the reserved IDs joined by '|', then the reserved count and the current player count,
    /// or a no-reservation message.
    /// </summary>
    private void DebugExpectedUsers()
    {
        if (PhotonNetwork.room.ExpectedUsers != null)
        {
            string s = string.Empty;
            for (int i = 0; i < PhotonNetwork.room.ExpectedUsers.Length; i++)
            {
                s += PhotonNetwork.room.ExpectedUsers[i] + "|";
            }
            s += "总预留人数：" + PhotonNetwork.room.ExpectedUsers.Length + "|现在房间人数：" + PhotonNetwork.room.PlayerCount;
            Debug.Log(s);
        }
        else
        {
            Debug.Log("没有预留");
        }
    }
    //====================================战场数据相关
    public void LoginHuman(Human _human)
    {
        // Duplicates are not checked, so adding the same human twice counts it twice.
        // leftSurvivorCount also still includes destroyed entries until SurvivorDie prunes them.
        humanList.Add(_human);
        leftSurvivorCount = humanList.Count;
        nowSurvivorCount_UIlabel.text = humanList.Count.ToString();
    }

    /// <summary>
    /// Cars registered here are the only ones OnOwnershipTransfered updates.
    /// </summary>
    public void LoginCar(CarRigidbodyIsKinematicControl _carRigidbodyIsKinematicControl)
    {
        carRigidbodyIsKinematicControlList.Add(_carRigidbodyIsKinematicControl);
    }

    /// <summary>
    /// Linear search that skips destroyed entries. The first match wins, and null is returned when
    /// nothing matches.
    /// </summary>
    public Human FindHumanByID(string _id)
    {
        for (int i = 0; i < humanList.Count; i++)
        {
            if (humanList[i] != null)
            {
                if (humanList[i].id == _id)
                {
                    return humanList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as FindHumanByID, but returns playerName, or an empty string when there is no
    /// match.
    /// </summary>
    public string FindHumanNameByID(string _id)
    {

        for (int i = 0; i < humanList.Count; i++)
        {
            if (humanList[i] != null)
            {
                if (humanList[i].id == _id)
                {
                    return humanList[i].playerName;
                }
            }

        }
        return string.Empty;
    }

    /// <summary>
    /// Only the master picks the seed: the current wall-clock second, so a value from 0 to 59.
    /// OthersBuffered keeps the RPC in the room buffer, so players who join later also receive it.
    /// The master sets its own copy directly.
    /// </summary>
    [PunRPC]
    public void SetGameRandomSeed()
    {
        if (PhotonNetwork.isMasterClient)
        {
            wasInitializedRandomSeed = true;
            gameRandomSeed = System.DateTime.Now.Second;
            photonView.RPC("RPCSetGameRandomSeed", PhotonTargets.OthersBuffered, gameRandomSeed);
        }
    }

    /// <summary>
    /// Receiving side of the seed RPC. It marks the seed as initialized so readers of
    /// wasInitializedRandomSeed know the value arrived.
    /// </summary>
    [PunRPC]
    public void RPCSetGameRandomSeed(int _gameRandomSeed)
    {
        wasInitializedRandomSeed = true;
        gameRandomSeed = _gameRandomSeed;
    }


    /// <summary>
    /// Called one second after Awake and again from ResetGame. Its only step is presetting the
    /// clouds.
    /// </summary>
    private void RandomBornPoint()
    {
        cloudSystem.PersetCloud();
    }



    public void StartGameButtonOpen()
    {
    }



    /// <summary>
    /// A destroyed Unity object tests false, so repeat calls do nothing.
    /// </summary>
    public void DestroyLogo()
    {
        if (logo)
        {
            Destroy(logo);
        }
    }

    /// <summary>
    /// Walks the list backwards so that a ForceDie leading to removal does not skip entries. It
    /// targets humans whose isMine is false but whose photonView is owned by this master client.
    /// </summary>
    private void CheckHumanIsDisconnect()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            if (humanList[i] != null && !humanList[i].isMine)
            {
                if(humanList[i].photonView.isMine)
                {
                    humanList[i].ForceDie();
                }
            }
        }

    }

    //================================游戏结束功能
    public void SurvivorDie(bool isMine, Human _human)
    {
        Debug.Log("幸存者死亡或离线");
        // Walking backwards lets RemoveAt run without skipping entries, and destroyed (null)
        // humans are pruned in the same pass. If _human was not found, a repeated death report
        // returns below before any count or outcome logic runs.
        bool removed = false;
        for (int i = humanList.Count - 1; i >= 0; i--)
        {
            if (humanList[i] == _human) {
                humanList.RemoveAt(i);
                removed = true;
            }
            else if(humanList[i] == null)
            {
                humanList.RemoveAt(i);
            }
        }
        if (!removed)
        {
            Debug.Log("重复死亡，不执行");
            return;
        }
        Debug.Log("不重复，继续");

        leftSurvivorCount = humanList.Count;
        nowSurvivorCount_UIlabel.text = humanList.Count.ToString();


        // Outcomes are only decided in OnBigWorld; in any other state only the count and label
        // change.
        if (gameState == GameState.OnBigWorld)
        {
            // Dropping a dead teammate from teammateManager keeps TeammateAllDeath accurate for
            // the checks below.
            if (_human.teamID == PlayerInformation.MyTeamID)
            {
                teammateManager.Logout(_human);
            }
            // When the local player dies, the round ends only if the whole team is dead; otherwise
            // the player keeps watching in observer mode. The return skips the team-outcome check.
            if (isMine)
            {
                if (teammateManager.TeammateAllDeath())
                {
                    GameOver();
                }
                else
                {
                    EnterObserverMode();
                }
                return;
            }

            //判断如果有人队伍标识不相同则游戏继续
            if (humanList.Count > 0 && humanList.Count <= 10) {
                bool _isStillPKing = false;
                string _leftTeamID = humanList[0].teamID;
                for (int i = 0; i < humanList.Count;i++)
                {
                    if (_leftTeamID != humanList[i].teamID)
                    {
                        //仍然还是敌对状态
                        _isStillPKing = true;
                        break;
                    }
                }
                if (_isStillPKing)
                {
                    if (teammateManager.TeammateAllDeath())
                    {
                        GameOver();
                    }
                }
                //如果决出胜负
                else if (_leftTeamID == PlayerInformation.MyTeamID)
                {
                    Win();
                }
                else
                {
                    GameOver();
                }

            }
            else
            {
                //如果队友全部死亡
                if (teammateManager.TeammateAllDeath())
                {
                    GameOver();
                }
            }
        }
    }



    /// <summary>
    /// 击杀得分
    /// </summary>
    public void PlayerKill()
    {
        // Kills always count; money and the coin sound are skipped in custom rooms.
        playerKills++;
        if (!isCustomRoom)
        {
            PlayerInformation.Money += 1;
            getMoney += 1;
            gamePlayingMenu.GetMoney();
            PlayGetMoneySound();
        }
    }

    public void WinAddMoney()
    {
        if (!isCustomRoom)
        {
            PlayerInformation.Money += 300;
            getMoney += 300;
        }
    }

    public void GetItem(GameItemName gameItemName)
    {
        gamePlayingMenu.GetItem(gameItemName);
    }
    public void WeaponReloading(){
      gamePlayingMenu.WeaponReloading();
    }
    public void HideWeaponReloadingUI()
    {
      gamePlayingMenu.HideWeaponReloadingUI();
    }

    public void ShowWarning_LeaveThePoisonGas()
    {
        gamePlayingMenu.ShowWarning_LeaveThePoisonGas();
    }

    public void HideWarning_LeaveThePoisonGas()
    {
        gamePlayingMenu.HideWarning_LeaveThePoisonGas();
    }

    /// <summary>
    /// Records the start time that CalculateScoreAndTime measures from, then swaps menus and
    /// enables player control.
    /// </summary>
    public void GameStart()
    {
        gameState = GameState.OnWaittingRoom;
        gameStartTime = Time.time;
        gameMainMenu.CloseMenu();
        gamePlayingMenu.OpenMenu();
        playerCreater.ActivePlayerControl();
        gameResetSystem.ActiveAll();
        gameTutorial.CheckTutorialWasFinished();
        broadcastSystem.Welcome();
    }

    /// <summary>
    /// timeScale 0 freezes physics and scaled timers. GameResume restores 1 and sets OnWaittingRoom
    /// whatever the state was before the pause.
    /// </summary>
    public void GamePause()
    {
        Time.timeScale = 0;
        gameState = GameState.Pause;
        gameCamera.OpenBlur();
        gamePlayingMenu.CloseMenu();
        gameResumeMenu.SetActive(true);
    }

    public void GameResume()
    {
        Time.timeScale = 1;
        gameState = GameState.OnWaittingRoom;
        gameCamera.CloseBlur();
        gameResumeMenu.SetActive(false);
        gamePlayingMenu.OpenMenu();
    }

    //计算得分和时间
    private void CalculateScoreAndTime()
    {
        //游戏分数：计算存活人数，我不在其中时加我自己
        gameScore = humanList.Count + (humanList.Exists(h => h != null && h.isMine) ? 0 : 1);
        //游戏通过时间：获取当前时间，然后减去游戏开始的时间，等于该局通过的时间
        gamePassTime = FormatConvetor.TimeFormatTo_mm_ss(Time.time - gameStartTime);
        //设置最好生存分数
        SetTheBestSurviveScore();
        //设置参与的游戏次数
        SetSurviveQuantity();
        //设置总击杀的敌人数量
        SetTotalKillsQuantity();
    }

    /// <summary>
    /// 游戏结束，你死亡
    /// </summary>
    public void GameOver()
    {
        // Score and records are saved before the slow motion starts. Invoke runs on scaled time,
        // so at timeScale 0.25 these 0.25 seconds last about one real second before normal speed
        // and the end menu return.
        if (gameState != GameState.End)
        {
        Debug.Log("你死了，游戏结束");
        gameState = GameState.End;
        playerIsGameOver = true;
        CalculateScoreAndTime();


            //游戏慢放
            CloseUpTimeStart();

            Invoke("CloseUpTimeCancel", 0.25f);
            Invoke("GameOver2", 0.25f);

        }


    }

    /// <summary>
    /// 游戏过程中掉线
    /// </summary>
    private void Disconnect()
    {
        // Same once-only guard as GameOver. It marks the end menu as a disconnect and opens it at
        // once, with no slow motion.
        if (gameState != GameState.End)
        {
        Debug.Log("掉线，游戏结束");
        gameState = GameState.End;
        playerIsGameOver = true;
            CalculateScoreAndTime();

            gameOverMenu.Disconnect();

            gameCamera.OpenBlur();
            gamePlayingMenu.CloseMenu();
            messages_WhenWinOrGameOverClose.SetActive(false);
            //打开游戏结束菜单
            miniMapTextureRoot1.SetActive(false);
            miniMapTextureRoot2.SetActive(false);
            gameObserverMenu.CloseMenu();
            gameOverMenu.SetSurvivor(gameScore);
        gameOverMenu.SetKill(playerKills);
        gameOverMenu.SetGetMoney(getMoney);
        gameOverMenu.SetTime(gamePassTime);
        gameOverMenu.OpenMenu();
        }

      
    }

    /// <summary>
    /// Hides controls only and leaves gameState as it is, so a later GameOver or Win can still run.
    /// </summary>
    private void EnterObserverMode()
    {
        gamePlayingMenu.CloseControlButton();
        gamePlayingMenu.CloseHumanJoystickController();
        messages_WhenObserverModeClose.SetActive(false);
        gameObserverMenu.OpenMenu();
    }

    /// <summary>
    /// 游戏结束，你胜利
    /// </summary>
    private void Win()
    {
        // Unlike GameOver, this does not set playerIsGameOver, and it opens the win menu at once
        // instead of after a delay.
        if (gameState != GameState.End)
        {
        Debug.Log("你获得胜利");
        gameState = GameState.End;
        gamePlayingMenu.CloseMenu();
        gameObserverMenu.CloseMenu();
        messages_WhenWinOrGameOverClose.SetActive(false);
        miniMapTextureRoot1.SetActive(false);
        miniMapTextureRoot2.SetActive(false);
        gameWinMenu.OpenMenu();
        messages_WhenWinOrGameOverClose.SetActive(false);

        CalculateScoreAndTime();

        //游戏慢放
        CloseUpTimeStart();


            //增加直升机
            helicopter.Active();

            //停止毒气圈
            poisonGas.Pause();

            // At timeScale 0.25, half a second of game time lasts about two real seconds, twice as
            // long as the GameOver slow motion.
            Invoke("CloseUpTimeCancel", 0.5f);



            // Custom-room wins do not count toward TodayBestChiJiScore.
            if (!isCustomRoom)
            {
                AddTodayBestChiJiScore();
            }
        }


    }

    //播放游戏结束的声音
    private void PlayGameOverSound()
    {
        AudioSource.PlayClipAtPoint(gameOverSound, Vector3.zero);
    }

    public void PlayGetMoneySound()
    {
        // Plays at the world origin at half volume.
        AudioSource.PlayClipAtPoint(getMoneySound, Vector3.zero, 0.5f);
    }

    private void GameOver2()
    {
        // Runs after GameOver's slow motion and fills the menu from the values
        // CalculateScoreAndTime stored.
        gameCamera.OpenBlur();
        gamePlayingMenu.CloseMenu();
        messages_WhenWinOrGameOverClose.SetActive(false);

        //打开游戏结束菜单
        miniMapTextureRoot1.SetActive(false);
        miniMapTextureRoot2.SetActive(false);
        gameObserverMenu.CloseMenu();


        gameOverMenu.SetSurvivor(gameScore);
        gameOverMenu.SetKill(playerKills);
        gameOverMenu.SetGetMoney(getMoney);
        gameOverMenu.SetTime(gamePassTime);
        gameOverMenu.OpenMenu();
    }

    public void Win2()
    {

        // Turns the open win menu into the game-over menu in win mode. The survivor rank is not
        // set here.
        gameCamera.OpenBlur();
        gameWinMenu.CloseMenu();
        gameOverMenu.OpenMenu();
        gameOverMenu.Win();
        gameOverMenu.SetKill(playerKills);
        gameOverMenu.SetGetMoney(getMoney);
        gameOverMenu.SetTime(gamePassTime);
    }

    /// <summary>
    /// 重新开始游戏
    /// </summary>
    public void ResetGame()
    {
        //如果得分很低，且低于评价分数
        if (gameScore <= 80 && rateWindow.IsShow())
        {
            // With gameScore of 80 or less and rateWindow.IsShow() true, the rate window opens
            // instead of resetting, and none of the reset steps below run.
            gameOverMenu.CloseMenu();
            rateWindow.OpenMenu();
        }
        else
        {
            // Counters are cleared before the world objects are reset and the menus swapped.
            // gameState becomes OnMenu last.
            Reset();
            gameResetSystem.ResetAll();
            gameMainMenu.OpenMenu();
            gameOverMenu.CloseMenu();
            gameCamera.CloseBlur();
            ambientSystem.RandomAmbientlLight();
            cloudSystem.PersetCloud();
            RandomBornPoint();
            gameState = GameState.OnMenu;
        }






    }

    //重置变量
    private void Reset()
    {
        // gameStartTime is not cleared here because GameStart overwrites it.
        gameScore = 0;
        getMoney = 0;
        idIndex = 0;
        playerKills = 0;

        HideWeaponReloadingUI();
        HideWarning_LeaveThePoisonGas();
    }

    //慢动作
    private void CloseUpTimeStart()
    {
        Time.timeScale = 0.25f;//定值:0.25，正常值：1
        // Physics steps are scaled along with time so motion stays smooth: 0.02 × 0.25 = 0.005
        // seconds per fixed step.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;
    }

    private void CloseUpTimeCancel()
    {
        Time.timeScale = 1f;
        // Restores timeScale 1 and the 0.02-second fixed step that CloseUpTimeStart scaled down.
        Time.fixedDeltaTime = 0.02f;
    }

    //设置最好生存数
    private void SetTheBestSurviveScore()
    {
        // 0 means no record yet, and a lower rank is better. With a best of 5, a round of 3 stores
        // 3 and shows the new-score mark; a round of 7 changes nothing.
        if (PlayerInformation.theBestSurviveScore == 0 || gameScore < PlayerInformation.theBestSurviveScore)
        {
            PlayerInformation.SetTheBestSurviveScore(gameScore);
            gameOverMenu.NewScore();
        }
    }
    //设置生存数量
    private void SetSurviveQuantity()
    {
        // Only a rank of 1 counts as a survived game.
        if (gameScore == 1)
        {
            PlayerInformation.AddSurviveQuantity(1);
        }
    }
    //设置击杀敌人数量
    private void SetTotalKillsQuantity()
    {
        PlayerInformation.AddTotalKillsQuantity(playerKills);
    }

    //记录获得胜利的次数
    private void AddTodayBestChiJiScore()
    {
        // The network date is stored first when it is available. The counter increases either way.
        if (freeGiftTimer.getNetworkTimeCompleted)
        {
            PlayerInformation.SetTodayDateTime(freeGiftTimer.lastGotDateTime);
        }
        PlayerInformation.TodayBestChiJiScore++;
    }


    public void ForceLeaveRoom() {
        // The flag makes OnLeftRoom load MainMenu; with no room the scene loads directly.
        forceLeaveRoom = true;
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void LeaveRoom()
    {
        // Without the flag, OnLeftRoom chooses its action from gameState.
        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
    //==============================Photon事件
    private void OnLeftRoom()
    {
        Debug.Log("已经离开房间，时间：" + Time.time);
        // In OnMenu or Pause state none of the branches below match, and the scene stays loaded.
        if (forceLeaveRoom)
        {
            SceneManager.LoadScene("MainMenu");
            return;
        }

        //如果是跳游戏结束
        if (gameState == GameState.End)
        {
            SceneManager.LoadScene("MainMenu");
        }
        else if (gameState == GameState.OnBigWorld)
        {
            //游戏中途的断网
            Disconnect();
        }
        else if(gameState == GameState.OnWaittingRoom)
        {
            SceneManager.LoadScene("MainMenu");
        }



    }

    private void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton 断开与Photon连接");
    }

    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("OnMasterClientSwitched 主客户端发生改变，改为 "+newMasterClient.NickName + "   " + newMasterClient.ID);
    }

    /// <summary>
    /// The master handles the first human owned by the departed player and stops there. The Die RPC
    /// passes "-1" and 0 and is sent AllBuffered, so late joiners also see the death. A human in an
    /// intact car is asked to get off instead.
    /// </summary>
    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {

        //删除玩家的所有东西
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < humanList.Count; i++)
            {
                if (humanList[i] != null) {
                    if (humanList[i].photonView.ownerId == otherPlayer.ID)
                    {
                        Debug.Log("有人掉线了！！！photonView.ownerId : " + photonView.ownerId + "   photonView.isMine : " + photonView.isMine);
                        //MasterClient处理了
                        Debug.Log("发送到所有客户端，玩家已死亡，我是主客户端");

                        if (gameTeamMatchSystem)
                        {
                            gameTeamMatchSystem.LeaveParty(humanList[i].id, humanList[i].teamID);
                        }

                        if (humanList[i].nowCar != null)
                        {
                            if (!humanList[i].nowCar.beDestroy)
                            {
                                humanList[i].GetOffCar_Request();
                            }
                            else
                            {
                                humanList[i].photonView.RPC("Die", PhotonTargets.AllBuffered, "-1", 0);
                            }
                        }
                        else
                        {
                            humanList[i].photonView.RPC("Die", PhotonTargets.AllBuffered,"-1", 0);
                        }
                        break;
                    }
                }
            }
        }
    }

    private void OnOwnershipTransfered(object[] viewAndPlayers)
    {
        // Photon passes the view in slot 0 and the new owner in slot 1; only the view is used.
        PhotonView target = viewAndPlayers[0] as PhotonView;
        PhotonPlayer newOwner = viewAndPlayers[1] as PhotonPlayer;

        // Walks backwards so destroyed cars can be removed in the same pass.
        for (int i = carRigidbodyIsKinematicControlList.Count - 1; i >= 0; i--)
        {
            if (carRigidbodyIsKinematicControlList[i] != null)
            {
                if (carRigidbodyIsKinematicControlList[i].photonView == target)
                {
                    // The owner simulates physics and checks velocity every second. Other clients
                    // keep the body kinematic and stop the check.
                    if (carRigidbodyIsKinematicControlList[i].photonView.isMine)
                    {
                        carRigidbodyIsKinematicControlList[i].myRig.isKinematic = false;
                        // Prevents stacking a second repeating CheckVelocity when ownership
                        // returns to this client.
                        if (!carRigidbodyIsKinematicControlList[i].IsInvoking("CheckVelocity"))
                        {
                            carRigidbodyIsKinematicControlList[i].InvokeRepeating("CheckVelocity", 1, 1);
                        }
                    }
                    else
                    {
                        carRigidbodyIsKinematicControlList[i].myRig.isKinematic = true;
                        carRigidbodyIsKinematicControlList[i].CancelInvoke("CheckVelocity");
                    }
                }
            }
            else
            {
                carRigidbodyIsKinematicControlList.RemoveAt(i);
            }
        }
    }


}
