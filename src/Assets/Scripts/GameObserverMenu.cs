/*
 * Spectator menu that shows or hides itself and points the game camera at the next or previous
 * teammate. It finds the camera and teammate manager by tag in Awake, so both must exist by then.
 */
using UnityEngine;

public class GameObserverMenu : MonoBehaviour {
	private GameCamera gameCamera;
	private TeammateManager teammateManager;
	
	void Awake() {
		gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
		teammateManager = GameObject.FindWithTag("TeammateManager").GetComponent<TeammateManager>();
	}
	
	public void OpenMenu() {
		this.gameObject.SetActive(true);
	}
	
	public void CloseMenu() {
		this.gameObject.SetActive(false);
	}
	
	public void LookAtNextTeammate() {
		gameCamera.SetTarget(teammateManager.GetNextTeammate(GameCommonProperties.MaxPlayersOfTeam).transform);
	}
	
	public void LookAtPreviousTeammate() {
		gameCamera.SetTarget(teammateManager.GetPreviousTeammate(GameCommonProperties.MaxPlayersOfTeam).transform);
	}
}
