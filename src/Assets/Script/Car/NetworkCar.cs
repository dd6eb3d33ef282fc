/*
 * The owner compares its transform with the last sent state in NeedSync, and UpdateLocalData
 * records the new state once it is sent. Remote copies store the incoming target, extrapolate it
 * by velocity until maxPredictTime has passed, then ease toward it each frame.
 */
using UnityEngine;

//車的網絡同步：自己的車上報狀態（SycManager 發出），別人的車按收到的狀態平滑移動
public class NetworkCar : Photon.PunBehaviour
{
	[HideInInspector]
	public Vector3 lastSycPosition;
	[HideInInspector]
	public Quaternion lastSycRotation;
	[HideInInspector]
	public Vector3 lastSycVelocity;

	[SerializeField]
	private float lerpSpeed = 10f;

	//超過這個時間沒收到同步就不再按速度預測
	[SerializeField]
	private float maxPredictTime = 1f;

	private Rigidbody myRig;

	private bool hasSyncData;
	private Vector3 targetPosition;
	private Quaternion targetRotation;
	private Vector3 targetVelocity;
	private float lastSyncTime;

	void Awake()
	{
		myRig = GetComponent<Rigidbody>();
		lastSycPosition = transform.position;
		lastSycRotation = transform.rotation;
	}

	//位置或朝向變了才需要同步
	public bool NeedSync()
	{
		// Thresholds: a move of over 0.001 units (the square root of 0.000001) or a turn of over
		// half a degree.
		return (transform.position - lastSycPosition).sqrMagnitude > 0.000001f
			|| Vector3.Angle(transform.forward, lastSycRotation * Vector3.forward) > 0.5f
			|| Vector3.Angle(transform.up, lastSycRotation * Vector3.up) > 0.5f;
	}

	//記下要發出去的狀態
	public void UpdateLocalData()
	{
		lastSycPosition = transform.position;
		lastSycRotation = transform.rotation;
		lastSycVelocity = myRig.velocity;
	}

	//近處：位置、角度、速度
	[PunRPC]
	public void Sync(Vector3 position, Quaternion rotation, Vector3 velocity)
	{
		//自己的車以本地物理為準
		if (photonView.isMine)
			return;

		hasSyncData = true;
		targetPosition = position;
		targetRotation = rotation;
		targetVelocity = velocity;
		lastSyncTime = Time.time;
	}

	//遠處：只有位置
	public void Sync2(Vector3 position)
	{
		if (photonView.isMine)
			return;

		// On a first far update, the current rotation is kept so the car doesn't turn toward a
		// default rotation.
		if (!hasSyncData)
			targetRotation = transform.rotation;

		hasSyncData = true;
		targetPosition = position;
		targetVelocity = Vector3.zero;
		lastSyncTime = Time.time;
	}

	void Update()
	{
		if (photonView.isMine)
		{
			//換了主人後，等收到新的同步再動
			hasSyncData = false;
			return;
		}

		if (!hasSyncData)
			return;

		//按速度預測，再平滑靠近
		if (Time.time - lastSyncTime < maxPredictTime)
		{
			targetPosition += targetVelocity * Time.deltaTime;
		}
		// At 60 fps and lerpSpeed 10, each frame covers about a sixth of the remaining gap.
		transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * lerpSpeed);
		transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * lerpSpeed);
	}
}
