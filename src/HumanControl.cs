/*
 * Moves and turns the human on each physics step through UnityFixedUpdate, which has no Unity
 * message name and so must be called from outside. Move, Look, OpenFire and IsSearchEnemy only
 * store state that this step reads. Only the local human is moved through the CharacterController,
 * while the body turn applies to every human that is neither on the plane nor in a car.
 * ParachutingMode switches to a fixed descent, which lasts until the controller touches ground and
 * GroundMode calls human.Ground.
 */
using UnityEngine;

public class HumanControl : MonoBehaviour {
	[SerializeField] private float moveSpeed = 8;
	private Human human;
	private Rigidbody myRigidbody;
	Vector3 moveDirection;
	public Vector3 lookDirection;
	float nowMoveSpeed;
	bool isMove;//是否充实中移动
	bool isOpenFire;//是否充实中开火
	bool isSearchEnemy;
	bool isGetOnCar;

	[SerializeField] Transform body;
	Transform turret;

	PhotonView myPhotonView;
	CharacterController characterController;

	public Vector3 realMoveDirection;
	bool isParachuting;
	public bool inWater;
	void Awake () {
		human = GetComponent<Human>();
		myRigidbody = gameObject.GetComponent<Rigidbody>();
		characterController = gameObject.GetComponent<CharacterController>();
		myPhotonView = GetComponent<PhotonView>();
	}

	public void UnityFixedUpdate () {
		if (!human.onPlane) {
			if (human.nowCar == null) {
				if (human.isMine) {
					if (isMove) {
						// Speed is clamp(moveSpeedPercent − slowDownPercent, 5, 200)% of
						// moveSpeed. With 100 − 30 the result is 0.7 × 8 = 5.6, and a fallen human
						// in water drops to 1.4.
						nowMoveSpeed = Mathf.Clamp((int)human.humanProperty.moveSpeedPercent - human.humanStatus.slowDownPercent, 5, 200) * 0.01f * moveSpeed;
						if (human.isFellDown) {
							nowMoveSpeed *= 0.5f;
						}
						if (inWater) {
							nowMoveSpeed *= 0.5f;
						}
					} else {
						// When idle the direction is zeroed, so the stale nowMoveSpeed contributes
						// nothing.
						moveDirection = Vector3.zero;
					}
				
					if (!isParachuting) {//常态模式
						realMoveDirection.x = moveDirection.x * nowMoveSpeed;
						realMoveDirection.z = moveDirection.z * nowMoveSpeed;
						if (characterController.isGrounded) {
							realMoveDirection.y = 0;
						} else {
							// Fall speed builds by 40 per second while airborne: after 0.5 s y is
							// −20. It resets to 0 on ground.
							realMoveDirection.y += -40 * Time.fixedDeltaTime;
						}
					} else {//降落伞模式
						// Steering is the input times 50, capped at ±30, with a constant descent
						// of 10.
						realMoveDirection.x = Mathf.Clamp(moveDirection.x * 50, -30, 30);
						realMoveDirection.z = Mathf.Clamp(moveDirection.z * 50, -30, 30);
						if (characterController.isGrounded) {
							GroundMode();
						} else {
							realMoveDirection.y = -10;
						}
					}
					if (GameManager.gameState != GameState.End) {
						characterController.Move(realMoveDirection * Time.fixedDeltaTime);
					}
				}
			
				// The body turns toward lookDirection only while not aiming or firing. At a 0.02 s
				// step it covers 20% of the gap each call, and pitch and roll are then zeroed.
				if (!isSearchEnemy && !isOpenFire) {
					if (human.isShowBody) {
						body.rotation = Quaternion.Lerp(body.rotation, Quaternion.FromToRotation(Vector3.forward, lookDirection), Time.fixedDeltaTime * 10);
						body.localEulerAngles = new Vector3(0, body.localEulerAngles.y, 0);
					}
				}
			}
		}
	}

	public void Move (Vector3 _moveDirection, bool isMove) {
		if (!isParachuting) {
			this.isMove = isMove;
			moveDirection = _moveDirection;
		} else {
			this.isMove = true;
			// While parachuting, input is eased in by fixedDeltaTime per call and movement is
			// always on.
			moveDirection = Vector3.Lerp(moveDirection, _moveDirection, Time.fixedDeltaTime);
		}
	}

	public void Look (Vector3 lookDirection) {
		this.lookDirection = lookDirection;
	}
	/// <summary>
	/// Snaps the body, or the car turret once GetOnCar has supplied one, at once.
	/// </summary>
	public void LookAtOnce (Vector3 lookDirection) {
		this.lookDirection = lookDirection;
		if (!isGetOnCar) {
			body.rotation = Quaternion.FromToRotation(Vector3.forward, lookDirection);
			body.localEulerAngles = new Vector3(0, body.localEulerAngles.y, 0);
		} else {
			turret.rotation = Quaternion.FromToRotation(Vector3.forward, lookDirection);
			turret.localEulerAngles = new Vector3(0, turret.localEulerAngles.y, 0);
		}
	}

	public void OpenFire () {
		// Each shot extends the firing window to 0.5 s after the latest call, which holds off the
		// body turn.
		isOpenFire = true;
		CancelInvoke("StopFire");
		Invoke("StopFire", 0.5f);
	}
	void StopFire () {
		isOpenFire = false;
	}

	public void IsSearchEnemy (bool _isSearchEnemy) {
		isSearchEnemy = _isSearchEnemy;
	}

	public void Dead () {

	}

	public void GetOnCar (Transform _turret) {
		isGetOnCar = true;
		turret = _turret;
	}

	public void GetOffCar () {
		isGetOnCar = false;
		turret = null;
	}

	public void ParachutingMode () {
		//降落伞模式
		isParachuting = true;
	}

	public void GroundMode () {
		//常态模式
		isParachuting = false;
		human.Ground();
	}
}
