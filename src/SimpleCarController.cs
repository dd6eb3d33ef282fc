/*
 * Drives a Rigidbody car through its WheelColliders. Drive turns input into a motor torque, a
 * steering target and a braking flag. FixedUpdate adds down force, eases the steer angle, writes
 * both to the wheels and only then measures speed, so each step uses the previous step's speed.
 * Update runs flip recovery and passes braking, speed and steer angle to each Wheel.
 */
using System;
using UnityEngine;

public class SimpleCarController : MonoBehaviour
{
	public float CurrentMotorTorque
	{
		get;
		set;
	}

	/// <summary>
	/// Signed speed along the car's own forward axis, positive forward and negative in reverse.
	/// </summary>
	public float CurrentSpeed
	{
		get;
		set;
	}

	public float CurrentSteerAngle
	{
		get;
		private set;
	}

	public float SpeedFactor
	{
		get;
		private set;
	}

	private void Start()
	{
		this.CurrentMotorTorque = this.maxMotorTorque;
		this.beDestroy = false;
		this.myTransform = transform;
		this.myRigidbody = GetComponent<Rigidbody>();
		this.myRigidbody.centerOfMass = this.centerOfMass;
		if (this.isHovercraft)
		{
			this.hovercraftSpoilers = GetComponent<HovercraftSpoilers>();
		}
	}

	private void FixedUpdate()
	{
		this.AddDownForce();
		this.CalculateCurrentSteer();
		this.UpdateWheels();
		this.CalculateSpeedValues();
	}

	private void Update()
	{
		if (!this.beDestroy)
		{
			this.AutoRollover();
			this.UpdateWheelsEffect();
			if (this.hovercraftSpoilers)
			{
				this.hovercraftSpoilers.UpdateSpoilers(this.steerInput);
			}
		}
	}

	private void AddDownForce()
	{
		// 0.033333335 is 1/30, so this world-space downward force grows with speed up to 30: with
		// the default 45000, speed 15 gives 22500 and any speed of 30 or more gives 45000.
		this.myRigidbody.AddForce(new Vector3(0f, -(float)this.downForce * (0.033333335f * Mathf.Clamp(Mathf.Abs(this.CurrentSpeed), -30f, 30f)), 0f));
	}

	public void Drive(bool forward, float steerInput)
	{
	}

	public void Drive(float _motorInput, float _steerInput)
	{
		if (this.beDestroy)
		{
			return;
		}
		if (_motorInput > 0f)
		{
			// Forward drive is capped at maxSpeed, or a tenth of it in water (6 with the default
			// 60); past the cap, half the torque pushes backward.
			if (this.CurrentSpeed < ((!this.inWater) ? this.maxSpeed : (this.maxSpeed * 0.1f)))
			{
				this.motorInput = _motorInput * this.CurrentMotorTorque;
			}
			else
			{
				this.motorInput = -this.CurrentMotorTorque * 0.5f;
			}
		}
		else if (_motorInput < 0f)
		{
			// Reverse drive is capped at speed -20, or -2 in water; beyond that, half the torque
			// pushes forward.
			if (this.CurrentSpeed > ((!this.inWater) ? -20f : -2f))
			{
				this.motorInput = _motorInput * this.CurrentMotorTorque;
			}
			else
			{
				this.motorInput = this.CurrentMotorTorque * 0.5f;
			}
		}
		else
		{
			this.motorInput = 0f;
		}
		this.steerInput = ((!this.isReverseSteer) ? _steerInput : (-_steerInput));
		// Braking is on when the input opposes motion faster than 1 unit per second, and always
		// when there is no input.
		if (_motorInput > 0f)
		{
			if (this.CurrentSpeed < -1f)
			{
				this.isBraking = true;
			}
			else
			{
				this.isBraking = false;
			}
		}
		else if (_motorInput < 0f)
		{
			if (this.CurrentSpeed > 1f)
			{
				this.isBraking = true;
			}
			else
			{
				this.isBraking = false;
			}
		}
		else
		{
			this.isBraking = true;
		}
	}

	private void CalculateCurrentSteer()
	{
		// Steering response slows from steeringResponseSpeed toward maxSpeedSteerResponse times
		// that value as the curved speed factor rises.
		this.currentSteerSpeed = Mathf.Lerp(this.steeringResponseSpeed, this.steeringResponseSpeed * this.maxSpeedSteerResponse, this.curvedSpeedFactor);
		// Up to speed 11.11 the limit falls linearly from 28 to maxSteerAngle: with maxSteerAngle
		// 20 the difference is 8 and the slope 0.72, so speed 5 gives 28 - 3.6 = 24.4. Negative
		// speeds clamp to 0, so reversing keeps 28.
		this.minSteerAngleDifference = 28f - this.maxSteerAngle;
		this.steerAngleRadio = this.minSteerAngleDifference / 11.11f;
		float maxAngle = this.steerAngleRadio * this.CurrentSpeed;
		maxAngle = ((maxAngle <= this.minSteerAngleDifference) ? ((maxAngle >= 0f) ? maxAngle : 0f) : this.minSteerAngleDifference);
		maxAngle = 28f - maxAngle;
		// The limit then shrinks toward maxSpeedSteerAngle times itself at top speed, about 6.4
		// from 28 with the default 0.23.
		this.currentMaxAngle = Mathf.Lerp(maxAngle, maxAngle * this.maxSpeedSteerAngle, this.curvedSpeedFactor);
		if (this.steerInput == 0f)
		{
			this.currentSteerSpeed *= 2f;
		}
		// Mathf.Sign returns 1 for zero, so with no input a negative angle gets both speed-ups (8
		// times) while a positive angle gets only the doubling.
		if (Mathf.Sign(this.steerInput) != Mathf.Sign(this.CurrentSteerAngle))
		{
			this.currentSteerSpeed *= 4f;
		}
		this.CurrentSteerAngle = Mathf.MoveTowards(this.CurrentSteerAngle, this.steerInput * this.currentMaxAngle, Time.fixedDeltaTime * this.currentSteerSpeed);
	}

	private void UpdateWheels()
	{
		for (int i = 0; i < this.axleInfos.Length; i++)
		{
			if (this.axleInfos[i].steering)
			{
				this.axleInfos[i].leftWheel.wheelCollider.steerAngle = this.CurrentSteerAngle;
				this.axleInfos[i].rightWheel.wheelCollider.steerAngle = this.CurrentSteerAngle;
			}
			// Only motor axles receive drive and brake torque; after BeDestroy they are held at
			// maxBrakeTorque.
			if (this.axleInfos[i].motor)
			{
				if (!this.beDestroy)
				{
					this.axleInfos[i].leftWheel.wheelCollider.motorTorque = this.motorInput;
					this.axleInfos[i].rightWheel.wheelCollider.motorTorque = this.motorInput;
					if (this.isBraking)
					{
						this.axleInfos[i].leftWheel.wheelCollider.brakeTorque = this.maxBrakeTorque;
						this.axleInfos[i].rightWheel.wheelCollider.brakeTorque = this.maxBrakeTorque;
					}
					else
					{
						this.axleInfos[i].leftWheel.wheelCollider.brakeTorque = 0f;
						this.axleInfos[i].rightWheel.wheelCollider.brakeTorque = 0f;
					}
				}
				else
				{
					this.axleInfos[i].leftWheel.wheelCollider.brakeTorque = this.maxBrakeTorque;
					this.axleInfos[i].rightWheel.wheelCollider.brakeTorque = this.maxBrakeTorque;
				}
			}
		}
	}

	private void UpdateWheelsEffect()
	{
		for (int i = 0; i < this.axleInfos.Length; i++)
		{
			this.axleInfos[i].leftWheel.UpdateWheelEffect(this.isBraking, this.CurrentSpeed, this.CurrentSteerAngle);
			this.axleInfos[i].rightWheel.UpdateWheelEffect(this.isBraking, this.CurrentSpeed, this.CurrentSteerAngle);
		}
	}

	/// <summary>
	/// Travel is the suspension extension as a fraction of suspensionDistance, 1 when airborne.
	/// With travels 0.8 and 0.3 and antiRoll 5000, a force of 2500 goes down on the left and up on
	/// the right, and each is applied only to a grounded wheel.
	/// </summary>
	private void AntiRollBar(AxleInfo axleInfo)
	{
		WheelHit wheelHit;
		float leftTravel = 1f;
		float rightTravel = 1f;
		bool leftGrounded = axleInfo.leftWheel.wheelCollider.GetGroundHit(out wheelHit);
		if (leftGrounded)
		{
			leftTravel = (-axleInfo.leftWheel.transform.InverseTransformPoint(wheelHit.point).y - axleInfo.leftWheel.wheelCollider.radius) / axleInfo.leftWheel.wheelCollider.suspensionDistance;
		}
		bool rightGrounded = axleInfo.rightWheel.wheelCollider.GetGroundHit(out wheelHit);
		if (rightGrounded)
		{
			rightTravel = (-axleInfo.rightWheel.transform.InverseTransformPoint(wheelHit.point).y - axleInfo.rightWheel.wheelCollider.radius) / axleInfo.rightWheel.wheelCollider.suspensionDistance;
		}
		float antiRollForce = (leftTravel - rightTravel) * this.antiRoll;
		if (leftGrounded)
		{
			this.myRigidbody.AddForceAtPosition(axleInfo.leftWheel.transform.up * -antiRollForce, axleInfo.leftWheel.transform.position);
		}
		if (rightGrounded)
		{
			this.myRigidbody.AddForceAtPosition(axleInfo.rightWheel.transform.up * antiRollForce, axleInfo.rightWheel.transform.position);
		}
	}

	private float CurveFactor(float factor)
	{
		return 1f - (1f - factor) * (1f - factor);
	}

	private void CalculateSpeedValues()
	{
		this.CurrentSpeed = this.myTransform.InverseTransformDirection(this.myRigidbody.velocity).z;
		if (this.CurrentSpeed > this.maxSpeed)
		{
			// Rescales the whole velocity, sideways and vertical parts included, to a magnitude of
			// maxSpeed.
			this.myRigidbody.velocity = this.myRigidbody.velocity.normalized * this.maxSpeed;
			this.CurrentSpeed = this.maxSpeed;
		}
		// InverseLerp clamps to 0..1: speed 30 of 60 gives 0.5, which CurveFactor's 1 - (1 - f)²
		// turns into 0.75. While reversing the curved factor is 0, so steering keeps its low-speed
		// values.
		this.SpeedFactor = Mathf.InverseLerp(0f, (!this.reversing) ? this.maxSpeed : this.maxReversingSpeed, (this.CurrentSpeed >= 0f) ? this.CurrentSpeed : (-this.CurrentSpeed));
		this.curvedSpeedFactor = ((!this.reversing) ? this.CurveFactor(this.SpeedFactor) : 0f);
	}

	private void AutoBackUp()
	{
		// Counts time spent below 1 unit per second either way; after more than 1 second it sets
		// autoBackUp and schedules StopAutoBackUp 2 seconds later.
		if (this.autoBackUp)
		{
			return;
		}
		if (this.CurrentSpeed < 1f && this.CurrentSpeed > -1f)
		{
			this.cantForwardTime += Time.deltaTime;
		}
		else
		{
			this.cantForwardTime = 0f;
		}
		if (this.cantForwardTime > 1f)
		{
			this.cantForwardTime = 0f;
			this.autoBackUp = true;
			if (!IsInvoking("StopAutoBackUp"))
			{
				Invoke("StopAutoBackUp", 2f);
			}
		}
	}

	private void AutoRollover()
	{
		this.nowRolloverAngle = Vector3.Angle(Vector3.down, -this.myTransform.up);
		if (!this.autoRollover)
		{
			if (this.nowRolloverAngle > 90f)
			{
				this.rolloverTime += Time.deltaTime;
			}
			else
			{
				this.rolloverTime = 0f;
			}
			// Recovery starts only after more than 3 continuous seconds tilted past 90 degrees,
			// and its torque starts from 0.
			if (this.rolloverTime > 3f)
			{
				this.autoRollover = true;
				this.rolloverForce = 0f;
			}
		}
		else
		{
			Vector3 localDown = this.myTransform.InverseTransformDirection(Vector3.down);
			// Torque grows by deltaTime × downForce × 4 per frame (180000 per second with the
			// default) and turns about local z toward the side world down falls on, until the tilt
			// drops below 90.
			this.rolloverForce += Time.deltaTime * (float)this.downForce * 4f;
			if (localDown.x >= 0f)
			{
				this.myRigidbody.AddRelativeTorque(0f, 0f, this.rolloverForce);
			}
			else if (localDown.x < 0f)
			{
				this.myRigidbody.AddRelativeTorque(0f, 0f, -this.rolloverForce);
			}
			if (this.nowRolloverAngle < 90f)
			{
				this.autoRollover = false;
			}
		}
	}

	private void StopAutoBackUp()
	{
		this.autoBackUp = false;
	}

	public void BeDestroy()
	{
		this.beDestroy = true;
		foreach (AxleInfo axleInfo in this.axleInfos)
		{
			axleInfo.leftWheel.BeDestroy();
			axleInfo.rightWheel.BeDestroy();
		}
	}

	public void StartTurbo()
	{
		// Triples the base torque: maxMotorTorque / 500 × 1000 is twice it, so 500 becomes 1500.
		this.CurrentMotorTorque = this.maxMotorTorque / 500f * 1000f + this.maxMotorTorque;
		this.turboEffect.Play();
	}

	public void StopTurbo()
	{
		this.CurrentMotorTorque = this.maxMotorTorque;
		this.turboEffect.Stop();
	}

	[SerializeField]
	private int downForce = 45000;

	[SerializeField]
	public float maxSteerAngle = 28f;

	[SerializeField]
	private float steeringResponseSpeed = 200f;

	[SerializeField]
	[Range(0f, 1f)]
	private float maxSpeedSteerAngle = 0.23f;

	[SerializeField]
	[Range(0f, 0.5f)]
	private float maxSpeedSteerResponse = 0.5f;

	[SerializeField]
	public float maxSpeed = 60f;

	[SerializeField]
	private float antiRoll = 5000f;

	[SerializeField]
	private Vector3 centerOfMass = new Vector3(0f, 0f, 0.5f);

	private Transform myTransform;

	private Rigidbody myRigidbody;

	[SerializeField]
	private AxleInfo[] axleInfos;

	[SerializeField]
	private float maxMotorTorque;

	[SerializeField]
	private float maxBrakeTorque;

	private float currentSteerSpeed;

	private float minSteerAngleDifference;

	private float steerAngleRadio;

	private float currentMaxAngle;

	private float curvedSpeedFactor;

	private bool reversing;

	private float maxReversingSpeed;

	private bool beDestroy;

	[SerializeField]
	private TurboEffect turboEffect;

	[SerializeField]
	private bool isHovercraft;

	private HovercraftSpoilers hovercraftSpoilers;

	private float motorInput;

	private float steerInput;

	private bool isBraking;

	/// <summary>
	/// Set from outside; cuts the forward cap to a tenth and the reverse cap to -2.
	/// </summary>
	public bool inWater;

	[SerializeField]
	private bool isReverseSteer;

	private float cantForwardTime;

	[SerializeField]
	private bool autoBackUp;

	private float rolloverTime;

	[SerializeField]
	private float rolloverForce;

	private bool autoRollover;

	private float nowRolloverAngle;
}
