/*
 * Flies the player transport plane along a seeded random route and handles leaving it. Start seeds
 * Random with GameManager.gameRandomSeed before RandomPosition, so the same seed gives the same
 * route. FixedUpdate moves the plane from the shared clock only while network time is fixed.
 * Update shows the parachuting button only while the plane is inside the 0–4000 x/z area and no
 * jump has happened. If the plane nears the end of the jump stretch, Move forces the local player
 * out.
 */
using Photon;
using UnityEngine;

public class Airplane : PunBehaviour
{
	public Vector3 mapCenterPoint;

	public Vector3 startPosition;

	public Vector3 endPosition;

	public Vector3 startJumpPosition;

	public Vector3 endJumpPosition;

	public float moveSpeed;

	private bool active;

	private bool isInitialized;

	[SerializeField]
	private GameObject parachutingButton;

	[SerializeField]
	private CloudSystem cloudSystem;

	[SerializeField]
	private Transform[] propellors;

	[SerializeField]
	private ChatBubble chatBubble_Prefab;

	[SerializeField]
	private Transform chatBubbleRoot;

	private GameSyncTimer gameSyncTimer;

	private bool isJump;

	private void Awake()
	{
		gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();
	}

	private void Start()
	{
		Random.InitState(GameManager.gameRandomSeed);
		RandomPosition();
		if (Localization.language == "English")
		{
			GameObject.FindWithTag("BroadcastSystem").GetComponent<BroadcastSystem>().AddNewBroadcastMessage("The plane is moving, wait a few seconds before parachuting");
		}
		else
		{
			GameObject.FindWithTag("BroadcastSystem").GetComponent<BroadcastSystem>().AddNewBroadcastMessage("飞机正在前进，稍等数秒方可跳伞");
		}
	}

	public void RandomPosition()
	{
		// The entry point is 500 units beyond the first jump point, on the side away from the map
		// center. The end jump point is redrawn until it lies within 25° of the direction toward
		// the center, so the route crosses near the middle. The exit is 1500 units past that
		// point.
		startJumpPosition = mapCenterPoint + MyRandom.BetweenTwoCubesRandomPoint2D(2000f, 2000f);
		startPosition = startJumpPosition + (startJumpPosition - mapCenterPoint).normalized * 500f;
		bool found = false;
		while (!found)
		{
			endJumpPosition = mapCenterPoint + MyRandom.BetweenTwoCubesRandomPoint2D(2000f, 2000f);
			if (Vector3.Angle((mapCenterPoint - startJumpPosition).normalized, (endJumpPosition - startJumpPosition).normalized) < 25f)
			{
				found = true;
			}
		}
		endPosition = endJumpPosition + (endJumpPosition - startJumpPosition).normalized * 1500f;
		transform.position = startPosition;
		transform.rotation = Quaternion.FromToRotation(Vector3.forward, endJumpPosition - startJumpPosition);
		cloudSystem.PersetInstantiateCloud(startPosition);
	}

	private void Move()
	{
		Vector3 direction = (endPosition - startPosition).normalized;
		direction.y = 0f;
		// Position is total elapsed time × speed from the start point, independent of frame
		// timing. The forced jump fires once, 250 units before the end jump point: at speed 50
		// with 3000 units to go, that is after 55 s.
		float distance = (float)gameSyncTimer.totalPassTime * moveSpeed;
		transform.position = startPosition + (float)gameSyncTimer.totalPassTime * moveSpeed * direction;
		if (!isJump && distance > (startPosition - endJumpPosition).magnitude - 250f)
		{
			Jump();
			GameObject.FindGameObjectWithTag("GameCamera").GetComponent<GameCamera>().ParachutingMode();
			GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().FindHumanByID(PlayerInformation.GetPlayerNetworkID())
				.Parachuting();
		}
	}

	private void Update()
	{
		if (!isJump)
		{
			if (transform.position.x <= 0f || transform.position.x >= 4000f || transform.position.z <= 0f || transform.position.z >= 4000f)
			{
				if (parachutingButton.activeSelf)
				{
					parachutingButton.SetActive(value: false);
				}
			}
			else if (!parachutingButton.activeSelf)
			{
				parachutingButton.SetActive(value: true);
			}
		}
		else if (parachutingButton.activeSelf)
		{
			parachutingButton.SetActive(value: false);
		}
		for (int i = 0; i < propellors.Length; i++)
		{
			// 7200 degrees per second is 20 turns per second around local z.
			propellors[i].Rotate(0f, 0f, 7200f * Time.deltaTime);
		}
	}

	private void FixedUpdate()
	{
		if (gameSyncTimer.isFixNetworkTime)
		{
			Move();
		}
	}

	public void Jump()
	{
		isJump = true;
		parachutingButton.SetActive(value: false);
	}

	public void Say(string message)
	{
		// Only messages passing SenesitiveWord.IsChinese get a bubble. It sits at an offset from
		// MyRandom.BetweenTwoSpheresRandomPoint2D(0f, 150f), raised to height 172, under
		// chatBubbleRoot.
		if (SenesitiveWord.IsChinese(message))
		{
			Vector3 offset = MyRandom.BetweenTwoSpheresRandomPoint2D(0f, 150f);
			offset.y = 172f;
			Object.Instantiate(chatBubble_Prefab, transform.position + offset, Quaternion.Euler(new Vector3(90f, 45f, 0f)), chatBubbleRoot).GetComponent<ChatBubble>()
				.SetMessage(message, transform, offset, 150f);
		}
	}
}
