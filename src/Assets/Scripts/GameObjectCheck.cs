/*
 * Shows this object while the game camera is within 300 units and hides it beyond that. In
 * airplane mode the object is always hidden. Checks run on a random timer whose interval grows
 * with distance, so far objects are checked less often.
 */
using UnityEngine;

public class GameObjectCheck : MonoBehaviour {
	[SerializeField]
	private GameCamera gameCamera;

	private Transform player;
	
	private bool isShow = true;
	
	void Start () {
		if(gameCamera == null) {
			gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
		}
		// The first check waits a random 1 to 2.1 s, so objects do not all check on the same
		// frame.
		Invoke("CheckDistance" , Random.Range(1f , 2.1f));
	}
	
	public void CheckDistance() {
		float minTime = 1.0f;
		float maxTime = 2.1f;

		int mult = 1;
		float distance = 0f;
		switch(gameCamera.CameraMode) {
		case GameCamera.airplaneMode:
			{
				distance = (gameCamera.transform.position - this.transform.position).magnitude;
				if(isShow) {
					Hide();
				}
				mult = Mathf.CeilToInt(distance / 300f);
			} break;
		case GameCamera.parachutingMode:
			{
				distance = (gameCamera.transform.position - this.transform.position).magnitude;
				if(distance < 300) {
					if(!isShow) {
						Show();
					}
				} else if(isShow) {
					Hide();
				}
				mult = Mathf.CeilToInt(distance / 300f);
			} break;
		case GameCamera.groundMode:
			{
				distance = (gameCamera.transform.position - this.transform.position).magnitude;
				if(distance < 300) {
					if(!isShow) {
						Show();
					}
				} else if(isShow) {
					Hide();
				}
				mult = Mathf.CeilToInt(distance / 300f);
			} break;
		}

		// For example, a distance of 700 gives mult 3, so the next check comes between 2.51 and
		// 4.01 s. A distance of 100 gives mult 1, so it comes at about 1 to 1.01 s, with the
		// minimum clamped to 1. An unmatched camera mode keeps mult at 1.
		maxTime = (mult - 1) * 1.5f + 1.01f;
		minTime = maxTime - 1.5f;
		minTime = minTime < 1? 1f: minTime;

		Invoke("CheckDistance" , Random.Range(minTime , maxTime));
	}

	public void Show() {
		isShow = true;
		this.gameObject.SetActive(true);
	}

	public void Hide() {
		isShow = false;
		this.gameObject.SetActive(false);
	}
}
