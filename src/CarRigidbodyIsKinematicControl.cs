/*
 * Keeps a driverless networked car kinematic until it is hit hard. Physics then moves it; once it
 * stops, it becomes kinematic again and a Sync RPC sends its pose to all clients. A hard hit also
 * moves Photon ownership to the hitting car's owner.
 */
using UnityEngine;

public class CarRigidbodyIsKinematicControl : Photon.PunBehaviour {

	[SerializeField]
	private NetworkCar networkCar;

	private Car car;

	[HideInInspector]public Rigidbody myRig;

	[SerializeField]
	private float relativeVelocity = 2f;


	void Awake ()
	{
		car = GetComponent<Car>();
		myRig = GetComponent<Rigidbody> ();

		GameObject.FindWithTag ("GameManager").GetComponent<GameManager> ().LoginCar (this);
	}

	void OnCollisionEnter (Collision collision)
	{
		if(!car.hasDriver && myRig.isKinematic)
		{
			// Only impacts faster than relativeVelocity, 2 by default, wake the car.
			if(collision.relativeVelocity.magnitude > relativeVelocity)
			{
				// Needs the hitting collider to have a rigidbody; ownership passes to that body's
				// owner.
				PhotonView pv = collision.collider.attachedRigidbody.GetComponent<PhotonView> ();

				if(pv != null && pv.owner != this.photonView.owner)
				{
					this.photonView.TransferOwnership(pv.owner);
				}

				myRig.isKinematic = false;

				// Guarded so repeated hits don't stack a second repeat.
				if(!IsInvoking ("CheckVelocity")){
					InvokeRepeating ("CheckVelocity",1,1);
				}
			}
		}
	}


	public void DriverGetOn()
	{
		myRig.isKinematic = false;
		CancelInvoke ("CheckVelocity");
	}
	public void DriverGetOn_NoMine()
	{
		// A car driven by another client stays kinematic here.
		myRig.isKinematic = true;
		CancelInvoke ("CheckVelocity");
	}

	public void DriverGetOff()
	{
		if(!IsInvoking ("CheckVelocity")){
			InvokeRepeating ("CheckVelocity",1,1);
		}
	}
	
	private void CheckVelocity()
	{
		if (!car.hasDriver){
			
			// Below 0.1 the car counts as settled: the check stops, the body freezes, and every
			// client gets its pose with zero velocity.
			if(car.GetVelocityAndDirection ().velocity < 0.1f){
				CancelInvoke ("CheckVelocity");
				myRig.isKinematic = true;
				networkCar.photonView.RPC ("Sync",PhotonTargets.All,transform.position,transform.rotation,Vector3.zero);
			}

		}
	}
}
