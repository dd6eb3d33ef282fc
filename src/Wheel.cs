/*
 * Handles one wheel's surface detection and its visual and sound effects; the car controller calls
 * UpdateWheelEffect every frame with braking, signed speed and steer angle. Each call first
 * decides skidding from the grounded state left by the previous call. It then casts a ray under
 * the wheel to refresh that state and classify the surface by collider tag, and spawns or releases
 * skid marks, a skid sound and surface trails. Hovercraft wheels move their collider center to
 * inWaterCenterY over River surfaces and restore it elsewhere.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
public class Wheel : MonoBehaviour
{
	private void Awake()
	{
		this.myTransform = transform;
		// Expects SimpleCarController and its Rigidbody on the root object; originCenterY is kept
		// so the hovercraft center can be restored.
		this.simpleCarController = this.myTransform.root.GetComponent<SimpleCarController>();
		this.myRigidbody = this.simpleCarController.GetComponent<Rigidbody>();
		this.originCenterY = this.wheelCollider.center.y;
		this.center = this.wheelCollider.center;
	}

	public void UpdateWheelEffect(bool isBrake, float currentVelocity, float currentSteerAngle)
	{
		this.WheelSkid(currentVelocity, currentSteerAngle);
		this.isBrake = isBrake;
		this.SuspensionDistance();
		if (!this.isHovercraft)
		{
			this.WheelEffect(isBrake);
		}
		this.Trail();
	}

	private void UpdateWheelModel()
	{
		if (this.isGrounded)
		{
			// With hit distance 0.7 and radius 0.4, the model center sits 0.3 below the wheel
			// transform, one radius above the ground point when the ray points straight down.
			this.wheelModel.position = this.myTransform.position - new Vector3(0f, this.suspensionDistance - this.wheelCollider.radius, 0f);
		}
		else
		{
			this.wheelModel.position = this.myTransform.position - new Vector3(0f, this.wheelCollider.radius - this.wheelCollider.suspensionDistance - this.wheelCollider.center.y, 0f);
		}
	}

	private void SuspensionDistance()
	{
		// The ray reaches the bottom of the fully extended wheel: radius 0.4, suspension 0.3 and
		// center y 0 give 0.7. A hit on an unlisted tag still counts as grounded but keeps the
		// previous surface code.
		this.rayLength = this.wheelCollider.radius + this.wheelCollider.suspensionDistance - this.wheelCollider.center.y;
		if (Physics.Raycast(this.myTransform.position, -this.myTransform.up, out this.hit, this.rayLength))
		{
			this.isGrounded = true;
			this.suspensionDistance = this.hit.distance;
			if (this.hit.collider.CompareTag("Road"))
			{
				this.OnWhat = OnRoad;
				if (this.isHovercraft)
				{
					this.center.y = this.originCenterY;
					this.wheelCollider.center = this.center;
				}
			}
			else if (this.hit.collider.CompareTag("Lawn") || this.hit.collider.CompareTag("Mountain"))
			{
				this.OnWhat = OnLawn;
				if (this.isHovercraft)
				{
					this.center.y = this.originCenterY;
					this.wheelCollider.center = this.center;
				}
			}
			else if (this.hit.collider.CompareTag("Desert") || this.hit.collider.CompareTag("Sandbeach"))
			{
				this.OnWhat = OnDesert;
				if (this.isHovercraft)
				{
					this.center.y = this.originCenterY;
					this.wheelCollider.center = this.center;
				}
			}
			else if (this.hit.collider.CompareTag("River"))
			{
				this.OnWhat = OnWater;
				if (this.isHovercraft)
				{
					this.center.y = this.inWaterCenterY;
					this.wheelCollider.center = this.center;
				}
			}
		}
		else
		{
			this.isGrounded = false;
			this.OnWhat = OnSky;
			if (this.isHovercraft)
			{
				this.center.y = this.originCenterY;
				this.wheelCollider.center = this.center;
			}
		}
	}

	private void Trail()
	{
		if (this.visible)
		{
			// Only a change of surface swaps trails; the old trail is detached and destroyed after
			// 1 second so it lingers briefly behind.
			if (this.OnWhat_Old != this.OnWhat)
			{
				this.OnWhat_Old = this.OnWhat;
				if (this.nowTrail)
				{
					this.nowTrail.transform.parent = null;
					UnityEngine.Object.Destroy(this.nowTrail, 1f);
				}
				// Road, airborne and water surfaces spawn no trail.
				switch (this.OnWhat)
				{
				case OnRoad:
				case OnSky:
					break;
				case OnLawn:
					if (this.lawnTrail_Prefab)
					{
						// Spawned with the prefab's own world rotation rather than the wheel's,
						// then parented so it follows the wheel.
						this.nowTrail = (UnityEngine.Object.Instantiate(this.lawnTrail_Prefab, this.myTransform.position, Quaternion.Euler(this.lawnTrail_Prefab.transform.eulerAngles)) as GameObject);
						this.nowTrail.transform.parent = this.myTransform;
					}
					break;
				case OnDesert:
					if (this.desertTrail_Prefab)
					{
						this.nowTrail = (UnityEngine.Object.Instantiate(this.desertTrail_Prefab, this.myTransform.position, Quaternion.Euler(this.desertTrail_Prefab.transform.eulerAngles)) as GameObject);
						this.nowTrail.transform.parent = this.myTransform;
					}
					break;
				}
			}
		}
		else if (this.nowTrail)
		{
			this.nowTrail.transform.parent = null;
			UnityEngine.Object.Destroy(this.nowTrail, 1f);
		}
	}

	private void IsGrounded()
	{
		if (this.wheelCollider.isGrounded)
		{
			this.isGrounded = true;
		}
		else
		{
			this.isGrounded = false;
		}
	}

	private void WheelSkid(float currentVelocity, float currentSteerAngle)
	{
		// A skid starts above speed 25 while steering and grounded, once 0.25 seconds have passed
		// since the last fast straight frame. It ends below 20, when the angle returns to 0, or in
		// the air, so a skid begun at 30 survives slowing to 22 but ends at 19.
		bool isSteering = currentSteerAngle != 0f;
		bool isFast = Mathf.Abs(currentVelocity) > 25f;
		if (isFast)
		{
			if (isSteering)
			{
				if (this.isGrounded && !this.isSkid && Time.time - this.skidActiveTime > 0.25f)
				{
					this.isSkid = true;
				}
			}
			else
			{
				this.skidActiveTime = Time.time;
				this.isSkid = false;
			}
		}
		if (this.isSkid)
		{
			if (Mathf.Abs(currentVelocity) < 20f)
			{
				this.isSkid = false;
			}
			if (!isSteering)
			{
				this.isSkid = false;
			}
		}
		if (!this.isGrounded)
		{
			this.isSkid = false;
		}
	}

	private void WheelEffect(bool isBrake)
	{
		if (this.isSkid && this.isGrounded)
		{
			this.ShowWheelTrail();
			this.PlayBreakSound();
		}
		else
		{
			this.BreakWheelTrail();
			this.StopBreakSound();
		}
	}

	private void ShowWheelTrail()
	{
		// One skid mark exists at a time, parented so it follows the wheel until BreakWheelTrail
		// detaches it.
		if (this.wheelTrail_Prefab != null && this.wheelTrail == null)
		{
			this.wheelTrail = (UnityEngine.Object.Instantiate(this.wheelTrail_Prefab, transform.position, transform.rotation) as GameObject);
			this.wheelTrail.transform.parent = transform;
		}
	}

	private void BreakWheelTrail()
	{
		if (this.wheelTrail != null)
		{
			// Detached marks stay in the world for 10 seconds; clearing the reference lets the
			// next skid spawn a fresh one.
			this.wheelTrail.transform.parent = null;
			UnityEngine.Object.Destroy(this.wheelTrail, 10f);
			this.wheelTrail = null;
		}
	}

	private void PlayBreakSound()
	{
		// Unity's object check keeps a single looping skid sound until StopBreakSound destroys its
		// object.
		if (this.brakeSound && !this.brake_AudioSource)
		{
			this.brake_AudioSource = AudioManager.PlayAudioClip_LoopAsChild(this.brakeSound, transform, 1f, 100f, 0.025f, 1f);
		}
	}

	private void StopBreakSound()
	{
		if (this.brake_AudioSource)
		{
			UnityEngine.Object.Destroy(this.brake_AudioSource.gameObject);
		}
	}

	public void BeDestroy()
	{
		this.BreakWheelTrail();
		this.StopBreakSound();
	}

	public WheelCollider wheelCollider;

	public Transform wheelModel;

	public AudioClip brakeSound;

	private AudioSource brake_AudioSource;

	[SerializeField]
	private GameObject wheelTrail_Prefab;

	private GameObject wheelTrail;

	private bool isSkid;

	private Transform myTransform;

	private Camera mainCam;

	private SimpleCarController simpleCarController;

	private Rigidbody myRigidbody;

	public bool isGrounded;

	[SerializeField]
	private GameObject desertTrail_Prefab;

	[SerializeField]
	private GameObject lawnTrail_Prefab;

	[SerializeField]
	private GameObject nowTrail;

	/// <summary>
	/// Surface codes held in OnWhat and compared with OnWhat_Old in Trail.
	/// </summary>
	private const int OnSky = -1;

	private const int OnRoad = 0;

	private const int OnLawn = 1;

	private const int OnDesert = 2;

	private const int OnWater = 3;

	private bool isBrake;

	private float rayLength;

	private float originCenterY;

	[SerializeField]
	private bool isHovercraft;

	[SerializeField]
	private float inWaterCenterY;

	private RaycastHit hit;

	private float suspensionDistance;

	private WheelHit wHit;

	private float skidActiveTime;

	private bool visible = true;

	private int OnWhat = OnSky;

	private int OnWhat_Old = OnSky;

	private Vector3 center;
}
