/*
 * A short-lived damage area. Active stores the attacker and damage stats, then 0.1 s later the
 * object spawns an explosion effect and destroys itself. Only colliders entering the trigger in
 * that window are hit. Cars and humans use different damage formulas.
 */
using System.Collections;
using UnityEngine;

public class AreaDamage : MonoBehaviour
{
	private string attacker_ID;

	private string attacker_TeamID;

	private int attacker_CarID;

	private DeathCauses deathCauses;

	private int damage;

	private int weaponAtkPercent;

	private int crit;

	private int critDamage;

	private int poison;

	private int slowDownPercent;

	private bool beDestroy;

	/// <summary>
	/// Cars already hit; each car is damaged at most once per area.
	/// </summary>
	private ArrayList markHitCars = new ArrayList();

	public void Active(string _id, string _teamID, int _carID, DeathCauses _deathCauses, int _damage, int _weaponAtkPercent, int _crit, int _critDamage, int _poison, int _slowDownPercent)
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
		deathCauses = _deathCauses;
		beDestroy = false;
		Invoke("DestroyObj", 0.1f);
	}

	private void DestroyObj()
	{
		GamePool.explosionPool.Spawn(transform.position, new Vector3(270f, 0f, 0f)).GetComponent<ParticleControl>().Active();
		Object.Destroy(gameObject);
	}

	private bool WasMarkCar(Car car)
	{
		if (markHitCars.Count > 0)
		{
			for (int i = 0; i < markHitCars.Count; i++)
			{
				Car markedCar = markHitCars[i] as Car;
				if (markedCar == car)
				{
					return true;
				}
			}
		}
		// Recording happens inside the check, so the first call for a car returns false and later
		// calls return true.
		markHitCars.Add(car);
		return false;
	}

	private void OnTriggerEnter(Collider other)
	{
		switch (other.tag)
		{
		case "CarBody":
		{
			Car car = other.attachedRigidbody.GetComponent<Car>();
			if (attacker_CarID != car.id && !WasMarkCar(car))
			{
				bool isCrit = false;
				// Attack bonus counts double against cars: damage 100 at weaponAtkPercent 120
				// gives 140, against 120 on a human. Random.Range(1, 101) yields 1–100, so crit is
				// a percent chance, and critDamage 150 turns 140 into 210.
				int hitDamage = Mathf.RoundToInt((float)damage * (float)((weaponAtkPercent - 100) * 2 + 100) * 0.01f);
				if (Random.Range(1, 101) <= crit)
				{
					isCrit = true;
					hitDamage = (int)((float)hitDamage * ((float)critDamage * 0.01f));
				}
				car.BeHit(hitDamage, attacker_ID, isCrit);
			}
			break;
		}
		case "HumanBody":
		{
			Human human = other.attachedRigidbody.GetComponent<Human>();
			// Humans are not recorded, so one that re-enters the trigger is hit again.
			if (attacker_TeamID != human.teamID)
			{
				bool isCrit = false;
				int hitDamage = Mathf.RoundToInt((float)damage * (float)weaponAtkPercent * 0.01f);
				if (Random.Range(1, 101) <= crit)
				{
					isCrit = true;
					hitDamage = (int)((float)hitDamage * ((float)critDamage * 0.01f));
				}
				human.BeHit(hitDamage, attacker_ID, deathCauses, isCrit, poison, slowDownPercent);
			}
			break;
		}
		}
	}
}
