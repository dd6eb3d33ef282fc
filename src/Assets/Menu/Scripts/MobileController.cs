/*
 * Turns the W/A/S/D keys, on-screen button events and a touch joystick into driving inputs.
 * Pressing a direction sets a flag. Each frame, Update eases steerInput toward -1 or 1 and
 * motorInput toward 1 or -1 with Mathf.Lerp, and releasing a direction snaps that value back to
 * zero. The joystick part claims the first touch that begins in the lower-left quarter of the
 * screen and follows only that finger. It writes the direction returned by the Joystick component
 * to moveDirection. HideUI and Reset clear all flags and both inputs.
 */
using UnityEngine;

public class MobileController : MonoBehaviour
{
	[SerializeField] int defaultControllerTypeIndex = 0;

	[SerializeField] GameObject mobileControllerUIsRoot;
	[SerializeField] GameObject mobileControllerUIs_Type1;
	[SerializeField] GameObject mobileControllerUIs_Type2;
	[SerializeField] GameObject mobileControllerUIs_Type3;

	[SerializeField] GameObject mobileControllerUIs_Type1_PauseMenu;
	[SerializeField] GameObject mobileControllerUIs_Type2_PauseMenu;
	[SerializeField] GameObject mobileControllerUIs_Type3_PauseMenu;

	/// <summary>
	/// Multiplied by Time.deltaTime, this is the Lerp fraction for each frame. For example, 2.0 at
	/// 60 fps closes about 3.3% of the remaining gap, so steerInput goes from 0 to about 0.033
	/// after one frame.
	/// </summary>
	[SerializeField] float steerInputSpeed = 2.0f;
	[SerializeField] float motorInputSpeed = 2.0f;

	public float steerInput = 0.0f;             //汽車のステアリングに伝えるもとになる値。-1~1で現在は使用。左右のボタン入力で緩やかに増減する。
	public float motorInput = 0.0f;             //汽車のアクセルペダルに伝えるもとになる値。-1~1で現在は使用。上下のボタン入力で緩やかに増減する。

	bool isLeft = false;
	bool isRight = false;
	bool isUp = false;
	bool isDown = false;
	int nowControllerTypeIndex = 0;


	[SerializeField] Camera nguiCamera;
	public Vector3 moveDirection = new Vector3();

	[SerializeField] Joystick joystick;
	public bool isTouchingJoystick = false;
	/// <summary>
	/// 99 means no finger holds the joystick. Joystick() checks for it before claiming a new touch
	/// and writes it back when that finger lifts.
	/// </summary>
	public int touchingJoystickID = 99;

	private void Awake()
	{
		nowControllerTypeIndex = defaultControllerTypeIndex;
		// Publishes the starting type index to PlayerInformation.UsingControllerType.
		PlayerInformation.UsingControllerType = nowControllerTypeIndex;

		if (GameManager.gameState == GameState.OnWaittingRoom)
		{
			// The joystick object is switched on after 0.1 seconds, and only in the waiting-room
			// state. While it is inactive, Joystick() returns at once.
			Invoke(nameof(ActiveJoystick), 0.1f);

		}
	}

	void ActiveJoystick()
	{
		joystick.gameObject.SetActive(true);
	}


	public void Reset()
	{
		isLeft = false;
		isRight = false;
		isUp = false;
		isDown = false;

		steerInput = 0.0f;
		motorInput = 0.0f;

	}

	public void ShowUI()
	{
		mobileControllerUIsRoot.SetActive(true);
	}

	public void HideUI()
	{
		mobileControllerUIsRoot.SetActive(false);

		isLeft = false;
		isRight = false;
		isUp = false;
		isDown = false;

		steerInput = 0.0f;
		motorInput = 0.0f;
	}
	public void ButtonDown_Left()
	{
		isLeft = true;
	}
	public void ButtonUp_Left()
	{
		isLeft = false;
		// A release zeroes the steer value at once instead of easing it back to zero.
		steerInput = 0.0f;
	}
	public void ButtonDown_Right()
	{
		isRight = true;
	}
	public void ButtonUp_Right()
	{
		isRight = false;
		steerInput = 0.0f;
	}
	public void ButtonDown_Up()
	{
		isUp = true;
	}
	public void ButtonUp_Up()
	{
		isUp = false;
		motorInput = 0.0f;
	}
	public void ButtonDown_Down()
	{
		isDown = true;
	}
	public void ButtonUp_Down()
	{
		isDown = false;
		motorInput = 0.0f;
	}



	void Update()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			isLeft = true;
		}
		if (Input.GetKeyUp(KeyCode.A))
		{
			isLeft = false;
			steerInput = 0.0f;
		}

		if (Input.GetKeyDown(KeyCode.D))
		{
			isRight = true;
		}
		if (Input.GetKeyUp(KeyCode.D))
		{
			isRight = false;
			steerInput = 0.0f;
		}

		if (Input.GetKeyDown(KeyCode.W))
		{
			isUp = true;
		}
		if (Input.GetKeyUp(KeyCode.W))
		{
			isUp = false;
			motorInput = 0.0f;
		}

		if (Input.GetKeyDown(KeyCode.S))
		{
			isDown = true;
		}
		if (Input.GetKeyUp(KeyCode.S))
		{
			isDown = false;
			motorInput = 0.0f;
		}

		// Runs after the key flags are read and before the easing. It changes only moveDirection,
		// never steerInput or motorInput.
		Joystick();

		// If left and right are both held, both Lerps run in the same frame, first pulling toward
		// -1 and then toward 1.
		if (isLeft)
		{
			steerInput = Mathf.Lerp(steerInput, -1.0f, Time.deltaTime * steerInputSpeed);
		}

		if (isRight)
		{
			steerInput = Mathf.Lerp(steerInput, 1.0f, Time.deltaTime * steerInputSpeed);
		}

		if (isUp)
		{
			motorInput = Mathf.Lerp(motorInput, 1.0f, Time.deltaTime * motorInputSpeed);
		}

		if (isDown)
		{
			motorInput = Mathf.Lerp(motorInput, -1.0f, Time.deltaTime * motorInputSpeed);
		}

	}


	void Joystick()
	{
		if (!joystick.gameObject.activeSelf)
		{
			return;
		}

		// The joystick is initialized lazily, on the first frame it is found active.
		if (!joystick.isInitialized)
		{
			joystick.Initialized();
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.touches[i].phase == TouchPhase.Began)
			{
				// A touch is accepted only in the lower-left quarter: x below half the screen
				// width and y below half the height, since screen positions start at the
				// bottom-left corner.
				if (Input.touches[i].position.x < (Screen.width * 0.5f))
				{
					if (Input.touches[i].position.y < (Screen.height * 0.5f))
					{
						// Only one finger is tracked. Later touches are ignored until the tracked
						// finger ends or is canceled.
						if (
							touchingJoystickID == 99

						)

						{


							isTouchingJoystick = true;
							touchingJoystickID = Input.touches[i].fingerId;
							// The touch's screen position is converted to a world point through
							// nguiCamera before it is passed to the joystick.
							moveDirection = joystick.UpdateJoystick_Began(nguiCamera.ScreenToWorldPoint(Input.touches[i].position));
						}
					}
				}
			}
			else if (Input.touches[i].phase == TouchPhase.Moved)
			{
				if (Input.touches[i].fingerId == touchingJoystickID)
				{
					moveDirection = joystick.UpdateJoystick_Moved(nguiCamera.ScreenToWorldPoint(Input.touches[i].position));
				}
			}
			else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
			{
				if (Input.touches[i].fingerId == touchingJoystickID)
				{
					isTouchingJoystick = false;
					touchingJoystickID = 99;
					joystick.ResetPosition();
				}
			}
		}

	}

	/// <summary>
	/// Mouse version of the joystick. A press in the left half starts it, holding the button there
	/// moves it, and releasing the button anywhere resets it. touchingJoystickID is not involved.
	/// </summary>
	void Joystick_PCTest()
	{
		if (Input.mousePosition.x < (Screen.width * 0.5f))
		{
			if (Input.GetMouseButtonDown(0))
			{
				isTouchingJoystick = true;
				moveDirection = joystick.UpdateJoystick_Began(nguiCamera.ScreenToWorldPoint( Input.mousePosition ) );

			}

			if (Input.GetMouseButton(0))
			{
				moveDirection = joystick.UpdateJoystick_Moved(nguiCamera.ScreenToWorldPoint(Input.mousePosition));
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			isTouchingJoystick = false;
			joystick.ResetPosition();
		}
	}

}
