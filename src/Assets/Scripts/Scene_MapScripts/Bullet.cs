/*
 * Drives one pooled bullet from firing to removal. Active loads the shooter's stats, attaches a
 * smoke trail, sets the velocity and schedules a timeout. A trigger hit on an enemy car or human
 * applies damage. Either path ends in BulletDestroy, which returns the bullet to its pool once.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]
    private AudioClip hitCarSound;
    [SerializeField]
    private Rigidbody myRig;

    private string attacker_ID;
    private string attacker_TeamID;
    private int attacker_CarId;
    private DeathCauses deathCauses;
    private bool move;

    private int damage;
    private int weaponAtkPercent;
    private int crit;
    private int critDamage;
    private int poison;
    private int slowDownPercent;

    private bool beDestroy;
    private ParticleControl particleControl;

    public void Active(float moveSpeed, float maxMoveDistance, string _id, string _teamID, int _carID, DeathCauses _deathCauses, int _damage, int _weaponAtkPercent, int _crit, int _critDamage, int _poison, int _slowDownPercent)
    {
        attacker_ID = _id;
        attacker_TeamID = _teamID;
        attacker_CarId = _carID;
        damage = _damage;
        weaponAtkPercent = _weaponAtkPercent;
        crit = _crit;
        critDamage = _critDamage;
        poison = _poison;
        slowDownPercent = _slowDownPercent;
        deathCauses = _deathCauses;
        beDestroy = false;

        move = true;
        particleControl = GamePool.bulletSmokePool.Spawn(transform.position, transform.rotation).GetComponent<ParticleControl>();
        particleControl.Active(transform);

        myRig.velocity = transform.forward * moveSpeed;

        // Clears a timeout left from an earlier use of this pooled bullet; the lifetime is
        // distance over speed, for example 300 / 150 = 2 seconds.
        CancelInvoke("BulletDestroy");
        Invoke("BulletDestroy", maxMoveDistance / moveSpeed);
    }
    private void BulletDestroy()
    {
        // The beDestroy flag keeps a hit and the timeout from both recycling the same bullet.
        if (!beDestroy)
        {
            CancelInvoke("BulletDestroy");
            beDestroy = true;
            GamePool.sparkParticlePool.Spawn(transform.position, new Vector3(270, 0, 0)).GetComponent<ParticleControl>().Active();

            // Detaches the trail so it goes through its own delayed recycle rather than being
            // carried into the pool with the bullet.
            particleControl.transform.parent = null;
            particleControl.DelayRecycle();

            GamePool.bulletPool.Recycle(gameObject);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (!beDestroy)
        {
            switch (other.tag)
            {
                case "CarBody":
                    Car carScript = other.attachedRigidbody.GetComponent<Car>();
                    // Skips the shooter's own car.
                    if (attacker_CarId != carScript.id)
                    {
                        bool _crit = false;
                        // Cars get a doubled bonus from weapon attack above 100: with damage 50
                        // and weaponAtkPercent 120 the factor is 1.4, giving 70.
                        damage = Mathf.RoundToInt(damage * ((weaponAtkPercent - 100) * 2 + 100) * 0.01f);
                        // Random.Range(1, 101) yields 1 to 100, so crit is a percent chance; a
                        // critDamage of 150 then turns 70 into 105, truncated.
                        if (Random.Range(1, 101) <= crit)
                        {
                            _crit = true;
                            damage = (int)(damage * (critDamage * 0.01f));
                        }
                        carScript.BeHit(damage, attacker_ID, _crit);
                        AudioManager.PlayAudioClip_OneShot(hitCarSound, transform.position, 1, 100, 1, 1);
                        BulletDestroy();
                    }
                    break;
                case "HumanBody":
                    Human humanScript = other.attachedRigidbody.GetComponent<Human>();
                    // Humans on the shooter's own team are spared, and damage scales plainly by
                    // weaponAtkPercent: 50 at 120 gives 60.
                    if (attacker_TeamID != humanScript.teamID)
                    {
                        bool _crit = false;
                        damage = Mathf.RoundToInt(damage * (weaponAtkPercent) * 0.01f);
                        if (Random.Range(1, 101) <= crit)
                        {
                            _crit = true;
                            damage = (int)(damage * (critDamage * 0.01f));
                        }
                        humanScript.BeHit(damage, attacker_ID, deathCauses, _crit, poison, slowDownPercent);
                        BulletDestroy();
                    }
                    break;
                // These tags let the bullet pass through; any other trigger ends it.
                case "Bullet":
                case "Rocket":
                case "SoundTrigger":
                case "River":
                case "Item":
                case "Grenade":
                case "QiPaoTrigger":
                    break;
                default:
                    BulletDestroy();
                    break;
            }
        }
    }
}
