/*
 * A fired rocket flies straight and explodes once, either on its first qualifying hit or when its
 * flight time runs out. Active stores the attacker and damage stats, attaches a pooled smoke trail
 * and sets the velocity. RocketDestroy plays the sound and spawns an AreaDamage carrying those
 * stats as DeathCauses.RPG. It then returns the rocket to GamePool.rocketPool. beDestroy, reset by
 * Active, keeps the timer and trigger path from exploding it twice.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
    [SerializeField]
    private Rigidbody myRig;
    [SerializeField]
    private GameObject areaDamage;      //爆炸范围伤害
    [SerializeField]
    private AudioClip explosionSound;

    private string attacker_ID;
    private string attacker_TeamID;
    private int attacker_CarID;

    private int damage;
    private int weaponAtkPercent;
    private int crit;
    private int critDamage;
    private int poison;
    private int slowDownPercent;

    private bool beDestroy;
    private ParticleControl particleControl;    //尾烟

    //发射
    public void Active(float moveSpeed, float maxMoveDistance, string _id, string _teamID, int _carID, int _damage, int _weaponAtkPercent, int _crit, int _critDamage, int _poison, int _slowDownPercent)
    {
        attacker_ID = _id;
        attacker_TeamID = _teamID;
        attacker_CarID = _carID;
        damage = _damage;
        weaponAtkPercent = _weaponAtkPercent;
        crit = _crit;
        critDamage = _critDamage;
        poison = _poison;
        slowDownPercent = _slowDownPercent;
        beDestroy = false;

        particleControl = GamePool.rocketSmokePool.Spawn(transform.position, transform.rotation).GetComponent<ParticleControl>();
        particleControl.Active(transform);

        myRig.velocity = transform.forward * moveSpeed;

        //飞到最远距离自动爆炸
        CancelInvoke("RocketDestroy");
        // Flight time is distance divided by speed: 300 at 150 gives an explosion after 2 seconds.
        // The CancelInvoke above drops a timer left over from an earlier use of this pooled
        // object.
        Invoke("RocketDestroy", maxMoveDistance / moveSpeed);
    }

    //爆炸：范围伤害，回收
    private void RocketDestroy()
    {
        if (!beDestroy)
        {
            // Stops the pending range timeout when a collision caused the explosion first.
            CancelInvoke("RocketDestroy");
            beDestroy = true;

            AudioManager.PlayAudioClip_OneShot(explosionSound, transform.position, 2f, 500f, 1f, 1f);

            GameObject newAreaDamage = Instantiate(areaDamage, transform.position, areaDamage.transform.rotation);
            newAreaDamage.GetComponent<AreaDamage>().Active(attacker_ID, attacker_TeamID, attacker_CarID, DeathCauses.RPG, damage, weaponAtkPercent, crit, critDamage, poison, slowDownPercent);

            // Unparents the trail so it can fade out in place while the rocket object goes back to
            // the pool.
            particleControl.transform.parent = null;
            particleControl.DelayRecycle();

            GamePool.rocketPool.Recycle(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!beDestroy)
        {
            switch (other.tag)
            {
                case "CarBody":
                    // A car with the attacker's car id is flown through; any other car detonates
                    // it.
                    if (attacker_CarID != other.attachedRigidbody.GetComponent<Car>().id)
                    {
                        RocketDestroy();
                    }
                    break;
                case "HumanBody":
                    // Humans on the attacker's team are passed through; only other teams detonate
                    // it.
                    if (attacker_TeamID != other.attachedRigidbody.GetComponent<Human>().teamID)
                    {
                        RocketDestroy();
                    }
                    break;
                // The rocket flies through these tags; any tag not listed here detonates it.
                case "Bullet":
                case "Rocket":
                case "SoundTrigger":
                case "River":
                case "Item":
                case "Grenade":
                case "QiPaoTrigger":
                    break;
                default:
                    RocketDestroy();
                    break;
            }
        }
    }
}
