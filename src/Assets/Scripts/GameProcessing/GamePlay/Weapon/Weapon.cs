/*
 * Runs one equipped gun or throwable for a Human: it fires projectiles, keeps the loaded and
 * carried ammunition counts, and schedules reloads. Local firing goes through Shot, which checks
 * the reload flag and the fire interval and spends ammunition. RPCFire replays the same shot on
 * other copies without touching ammunition. Both paths create projectiles through SpawnBullet,
 * SpawnRPG or ThrowGrenade, each fed from the holder's humanProperty stats. After each local shot
 * CheckAmmunitionQuantity pushes the counts to the backpack and item button, then starts a reload
 * or drops the weapon. Initialize must run before firing, since every shot path reads human.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Weapon : Photon.PunBehaviour
{
    [SerializeField]
    public GameItemName gameItemName;
    public int range;
	[SerializeField]
	private float accuracy;
	public int hitRatePercent;
	/// <summary>
	/// Capacity of one load; Initialize and Reloaded fill bandolierAmmunitionQuantity up to this
	/// number, or to the carried total if that is smaller.
	/// </summary>
	public int ammunitionQuantityPerBandolier;
    [SerializeField]
    private ObscuredFloat shotInterval;
    [SerializeField]
    private ObscuredFloat reloadingTime;
    [SerializeField]
    private int damage;
    [SerializeField]
    private DeathCauses deathCauses;
	public Transform firePoint;
	public MeshRenderer[] myMeshRenderers;
    private int ammunitionQuantity;
    /// <summary>
    /// While true, Shot does nothing; both Reload overloads set it and Reloaded clears it.
    /// </summary>
    public bool reloading;
	private bool beDestroy;
    private bool beLock;

    private Human human;
    private WeaponAudio weaponAudio;
    private GameManager gameManager;

	[SerializeField]
	private GameObject grenadePrefab;
	[SerializeField]
	private FireEffect fireEffect;
	
    /// <summary>
    /// Total rounds the holder carries, loaded rounds included: most shot types lower it together
    /// with bandolierAmmunitionQuantity, and a reload only copies from it.
    /// </summary>
    public ObscuredInt ownAmmunitionQuantity;
    /// <summary>
    /// Rounds currently loaded; after Initialize or Reloaded it equals the smaller of
    /// ownAmmunitionQuantity and ammunitionQuantityPerBandolier.
    /// </summary>
    public ObscuredInt bandolierAmmunitionQuantity;
	/// <summary>
	/// Speed and range handed to every bullet and rocket in SpawnBullet and SpawnRPG.
	/// </summary>
	public float bulletSpeed = 150;
	public float bulletMaxDistance = 300;
	/// <summary>
	/// Time.time of the latest accepted local shot; for AK47 it is set once per burst, not once per
	/// round.
	/// </summary>
	private float lastShotTime;
	private Car targetCar;
    /// <summary>
    /// Backpack slot of this weapon, stored on each Shot and read later by CheckAmmunitionQuantity,
    /// Reload() and Reloaded to address the slot and its button.
    /// </summary>
    private int buttonNum;

	/// <summary>
	/// Binds the weapon to its holder and sets the starting counts: 45 rounds with 30 per bandolier
	/// loads 30, and 12 rounds loads 12. On the local human the cheat detector starts one second
	/// later.
	/// </summary>
	public void Initialize(Human human, int _ownAmmunitionQuantity)
    {
        if (human.isMine)
        {
            Invoke("StartDetection", 1f);
        }
        weaponAudio = GetComponent<WeaponAudio>();
        this.human = human;
        ownAmmunitionQuantity = _ownAmmunitionQuantity;
        beDestroy = false;
        if (ownAmmunitionQuantity > ammunitionQuantityPerBandolier)
        {
            bandolierAmmunitionQuantity = ammunitionQuantityPerBandolier;
        }
        else
        {
            bandolierAmmunitionQuantity = ownAmmunitionQuantity;
        }
        // Looks the GameManager up by tag, so a scene object with that tag and component must
        // exist.
        gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }
    private void StartDetection()
    {
        CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(OnCheaterDetected);
    }
    /// <summary>
    /// Detector callback: the local player leaves the room through the human's gameManager.
    /// </summary>
    private void OnCheaterDetected()
    {
        if (human.isMine)
        {
            human.gameManager.LeaveRoom();
        }
    }
    /// <summary>
    /// Rounds left in the current AK47 burst; Shot and RPCShot set it to 3 and AK47Shot counts it
    /// down.
    /// </summary>
    private int ak47ShotCount;
	/// <summary>
	/// Local firing entry point; buttonNum is the backpack slot that holds this weapon.
	/// </summary>
	public void Fire(int buttonNum)
	{
		Shot(buttonNum);
	}
    /// <summary>
    /// Replays a shot seen on another client, with the same projectiles, sound and effect, but with
    /// no interval check and no ammunition change.
    /// </summary>
    public void RPCFire()
    {
        RPCShot();
    }
    public void LookAtCarCore(Transform carCore)
    {
        firePoint.LookAt(carCore);
    }
    public void LookAtPosition(Vector3 position)
    {
        firePoint.LookAt(position);
    }
	public void LookAtFront(Vector3 bodyDirection)
	{
		firePoint.eulerAngles = new Vector3(0,bodyDirection.y,0);
	}
    /// <summary>
    /// Only the local human is held to shotInterval; remote copies and a weapon without a human
    /// always return true. The test is strict: with shotInterval 0.5 and a shot at 10.0, a call at
    /// 10.4 returns false and one at 10.6 returns true.
    /// </summary>
    public bool CheckIsReady()
    {
        if (human != null && human.isMine)
        {
            if (Time.time - lastShotTime > shotInterval)
            {
                return true;
            }
            return false;
        }
        return true;
    }
	private void Shot(int _buttonNum)
	{
        // Stored even when the shot is refused, so later button updates use this slot.
        buttonNum = _buttonNum;
		if (reloading == false && CheckIsReady())
        {
			lastShotTime = Time.time;
            // Shotgun and AK47 are handled here. Every other type falls into the inner switch:
            // Pistol, RPG, GatlingGun, TankGun and Grenade have their own cases, and any remaining
            // type spawns a plain bullet.
            switch(gameItemName)
            {
			case GameItemName.Shotgun:
				ShotgunShot();
				PlayFireSound();
                PlayFireEffect();
				// All five pellets together cost one round.
				bandolierAmmunitionQuantity -= 1;
				ownAmmunitionQuantity -= 1;
				CheckAmmunitionQuantity();
				break;
			case GameItemName.AK47:
				// Starts a three-round burst; AK47Shot spends ammunition for each round itself, so
				// nothing is deducted here.
				ak47ShotCount = 3;
				AK47Shot();
				break;
            default:
				Vector3 eulerAngles = firePoint.eulerAngles;
                switch(gameItemName)
                {
				case GameItemName.Pistol:
                    SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					// Pistol lowers only the loaded count, so its carried total does not fall when
					// it fires.
					bandolierAmmunitionQuantity -= 1;
					CheckAmmunitionQuantity();
					break;
				case GameItemName.RPG:
                    // RPG and TankGun spawn pooled rockets instead of bullets.
                    SpawnRPG(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					bandolierAmmunitionQuantity -= 1;
					ownAmmunitionQuantity -= 1;
					CheckAmmunitionQuantity();
					break;
				case GameItemName.GatlingGun:
                    SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					bandolierAmmunitionQuantity -= 1;
					ownAmmunitionQuantity -= 1;
					CheckAmmunitionQuantity();
					break;
				case GameItemName.TankGun:
                    SpawnRPG(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					bandolierAmmunitionQuantity -= 1;
					ownAmmunitionQuantity -= 1;
					CheckAmmunitionQuantity();
					break;
				case GameItemName.Grenade:
					// The grenade object is created half a second later by ReadyThrowGrenade, but
					// the round is spent at once.
					Invoke("ReadyThrowGrenade", 0.5f);
					PlayThrowGrenadeSound();
					bandolierAmmunitionQuantity -= 1;
					ownAmmunitionQuantity -= 1;
					CheckAmmunitionQuantity();
					break;
				default:
                    SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					bandolierAmmunitionQuantity -= 1;
					ownAmmunitionQuantity -= 1;
					CheckAmmunitionQuantity();
					break;
				}
                break;
            }
		}
	}
	/// <summary>
	/// Runs after a local shot and does nothing on remote copies. It writes the carried count into
	/// the backpack slot and the item button, then acts when the load is empty. With rounds still
	/// carried it reloads. With none left it drops the item, turns off fire control, clears the
	/// slot and unlocks its button.
	/// </summary>
	void CheckAmmunitionQuantity()
	{
        if (human.isMine)
        {
            human.backpack.gameBackpackItemInfos_Weapon[buttonNum].itemCountOrAmmo = ownAmmunitionQuantity;
            human.humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(buttonNum, ownAmmunitionQuantity, bandolierAmmunitionQuantity);
            if((int)bandolierAmmunitionQuantity == 0)
            {
                if((int)ownAmmunitionQuantity > 0)
                {
                    Reload();
                }
                else
                {
                    human.backpack.ThrowDownItemEffect(buttonNum);
                    human.backpack.humanFireControlSystem.FireControl(false);
                    human.backpack.ClearWeaponInfo(buttonNum);
                    human.humanPlayerControl.gameItemButtonCenter.ButtonUnlock(buttonNum);
                    human.humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(buttonNum, ownAmmunitionQuantity);
                }
            }
        }
	}
	/// <summary>
	/// Automatic reload used when the load runs empty; it does not check the counts, and it
	/// addresses the button through the stored buttonNum.
	/// </summary>
	public void Reload()
	{
		reloading = true;
        // The delay is reloadingTime × (200 − weaponReloadSpeedPercent) / 100. With reloadingTime
        // 2, a stat of 100 gives 2 s, 150 gives 1 s and 0 gives 4 s.
        Invoke("Reloaded", (float)reloadingTime * ((200 - (int)human.humanProperty.weaponReloadSpeedPercent) * 0.01f));
        PlayReloadSound();
        human.humanPlayerControl.gameItemButtonCenter.UpdateItemButtonReloading(buttonNum, (float)reloadingTime * ((200-(int)human.humanProperty.weaponReloadSpeedPercent) * 0.01f));
	}
    /// <summary>
    /// Manual reload for a slot, started only when it would change the load. With 30 per bandolier:
    /// carrying 50 with 30 loaded does nothing, and carrying 50 with 10 loaded reloads. Carrying 20
    /// with 20 loaded also does nothing, because every carried round is already loaded.
    /// </summary>
    public void Reload(int _buttonNum)
    {
        if ((int)ownAmmunitionQuantity >= ammunitionQuantityPerBandolier)
        {
            if ((int)bandolierAmmunitionQuantity != ammunitionQuantityPerBandolier)
            {
                reloading = true;
                Invoke("Reloaded", (float)reloadingTime * ((200 - (int)human.humanProperty.weaponReloadSpeedPercent) * 0.01f));
                PlayReloadSound();
                human.humanPlayerControl.gameItemButtonCenter.UpdateItemButtonReloading(_buttonNum, (float)reloadingTime * ((200 - (int)human.humanProperty.weaponReloadSpeedPercent) * 0.01f));
            }
        }
        else if ((int)bandolierAmmunitionQuantity != (int)ownAmmunitionQuantity)
        {
            reloading = true;
            Invoke("Reloaded", (float)reloadingTime * ((200 - (int)human.humanProperty.weaponReloadSpeedPercent) * 0.01f));
            PlayReloadSound();
            human.humanPlayerControl.gameItemButtonCenter.UpdateItemButtonReloading(_buttonNum, (float)reloadingTime * ((200 - (int)human.humanProperty.weaponReloadSpeedPercent) * 0.01f));
        }
    }
    /// <summary>
    /// Network replay of Shot with the same type dispatch, but with no reloading check, no
    /// lastShotTime update and no ammunition change.
    /// </summary>
    private void RPCShot()
	{
            switch(gameItemName)
            {
			case GameItemName.Shotgun:
				ShotgunShot();
				PlayFireSound();
                PlayFireEffect();
				break;
			case GameItemName.AK47:
				// On a remote copy AK47Shot skips ammunition because isMine is false. It still
				// ends the burst early if this copy's loaded count is zero.
				ak47ShotCount = 3;
				AK47Shot();
				break;
            default:
				Vector3 eulerAngles = firePoint.eulerAngles;
				switch(gameItemName)
				{
				case GameItemName.Pistol:
                    SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					break;
				case GameItemName.RPG:
                    SpawnRPG(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					break;
				case GameItemName.GatlingGun:
                    SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					break;
				case GameItemName.TankGun:
                    SpawnRPG(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					break;
				case GameItemName.Grenade:
					Invoke("ReadyThrowGrenade", 0.5f);
					PlayThrowGrenadeSound();
					break;
				default:
                    SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
					PlayFireSound();
                    PlayFireEffect();
					break;
				}
                break;
            }
	}
	private void ShotgunShot()
	{
        // Fires five pellets from the fire point. Each is turned by a random yaw between −5.01 and
        // 5.01 degrees, while pitch and roll stay as aimed.
        for (int i = 0; i < 5; i++)
        {
			Vector3 eulerAngles = firePoint.eulerAngles;
			eulerAngles.y += Random.Range(-5.01f, 5.01f);
            SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
        }
    }
	/// <summary>
	/// Fires one burst round and spends it only for the local human. It re-invokes itself every 0.1
	/// s while ak47ShotCount is above zero and rounds remain loaded, so a burst fires at most three
	/// rounds over 0.2 s.
	/// </summary>
	private void AK47Shot()
	{
		Vector3 eulerAngles = firePoint.eulerAngles;
        SpawnBullet(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));

		PlayFireSound();
        PlayFireEffect();
		if (human.isMine)
		{
			bandolierAmmunitionQuantity -= 1;
			ownAmmunitionQuantity -= 1;
			CheckAmmunitionQuantity();
		}
		ak47ShotCount -= 1;
		if (ak47ShotCount > 0 && (int)bandolierAmmunitionQuantity > 0)
		{
			Invoke("AK47Shot", 0.1f);
		}
	}

    /// <summary>
    /// Takes a bullet from GamePool.bulletPool at the given pose. It activates it with this
    /// weapon's speed, range and death cause, plus the holder's id, team and car id. Callers pass
    /// the Poison and Ice skill values into the poison and slowDownPercent slots.
    /// </summary>
    public void SpawnBullet(Vector3 position, Vector3 eulerAngles,int _damage, int weaponAtkPercent, int crit, int critDamage, int poison, int slowDownPercent)
    {
        GameObject rawObject = GamePool.bulletPool.Spawn(position, eulerAngles);
        Bullet bullet = rawObject.GetComponent<Bullet>();
        bullet.Active(bulletSpeed, bulletMaxDistance, human.id, human.teamID, human.GetCarID(), deathCauses, _damage, weaponAtkPercent, crit, critDamage, poison, slowDownPercent);
    }
    /// <summary>
    /// Same as SpawnBullet, but draws from GamePool.rocketPool and gives the rocket no death cause.
    /// </summary>
    public void SpawnRPG(Vector3 position, Vector3 eulerAngles, int _damage, int weaponAtkPercent, int crit, int critDamage, int poison, int slowDownPercent)
    {
        GameObject rawObject = GamePool.rocketPool.Spawn(position, eulerAngles);
        Rocket rocket = rawObject.GetComponent<Rocket>();
        rocket.Active(bulletSpeed, bulletMaxDistance, human.id,human.teamID, human.GetCarID(), _damage, weaponAtkPercent, crit, critDamage, poison, slowDownPercent);
    }
	/// <summary>
	/// Invoked 0.5 s after a grenade shot; it keeps the fire point's pitch and roll but sets yaw to
	/// zero before throwing.
	/// </summary>
	private void ReadyThrowGrenade()
	{
		Vector3 eulerAngles = firePoint.eulerAngles;
		eulerAngles.y = 0;
        ThrowGrenade(firePoint.position, eulerAngles, damage, human.humanProperty.weaponAtkPercent, human.humanProperty.critPercent, human.humanProperty.critDamagePercent, human.humanProperty.GetSkillTypeValue(SkillType.Poison), human.humanProperty.GetSkillTypeValue(SkillType.Ice));
	}
	/// <summary>
	/// Grenades are created with Instantiate from grenadePrefab rather than taken from a pool.
	/// </summary>
	public void ThrowGrenade(Vector3 position, Vector3 eulerAngles, int _damage, int weaponAtkPercent, int crit, int critDamage, int poison, int slowDownPercent)
	{
		GameObject grenadeObject = Instantiate(grenadePrefab, position, Quaternion.Euler(eulerAngles));
        Grenade grenade = grenadeObject.GetComponent<Grenade>();
        grenade.Active(human.id, human.teamID, human.GetCarID(), _damage, weaponAtkPercent, crit, critDamage, poison, slowDownPercent);
	}
	/// <summary>
	/// Completes a reload scheduled by either Reload overload. It fills the load from the carried
	/// total, capped at ammunitionQuantityPerBandolier, so 12 carried with 30 per bandolier loads
	/// 12. It then clears reloading and refreshes the button at the stored buttonNum.
	/// </summary>
	public void Reloaded()
	{
        if (ownAmmunitionQuantity > ammunitionQuantityPerBandolier)
        {
            bandolierAmmunitionQuantity = ammunitionQuantityPerBandolier;
        }
        else
        {
            bandolierAmmunitionQuantity = ownAmmunitionQuantity;
        }
		reloading = false;
        human.humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(buttonNum, ownAmmunitionQuantity, bandolierAmmunitionQuantity);
	}

	private void DelayAddCollider()
	{
		gameObject.AddComponent<BoxCollider>();
	}

	/// <summary>
	/// Marks the weapon destroyed and removes its GameObject after two seconds.
	/// </summary>
	private void DestroyObj()
	{
		BeDestroy();
		Destroy(gameObject, 2f);
	}
	public void BeDestroy()
	{
		beDestroy = true;
	}


    public void Lock()
    {
        beLock = true;
    }
    public void Unlock()
    {
        beLock = false;
    }
   
    // 1、射击声
    private void PlayFireSound()
    {
        weaponAudio.PlayFire();
    }
    private void PlayFireEffect()
    {
        // fireEffect is optional; this Unity object check skips weapons that have none.
        if(fireEffect)
        {
            fireEffect.Play();
        }
    }
    // 2、丢雷声
    private void PlayThrowGrenadeSound()
    {
        weaponAudio.PlayThrowGrenade();
    }
    // 3、换弹声
    private void PlayReloadSound()
    {
        // Chooses a reload sound sequence by type. AK47 and SniperRifle reuse the pistol sequence,
        // and Shotgun and RPG play at half volume. Types with no case, such as Grenade or TankGun,
        // play nothing.
        switch (gameItemName)
        {
            case GameItemName.Pistol:
                weaponAudio.PlayPistolReload(1f);
                break;
            case GameItemName.GatlingGun:
                weaponAudio.PlayMachineGunReload(1);
                break;
            case GameItemName.Shotgun:
                weaponAudio.PlayShotgunReload(0.5f);
                break;
            case GameItemName.RPG:
                weaponAudio.PlayRPGReload(0.5f);
                break;
            case GameItemName.AK47:
                weaponAudio.PlayPistolReload(1);
                break;
            case GameItemName.SniperRifle:
                weaponAudio.PlayPistolReload(1);
                break;
        }
    }
    // 4、正在换弹的音效打断
    private void StopReloadSound()
    {
        // Cancels the pending steps of the same sequence that PlayReloadSound picks for this type.
        switch (gameItemName)
        {
            case GameItemName.Pistol:
                weaponAudio.StopPistolReload();
                break;
            case GameItemName.GatlingGun:
                weaponAudio.StopMachineGunReload();
                break;
            case GameItemName.Shotgun:
                weaponAudio.StopShotgunReload();
                break;
            case GameItemName.RPG:
                weaponAudio.StopRPGReload();
                break;
            case GameItemName.AK47:
                weaponAudio.StopPistolReload();
                break;
            case GameItemName.SniperRifle:
                weaponAudio.StopPistolReload();
                break;
        }
    }
}
