/*
 * Opens the room-creation panel only once the stored friend list is long enough, and fills in the
 * player's name. It hands a room name to GameMainMenu only after screening it for blocked words.
 */
using UnityEngine;

public class CreateRoomMenu : MonoBehaviour {

	[SerializeField]
	private		GameMainMenu		gameMainMenu;
	[SerializeField]
	private		UIInput				roomName_UIInput;

	public void OpenMenu() {
		// The list is split on ';', and an empty string still yields one element, so having no
		// friends counts as 1.
		if (PlayerPrefs.GetString("FriendList", string.Empty).Split(';').Length >= GameCommonProperties.UnlockRoomFriendsCount) {
			gameMainMenu.CloseMenu();
			gameObject.SetActive(true);
			roomName_UIInput.value					=	PlayerInformation.MyName;
		} else {
			GameObject.FindWithTag("MessageWindow").GetComponent<MessageWindow>().ShowMessage("好友达到3个或以上解锁房间功能");
		}
	}

	public void CloseMenu() {
		gameObject.SetActive(false);
	}

	public void CreateRoom() {
		if (CheckRoomName(roomName_UIInput.value)) {
			gameMainMenu.CreateCustomRoom(roomName_UIInput.value);
		}
	}

	public bool CheckRoomName(string roomName) {
		// Spaces and the "丶" character are stripped first, so placing them between letters does
		// not split a blocked word.
		string		nextRoomName			=	SenesitiveWord.RemoveChar(roomName, new string[2]{" ", "丶"});	// 移除敏感字串之後
		if (!SenesitiveWord.HasBlockWords(nextRoomName)) {
			return true;
		} else {
			GameObject.FindWithTag("MessageWindow").GetComponent<MessageWindow>().ShowMessage("房间名含有敏感词");
			return false;
		}
	}
}
