/*
 * Tilts the car body model to mimic physics. Pitch follows the change in CurrentSpeed between
 * fixed steps, and roll follows CurrentSteerAngle; each is clamped and eased toward its goal. Once
 * a second, CheckVisible switches the component on or off, so tilting runs only while
 * GameCommonlyMethod reports the car visible.
 */
using UnityEngine;

public class CarPhysicsSimulationAnimation : MonoBehaviour {



	private SimpleCarController simpleCarController;

	[SerializeField]
	private Transform carBodyModel;	

	private Vector3 carBodyModelLocalEulerAngles;

	[SerializeField]
	private float maxX = 5;

	[SerializeField]
	private float minX = -5;
	
	[SerializeField]
	private float maxZ = 10;
	
	[SerializeField]
	private float minZ = -10;

	private float lastSpeed;
	private float speedFluctuationDifference;


	private Transform myTransform;
	private Camera mainCam;

	void Start()
	{
		simpleCarController = GetComponent<SimpleCarController> ();
		myTransform = transform;
		mainCam = Camera.main;
		// InvokeRepeating keeps firing while the component is disabled, so CheckVisible can switch
		// it back on.
		InvokeRepeating ("CheckVisible", 1, 1);
	}

	void FixedUpdate ()
	{

		SimulationX ();		
		SimulationZ ();

	}

	void SimulationX()
	{
		speedFluctuationDifference = simpleCarController.CurrentSpeed - lastSpeed;
		lastSpeed = simpleCarController.CurrentSpeed;


		// Example: a speed rise of 0.3 per step with maxX 5 gives 3, so pitch eases toward −3; a
		// rise of 1 gives 10, clamped to 5.
		float x = 2 * speedFluctuationDifference * maxX;

		x = x > maxX ? maxX : x < minX ? minX : x;

		// Moves 5 × deltaTime of the way toward the goal each step; LerpAngle handles wraparound
		// past 360.
		carBodyModelLocalEulerAngles.x = Mathf.LerpAngle (carBodyModelLocalEulerAngles.x, -x, Time.deltaTime * 5); 
		
		carBodyModel.localEulerAngles = carBodyModelLocalEulerAngles;

	}

	void SimulationZ()
	{
		
		// A steer angle of 0.2 with maxZ 10 gives 4 degrees of roll; anything past 0.5 hits the 10
		// limit.
		float z = 2 * simpleCarController.CurrentSteerAngle * maxZ;

		z = z > maxZ ? maxZ : z < minZ ? minZ : z;

		carBodyModelLocalEulerAngles.z = Mathf.LerpAngle (carBodyModelLocalEulerAngles.z, z, Time.deltaTime * 5); 

		carBodyModel.localEulerAngles = carBodyModelLocalEulerAngles;
	}
	
	
	//看得見才可以做
	bool visible =true;
	bool reset = true;

	//判定是否看得見
	void CheckVisible(){
		if (GameCommonlyMethod.CheckVisible (myTransform)) {
			
			//看得見
			visible = true;
			enabled = true;
			
		} else {
			//看不見
			visible = false;
			enabled = false;
			
		}
	}
}
