/*
 * Brings the player online from the main menu in three stages, then reveals the menu buttons. The
 * stages are getting a player network ID, then the server version and ID limit, then a Photon
 * master connection followed by the lobby and chat. Each stage is a repeating Invoke poll that
 * cancels itself on success and starts the next one, which fixes the order. Four bools record
 * progress. UpdateProgressBar turns them into the bar, and CheckConnectStatus uses them to show or
 * hide the buttons and chat menu. Offline mode replaces the web requests with fixed values, and a
 * scene reload restarts the whole sequence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using System;

public class GameNetworkInitialized : Photon.PunBehaviour {
	/// <summary>
	/// Copied from PlayerInformation.ServerIPs in Awake. ConnectToPhoton splits the stored value on
	/// '|' and uses the first entry as host and the second as port.
	/// </summary>
	public string serverIPs;
	public string AndroidGameVersion = "1";
	public string IOSGameVersion = "1";

	[SerializeField]
	private GameMainMenu gameMainMenu;
	[SerializeField]
	private FriendsListMenu friendsListMenu;
	[SerializeField]
	private TeammateInfoUI myTeammateInfoUI;
	
	/// <summary>
	/// Stage flags. gotServerVersion, gotPlayerNetworkID and connectedToPhoton each add a share to
	/// the progress bar. connectedToChat only decides whether the chat menu is shown.
	/// </summary>
	private bool gotServerVersion = false;
	private bool gotPlayerNetworkID = false;
	private bool connectedToPhoton = false;
	private bool connectedToChat = false;
	
	/// <summary>
	/// Set once the buttons have been revealed, so CheckConnectStatus schedules the reveal only
	/// once. It is cleared again whenever the connection drops and the bar is reset.
	/// </summary>
	private bool isCloseNetworkProgressBarUIAndOpenButtons = false;
	
	[SerializeField]
	private GameObject fastMatchButton_Single_OnConnected_Swtich;
	[SerializeField]
	private GameObject fastMatchButton_Team_OnConnected_Swtich;
	
	[SerializeField]
	private GameObject buttons;
	[SerializeField]
	private GameObject connectToServerMessage;
	[SerializeField]
	private ProgressBarUI networkProgressBarUI;
	[SerializeField]
	private GameObject noticeGO;
	[SerializeField]
	private UILabel notice_UILabel;
	/// <summary>
	/// UpdateNotice copies this into the notice label every four seconds.
	/// </summary>
	public string notice_cn = string.Empty;
	public string notice_en = string.Empty;
	[SerializeField]
	private GameObject idLimitMessage;
	[SerializeField]
	private UILabel gameVersion_UILabel;
	[HideInInspector]
	public string _GameVersion = "1";

	[SerializeField]
	private ChatMenu chatMenu;
	[SerializeField]
	private GameObject connectToChatServerMessage;
	
	public PhotonLogLevel Loglevel = PhotonLogLevel.Informational;
	/// <summary>
	/// Both statics survive a scene reload. offlineMode is pushed into PhotonNetwork.offlineMode in
	/// Awake, so changing it only takes effect after the next reload. isRestartScene limits
	/// restartScene to one reload per run.
	/// </summary>
	public static bool offlineMode = false;
	private static bool isRestartScene = false;
	public bool isUS126 = false;

	void Awake() {
		serverIPs = PlayerInformation.ServerIPs;
		
		_GameVersion = AndroidGameVersion;
		gameVersion_UILabel.text = "V" + AndroidGameVersion;
		networkProgressBarUI.Initialized(0f);
		isCloseNetworkProgressBarUIAndOpenButtons = false;
		chatMenu.gameObject.SetActive(false);
		buttons.SetActive(false);
		noticeGO.SetActive(true);

		PhotonNetwork.logLevel = Loglevel;
		
		//连接大厅1次，不用同时连接兩次
		PhotonNetwork.autoJoinLobby = true;
		
		PhotonNetwork.automaticallySyncScene = false;
		PhotonNetwork.autoCleanUpPlayerObjects = false;
		
		//设置photon
		PhotonVoiceSettings.Instance.AutoConnect = false;
		PhotonVoiceSettings.Instance.AutoDisconnect = true;

		// Applied before InitializedNetwork starts the ID poll, so every stage check sees the
		// right mode from its first tick.
		PhotonNetwork.offlineMode = offlineMode;

		InitializedNetwork();

		//用戶進度條
		InvokeRepeating("UpdateProgressBar" , 1.1f , 1f);
		// Timers: the progress bar refreshes from 1.1 s every second, and the notice from 2 s
		// every 4 s. The restart and server-address checks run from 3 s every 2 s.
		InvokeRepeating("UpdateNotice" , 2f , 4f);

		InvokeRepeating("restartScene" , 3f , 2f);

		InvokeRepeating("CheckServerIP" , 3f , 2f);
	}

	void CheckID() {
		if (PhotonNetwork.AuthValues != null) {
			Debug.Log(PhotonNetwork.AuthValues.UserId);
		}
	}

	void UpdateNotice() {
		// The stored notice holds literal backslash-n sequences. Replace turns them into real line
		// breaks.
		notice_UILabel.text = notice_cn.Replace(@"\n","\n");
	}

	void restartScene() {
		// Runs only when isUS126 is set and no restart has happened this run. It stops the stage
		// polls, disconnects and reloads the scene, then turns on the static offlineMode so the
		// reloaded scene's Awake starts offline.
		if(isUS126&&!isRestartScene) {
			CancelInvoke("CheckPhotonConnect");
			CancelInvoke("CheckPlayerNetworkID");
			CancelInvoke("CheckConnectStatus");
			CancelInvoke("CheckServerVersion");

			PhotonNetwork.Disconnect();
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			isRestartScene = true;
			offlineMode = true;
			Debug.Log("restart sence!!!!");
		}
	}

	void CheckServerIP() {
		// If the serverIPs field and the stored PlayerInformation value differ, the field's value
		// is written back. The scene is then reloaded so the sequence restarts with that address.
		if(PlayerInformation.ServerIPs != serverIPs) {

			PlayerInformation.ServerIPs = serverIPs;

			CancelInvoke("CheckPhotonConnect");
			CancelInvoke("CheckPlayerNetworkID");
			CancelInvoke("CheckConnectStatus");
			CancelInvoke("CheckServerVersion");

			PhotonNetwork.Disconnect();
			SceneManager.LoadScene(SceneManager.GetActiveScene().name);
			Debug.Log("restart sence!!!!");
		}
	}
	
	/// <summary>
	/// Runs every second once the version stage finishes. When online and connected, it schedules
	/// the button reveal 1 s later, guarded by the flag and IsInvoking. When the connection is lost
	/// and no room is being joined, it hides the buttons and resets the bar so the reveal can
	/// happen again. Offline, the reveal depends on the ID and version flags instead.
	/// </summary>
	void CheckConnectStatus() {
		if(!PhotonNetwork.offlineMode) {
			connectedToChat = ChatHandler.Instance.IsConnected();
			if(connectedToPhoton) {
				if(!gameMainMenu.isJoiningRoom&&!isCloseNetworkProgressBarUIAndOpenButtons&&!IsInvoking("CloseNetworkProgressBarUIAndOpenButtons")) {
					Invoke("CloseNetworkProgressBarUIAndOpenButtons" , 1f);
				}
			} else if (!gameMainMenu.isJoiningRoom) {
				CancelInvoke("CloseNetworkProgressBarUIAndOpenButtons");
				buttons.SetActive(false);
				networkProgressBarUI.Initialized(0f);
				isCloseNetworkProgressBarUIAndOpenButtons = false;
			}
			// Only while the buttons are visible does the chat menu follow the chat connection,
			// with the "connecting to chat" message shown in its place.
			if(buttons.activeSelf) {
				if(connectedToChat) {
					if(!chatMenu.gameObject.activeSelf) {
						chatMenu.gameObject.SetActive(true);
					}
					if(connectToChatServerMessage.activeSelf) {
						connectToChatServerMessage.SetActive(false);
					}
				} else {
					if(chatMenu.gameObject.activeSelf) {
						chatMenu.gameObject.SetActive(false);
					}
					if(!connectToChatServerMessage.activeSelf) {
						connectToChatServerMessage.SetActive(true);
					}
				}
			}
		} else if(gotPlayerNetworkID&&gotServerVersion) {	//離線模式
			if(!gameMainMenu.isJoiningRoom&&!isCloseNetworkProgressBarUIAndOpenButtons&&!IsInvoking("CloseNetworkProgressBarUIAndOpenButtons")) {
				Invoke("CloseNetworkProgressBarUIAndOpenButtons" , 1f);
			}
		} else if (!gameMainMenu.isJoiningRoom) {
			CancelInvoke("CloseNetworkProgressBarUIAndOpenButtons");
			buttons.SetActive(false);
			networkProgressBarUI.Initialized(0f);
			isCloseNetworkProgressBarUIAndOpenButtons = false;
		}
	}
	
	void CloseNetworkProgressBarUIAndOpenButtons() {
		isCloseNetworkProgressBarUIAndOpenButtons = true;
		buttons.SetActive(true);
		noticeGO.SetActive(true);
		networkProgressBarUI.Close();
	}
	
	/// <summary>
	/// Online, each of the three flags adds a third: with the version and ID done but no Photon
	/// connection, the value is 2/3, about 0.67. Offline, Photon is not counted, so the two
	/// remaining flags add a half each.
	/// </summary>
	void UpdateProgressBar() {
		if(!PhotonNetwork.offlineMode) {
			if(networkProgressBarUI.gameObject.activeSelf) {
				float step = 1f / 3f;
				float value = 0f;
				value += gotServerVersion ? step : 0f;
				value += gotPlayerNetworkID ? step : 0f;
				value += connectedToPhoton ? step : 0f;
				
				networkProgressBarUI.SetTargetSliderValue(value);
			}
		} else {	//離線模式
			if(networkProgressBarUI.gameObject.activeSelf) {
				float step = 1f / 2;
				float value = 0f;
				value += gotServerVersion ? step : 0f;
				value += gotPlayerNetworkID ? step : 0f;
				
				networkProgressBarUI.SetTargetSliderValue(value);
			}
		}
	}

	void InitializedNetwork() {
		// Checks right away, then every 7 s until CheckPlayerNetworkID or its callback cancels the
		// poll.
		InvokeRepeating("CheckPlayerNetworkID", 0f , 7f);
	}
	
	void CheckPlayerNetworkID() {
		Debug.Log("检测玩家ID");
		// With no stored ID while online, it asks the component tagged GameNetwork for a new ID,
		// with GetPlayerNetworkID as the callback. The 7-second repeat retries until an answer
		// arrives.
		if(PlayerInformation.GetPlayerNetworkID() == string.Empty&&!PhotonNetwork.offlineMode) {
			Debug.Log("新用户，获取新ID");
			StartCoroutine(GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().GetNewID(GetPlayerNetworkID));
		} else {
			Debug.Log("已有玩家ID，跳过");
			gotPlayerNetworkID = true;
			CancelInvoke("CheckPlayerNetworkID");
			// Offline, the fixed ID 3268 is used as both ID and name. Online, a stored 3268 is
			// cleared and the scene reloaded, so the next run requests a new ID.
			if(PhotonNetwork.offlineMode) {
				PlayerInformation.SetPlayerNetworkID("3268");
				PlayerInformation.MyName = "3268";
			} else {
				if(PlayerInformation.GetPlayerNetworkID() == "3268") {
					PlayerInformation.SetPlayerNetworkID(string.Empty);
					PlayerInformation.MyName = string.Empty;
					PhotonNetwork.Disconnect();
					SceneManager.LoadScene(SceneManager.GetActiveScene().name);
				}
			}
			
			// AuthValues must carry the ID before ConnectToMaster runs in the Photon stage, so
			// Photon connects under this user ID.
			PhotonNetwork.AuthValues = new AuthenticationValues(PlayerInformation.GetPlayerNetworkID());

			//検查此用户的好友列表
			friendsListMenu.SetMyID();

			myTeammateInfoUI.gameObject.SetActive(true);
			myTeammateInfoUI.SetPlayer(PlayerInformation.GetPlayerNetworkID() , PlayerInformation.MyName , false);
			
			gotServerVersion = false;
			InvokeRepeating("CheckServerVersion", 0f , 7f);
		}
	}
	
	void GetPlayerNetworkID(string text) {
		// The repeating poll can start several requests. Only the first reply is used, and later
		// ones are ignored by this flag.
		if(!gotPlayerNetworkID) {
			gotPlayerNetworkID = true;
			CancelInvoke("CheckPlayerNetworkID");
			// The reply is trimmed and stored both as the network ID and as the player name.
			PlayerInformation.SetPlayerNetworkID(text.Trim());
			PlayerInformation.MyName = text.Trim();
			
			PhotonNetwork.AuthValues = new AuthenticationValues(PlayerInformation.GetPlayerNetworkID());
			
			//検查此用户的好友列表
			friendsListMenu.SetMyID();

			myTeammateInfoUI.gameObject.SetActive(true);
			myTeammateInfoUI.SetPlayer(PlayerInformation.GetPlayerNetworkID() , PlayerInformation.MyName , false);
			
			gotServerVersion = false;
			InvokeRepeating("CheckServerVersion", 0f , 7f);
		}
	}
	
	/// <summary>
	/// Clears its flag on each tick. Online with no RoomVersion, it requests the version and ID
	/// limit, with GetServerVersion as the callback. Once RoomVersion is known, it marks the stage
	/// done and starts the Photon poll every 7 s. It also starts the status check every second,
	/// unless that is already running.
	/// </summary>
	void CheckServerVersion() {
		Debug.Log("检测版本号");
		gotServerVersion = false;
		if(!PhotonNetwork.offlineMode) {
			if(PlayerInformation.RoomVersion == null || PlayerInformation.RoomVersion == string.Empty) {
				Debug.Log("未获取版本号");
				StartCoroutine(GameObject.FindWithTag("GameNetwork").GetComponent<GameNetwork>().GetServerVersionAndLimitID(GetServerVersion));
			} else {
				Debug.Log("已获取版本号");
				CancelInvoke("CheckServerVersion");
				gotServerVersion = true;
				
				//不用串码，PhotonNetwork同时有2个AccountID时会失敗，因此只能本地查询
				connectedToPhoton = false;
				noticeGO.SetActive(true);
				InvokeRepeating("CheckPhotonConnect", 0f , 7f);
				if(!IsInvoking("CheckConnectStatus")) {
					InvokeRepeating("CheckConnectStatus" , 1f , 1f);
				}
			}
		} else {
			// Offline, a fixed RoomVersion is used, and the flow continues exactly as in the
			// online branch.
			PlayerInformation.RoomVersion = "IOSTest";
			Debug.Log("已获取版本号");
			CancelInvoke("CheckServerVersion");
			gotServerVersion = true;
			
			//不用串码，PhotonNetwork同时有2个AccountID时会失敗，因此只能本地查询
			connectedToPhoton = false;
			noticeGO.SetActive(true);
			InvokeRepeating("CheckPhotonConnect", 0f , 7f);
			if(!IsInvoking("CheckConnectStatus")) {
				InvokeRepeating("CheckConnectStatus" , 1f , 1f);
			}
		}
	}

	void GetServerVersion(string message) {
		// Guarded by RoomVersion so duplicate replies are ignored. The reply has two parts split
		// on '-'. The first part holds '|' limits, and entry 1 is the highest allowed ID. The
		// second holds '/'-separated client|room pairs. Example: "0|1000-1|a/2|b" with
		// _GameVersion "2" gives RoomVersion "b" and a limit of 1000.
		if(PlayerInformation.RoomVersion == null || PlayerInformation.RoomVersion == string.Empty) {
			gotServerVersion = true;
			CancelInvoke("CheckServerVersion");
			string[] messages = message.Split('-');
			//ID上限
			string[] iDLimits = messages[0].Split('|');
			//截取版本号
			string[] results = messages[1].Split('/');
			bool isVersionRight = false;
			for(int i=0; i<results.Length; i++) {
				string[] result = results[i].Split('|');
				
				if(result[0] == _GameVersion) {
					isVersionRight = true;
					// RoomVersion is later passed to ConnectToMaster as the game version.
					PlayerInformation.RoomVersion = result[1];
					break;
				}
			}
			if(isVersionRight) {
				// Both values must parse as integers, or int.Parse throws. In that case the
				// version poll is already cancelled, so the sequence stops. Example: ID 1001
				// against a limit of 1000 shows the ID-limit message.
				if (int.Parse(PlayerInformation.GetPlayerNetworkID()) <= int.Parse(iDLimits[1])) {
					//不用串码，PhotonNetwork同时有2个AccountID , ConnectToPhoton会失敗，因此只能本地查询
					connectedToPhoton = false;
					noticeGO.SetActive(true);
					InvokeRepeating("CheckPhotonConnect", 0f , 7f);
					if(!IsInvoking("CheckConnectStatus")) {
						InvokeRepeating("CheckConnectStatus" , 1f , 1f);
					}
				} else {		//ID太长了
					// A failed check closes the bar and stops the progress and status polls. The
					// buttons stay hidden and only the message remains.
					idLimitMessage.SetActive(true);
					noticeGO.SetActive(true);
					networkProgressBarUI.Close();
					CancelInvoke("UpdateProgressBar");
					CancelInvoke("CheckConnectStatus");
					return;
				}
			} else {	//版本不對
				gameMainMenu.warnningMenu.SetActive(true);
				noticeGO.SetActive(true);
				networkProgressBarUI.Close();
				CancelInvoke("UpdateProgressBar");
				CancelInvoke("CheckConnectStatus");
				return;
			}
		}
	}
	
	void CheckPhotonConnect() {
		Debug.Log("检测Photon服务器连接");
		
		// Connects while neither connected nor offline. Otherwise it marks the Photon stage done,
		// stops polling, joins the lobby after 1 s and starts chat after 2 s, unless chat is
		// already connected.
		if(!PhotonNetwork.connected&&!PhotonNetwork.offlineMode) {
			ConnectToPhoton();
		} else {
			Debug.Log("已连接到Photon服务器");
			connectedToPhoton = true;
			Invoke("DelayJoinLobby",1f);
			CancelInvoke("CheckPhotonConnect");
			if(!ChatHandler.Instance.IsConnected()) {
				Invoke("DelayConnectChat",2f);
			} else {
				Debug.Log ("已连接到Chat服务器");
			}
		}
	}
	
	public override void OnConnectedToPhoton(){
		Debug.Log("---OnConnectedToPhoton---");
	}
	
	public override void OnConnectedToMaster(){
		Debug.Log("---OnConnectedToMaster---");
	}
	
	public override void OnJoinedLobby() {
		Debug.Log("OnJoinedLobby-----------------------------------------");
		
		// Does the same setup if the lobby is joined before the poll notices the connection.
		// DelayJoinLobby's own join fires this callback again, and the flag stops it from
		// scheduling another join.
		if(!connectedToPhoton) {
			connectedToPhoton = true;
			
			Invoke("DelayJoinLobby",1f);
			CancelInvoke("CheckPhotonConnect");
			Debug.Log("成功连接到Photon服务器");
			
			Invoke("DelayConnectChat",2f);
		}
	}
	
	void DelayJoinLobby() {
		// A default-type lobby named "2v2", joined after the automatic lobby join.
		TypedLobby tp = new TypedLobby("2v2" , LobbyType.Default);
		PhotonNetwork.JoinLobby(tp);
	}
	
	void DelayConnectChat() {
		if(!ChatHandler.Instance.IsConnected()) {
			ChatHandler.Instance.Connect();
		}
	}

	public override void OnLeftLobby() {
		Debug.Log("OnLeftLobby-----------------------------------------");
	}
	
	void ConnectToPhoton() {
		if(!PhotonNetwork.connected&&!PhotonNetwork.offlineMode) {
			Debug.Log("---ConnectToPhoton---");
			// Needs at least two non-empty '|' entries, for example "host|5055" gives host "host"
			// and port 5055. It uses RoomVersion as the game version, so the version stage must
			// have set it first.
			string[] strings = PlayerInformation.ServerIPs.Split(new string[]{"|"} , StringSplitOptions.RemoveEmptyEntries);
			PhotonNetwork.ConnectToMaster(strings[0] , int.Parse(strings[1]) , string.Empty , PlayerInformation.RoomVersion);
		}
	}
	
	void RetryConnectToPhoton() {
		// Cancels its own repeating invoke once connected; otherwise it tries to connect again.
		if(PhotonNetwork.connected) {
			CancelInvoke("RetryConnectToPhoton");
		} else {
			ConnectToPhoton();
		}
	}
	
	public override void OnDisconnectedFromPhoton() {
		Debug.Log("OnDisconnectedFromPhoton-----------------------------------------");
		// Clearing the flag lets CheckConnectStatus hide the buttons and lets OnJoinedLobby repeat
		// the lobby and chat setup after the reconnect succeeds.
		connectedToPhoton = false;
		ConnectToPhoton();
	}
	
	public override void OnFailedToConnectToPhoton(DisconnectCause cause) {
		Debug.Log("OnFailedToConnectToPhoton-----------------------------------------");
		
		ConnectToPhoton();
	}
	
	void GetRoomList() {
		string roomListText = string.Empty;
		// Logs the current lobby and one line per room, with name and player count. It does
		// nothing when not connected.
		if(PhotonNetwork.connected) {
			if(PhotonNetwork.lobby != null) {
				Debug.Log("已进入大厅：" + PhotonNetwork.lobby.Name + " ，类型：" + PhotonNetwork.lobby.Type);
				RoomInfo[] rooms = PhotonNetwork.GetRoomList();
				if(rooms.Length > 0) {
					for(int i=0; i<rooms.Length; i++) {
						roomListText += ("房间名：" + rooms[i].Name + "（人数：" + rooms[i].PlayerCount + ")\n");
					}
				}

				if(rooms.Length > 0) {
					Debug.Log(roomListText);
				} else {
					Debug.Log("没有房间列表");
				}
			} else {
				Debug.Log("没有大厅");
			}
		}
	}
}
