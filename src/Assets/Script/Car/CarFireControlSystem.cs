/*
 * Picks and tracks a target for a car's weapon turret. Cars entering a trigger sphere sized to the
 * weapon's range are queued in enemyList. Each Update, while the car isn't destroyed, the code
 * drops far-away entries from the front of that queue, makes the first remaining entry the target,
 * and runs a random reaction delay once a target appears. Initialize or Initialize_BYOWeapon must
 * run first, because they cache the transform and size the sphere from the current weapon. The
 * GetWeapon and ChangeWeapon calls resize the sphere for a new weapon and restart the reaction
 * delay.
 */
using UnityEngine;
using System.Collections;
public class CarFireControlSystem : MonoBehaviour
{

	public Weapon weapon;//武器


	//射程
	private float range;

	//范圍偵測器
	private ArrayList enemyList = new ArrayList();
	
	//最遠的距離
	private float outRange;

	//目標
	public Transform target;
	/// <summary>
	/// Looked up on the target's parent whenever the target changes; its CurrentSpeed drives the
	/// lead calculation.
	/// </summary>
	public SimpleCarController targetSimpleCarController;

	/// <summary>
	/// Trigger whose radius is set to the weapon range; colliders entering it become candidate
	/// targets.
	/// </summary>
	public SphereCollider sphereCollider;
	
	[SerializeField]
	private Transform turret;

	private Transform myTransform;

	private bool beDestroy;

	private int id;

	private float lastReactionTime;

	/// <summary>
	/// Set on the first frame a target exists, so the reaction delay is drawn once per acquisition.
	/// </summary>
	private bool discoverEnemy;
	
	private bool wasReaction;

	private float reactionTime;


	private bool isAI;


	private CarAudio carAudio;

	private int hitRate;

	private bool isWeaponReady;

	/// <summary>
	/// Chosen by one hit roll each time the player's weapon goes from ready to not ready.
	/// </summary>
	private bool isPreciseShot;

	//大機槍
	[SerializeField]
	private GameItemName defaultWeapon;
	
	//開關型道具
	[SerializeField]
	private GameItemName disposableWeapon;



	void Start()
	{
		// Read from the parent, so this component must sit on a child of the car; every GetWeapon
		// and ChangeWeapon call needs it for the pickup sound.
		carAudio = transform.parent.GetComponent<CarAudio>();
	}
	
	

	void Update()
	{
		if (!beDestroy) {
			// Pruning runs before target selection, so a car that has left the outer range is
			// dropped in the same frame.
			CheckOutRangeEnemy ();
			GetEnemy ();
			ReactionTime ();
		}
	}
	
	public void Initialize_BYOWeapon(int id ,bool isAI,int hitRate)
	{
		this.isAI = isAI;
		this.id = id;
		this.hitRate = hitRate;
		this.beDestroy = false;
		myTransform = transform;
	
		// Uses whatever is already in the weapon field, which must be set.
		SetFireControlSystem ();
	}

	public void Initialize(int id,GameItemName _defaultWeapon,GameItemName _disposableWeapon,bool isAI,int hitRate)
	{
		this.isAI = isAI;
		this.id = id;
		this.hitRate = hitRate;
		beDestroy = false;
		myTransform = transform;
		// Only stored here; no weapon object is created from these values.
		defaultWeapon = _defaultWeapon;
		disposableWeapon = _disposableWeapon;

		SetFireControlSystem ();
	}

	//取得道具武器
	public void GetWeapon()
	{
		lastReactionTime = Time.time;
		discoverEnemy = false;
		wasReaction = false;

		SetFireControlSystem ();

		carAudio.PlayGetWeapon ();
	}
	//取得道具武器
	public void GetWeapon(GameItemName gameItemName)
	{
		lastReactionTime = Time.time;
		discoverEnemy = false;
		wasReaction = false;
		
		// The new weapon must be in place before SetFireControlSystem reads its range.
		InstantiateWeapon (id, gameItemName);
		SetFireControlSystem ();
		
		carAudio.PlayGetWeapon ();
	}
	//取得道具武器
	public void ChangeWeapon(Weapon weapon)
	{
		lastReactionTime = Time.time;
		discoverEnemy = false;
		wasReaction = false;

		this.weapon = weapon;

		SetFireControlSystem ();
		
		carAudio.PlayGetWeapon ();
	}

	//反應時間
	private void ReactionTime()
	{
		if (target == null) {

			// Held at the current time while there is no target, so the delay counts from about
			// when a target first appears.
			lastReactionTime = Time.time;
			discoverEnemy = false;
			wasReaction = false;
		}
		else {

			if (discoverEnemy == false) {

				discoverEnemy = true;

				if(!isAI){

					// 0.25 to 1.1 seconds for the player, 0.25 to 2.1 for AI.
					reactionTime = Random.Range (0.25f, 1.1f);
				}
				else{
					
					reactionTime = Random.Range (0.25f, 2.1f);
				}
			}
		
			// Example: a target found at 10.0 s with a 0.8 s delay sets wasReaction on the first
			// frame after 10.8 s.
			if (wasReaction == false && Time.time - lastReactionTime > reactionTime) {
			
				wasReaction = true;
			}
		}
	}

	//產生武器
	private void InstantiateWeapon(int id , GameItemName gameBackpackItem)
	{
		// Taken from the depot object tagged WeaponsAndItemsDepot, then seated on the turret at
		// zero local position and rotation.
		GameObject weapon_GameObject = GameObject.FindWithTag ("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot> ().GetWeapon (gameBackpackItem, Vector3.zero, Quaternion.identity);
		weapon_GameObject.transform.parent = turret;
		weapon_GameObject.transform.localPosition = Vector3.zero;
		weapon_GameObject.transform.localEulerAngles = Vector3.zero;

		//設定新的武器
		this.weapon = weapon_GameObject.GetComponent<Weapon> ();
	}

	//設置武器
	private void SetFireControlSystem()
	{	
		this.range = (float)weapon.range;
		
		// The extra 10 units give hysteresis: with range 30 a car is picked up at 30 but dropped
		// only beyond 40.
		outRange = range + 10;
		
		sphereCollider.radius = range;
		sphereCollider.enabled = true;

		this.isWeaponReady = true;
		this.isPreciseShot = false;
	}


	
	//對目標進行瞄準
	private void AimTarget()
	{
		if (target != null) {
			turret.LookAt (target);
			// Keeps only the yaw, so the turret turns on the horizontal plane.
			turret.localEulerAngles = new Vector3 (0, turret.localEulerAngles.y, 0);

			if(isAI){
				weapon.LookAtCarCore (target);
			}
			else{
				
				//玩家
				if(isWeaponReady != weapon.CheckIsReady()){
					// Acts only when the weapon's ready state changes; on the change to not ready,
					// one roll decides how the next shots aim.
					isWeaponReady = weapon.CheckIsReady();
					if(!isWeaponReady){

						// The int overload of Random.Range excludes 101, so the roll is 1 to 100;
						// hitRate 30 passes on 1 to 29, a 29% chance.
						if(hitRate > Random.Range(1,101)){
							//精準射擊
							isPreciseShot = true;
						}
						else{
							//普通射擊
							isPreciseShot = false;
						}
					}


				}

				// A stationary target skips the lead solution, which divides by the target's
				// speed.
				if(isPreciseShot && targetSimpleCarController.CurrentSpeed != 0){

					weapon.LookAtPosition (TrajectoryComputation (target, weapon.firePoint, targetSimpleCarController.CurrentSpeed, weapon.bulletSpeed));

				}else{
					weapon.LookAtCarCore (target);
				}
			}
		}
	}
	
	//發射武器
	private void Fire(int buttonNum)
	{
		Debug.Log ("Fire");

		if (target != null) {
			Debug.Log ("target != null");
			weapon.Fire (buttonNum);
		}
	}
	
	//能不能發射
	public void CanFire(bool canFire)
	{
		this.canFire = canFire;
	}

	private bool canFire;

	void OnTriggerEnter(Collider other)
	{
		// Entries leave the list only through CheckOutRangeEnemy, not when a collider exits the
		// trigger.
		if (!beDestroy && !IsSameEnemy (other.transform)) {	
			enemyList.Add (other.transform);
		}
	}
	
	//是否同樣的目標
	private bool IsSameEnemy(Transform newEnemy)
	{
		if (enemyList.Count > 0) {
			foreach (Transform enemy in enemyList) {
				if (newEnemy == enemy) {
					return true;
				}
			}
		}
		return false;
	}

	//取得目標
	private void GetEnemy ()
	{
		if (enemyList.Count > 0) {
			// The oldest listed car is the target; the controller lookup repeats only when that
			// changes.
			if(target != (Transform)enemyList[0])
			{
				target = (Transform)enemyList[0];
				targetSimpleCarController = target.parent.GetComponent<SimpleCarController>();
			}
		} else {
			target = null;
		}
	}
	
	//檢查目標差否超出
	private void CheckOutRangeEnemy()
	{		
		// Only the front of the list is pruned: the loop stops at the first car still in range, so
		// cars behind it stay until they reach the front.
		for (int i = 0; i < enemyList.Count; i++) {
			Transform enemy = enemyList [i] as Transform;
			
			// Compares squared distances to avoid a square root; the null test drops destroyed
			// cars.
			if (enemy == null || (myTransform.position - enemy.position).sqrMagnitude > outRange * outRange) {
				
				enemyList.RemoveAt (i);
				// Steps back because RemoveAt shifts the next entry into index i.
				i--;
			}
			else {
				break;
			}
		}
	}
	//銷毀自己
	public void BeDestroy()
	{
		this.beDestroy = true;
		// The flag and the disabled sensor together stop both new entries and per-frame targeting.
		sphereCollider.enabled = false;
		
		weapon.BeDestroy ();
	}

	
	/// <summary>
	/// 軌跡計算
	/// </summary>
	/// <returns>The computation.</returns>
	Vector3 TrajectoryComputation(Transform target ,Transform firePoint,float targetVelocity , float bulletVelocity)
	{
		// Returned as Vector3.zero when the equation has no real root.
		Vector3 directionOfStriking = Vector3.zero;
		Vector3 vectorBulletSource = firePoint.position - target.position;	//目標點
		Vector3 directionOfTargetMovement = target.TransformDirection (Vector3.forward);	//方向

		// Law of cosines on target, fire point and meeting point: if the target travels x, the
		// bullet travels x·vb/vt, giving (1 − (vb/vt)²)x² − 2b·cos(a)·x + b² = 0.
		float a = Vector3.Angle (vectorBulletSource, directionOfTargetMovement);
		float b = vectorBulletSource.magnitude;
		float magicNumber = 1 - Mathf.Pow (bulletVelocity / targetVelocity, 2);
		float magicNumber_b = -(2 * b * Mathf.Cos (a * Mathf.Deg2Rad));
		float magicNumber_c = (b * b);
		float magicNumber_Root = (magicNumber_b * magicNumber_b) - 4 * magicNumber * magicNumber_c; 

		if (magicNumber_Root >= 0) {
			//大解
			float x = (-magicNumber_b + Mathf.Sqrt (magicNumber_b * magicNumber_b - 4 * magicNumber * magicNumber_c)) / (2 * magicNumber);
			//小解
			float x1 = (-magicNumber_b - Mathf.Sqrt (magicNumber_b * magicNumber_b - 4 * magicNumber * magicNumber_c)) / (2 * magicNumber);

			// Keeps the larger root. Example: vb 20, vt 10, b 30, a 90° gives −3x² + 900 = 0,
			// roots ±17.32, so the aim point is 17.32 units ahead.
			if (x1 >= x) {
				x = x1;
			}
			directionOfStriking = target.position + directionOfTargetMovement * x;


		}

		return directionOfStriking;
	}
}
