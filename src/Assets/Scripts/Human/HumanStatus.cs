/*
 * Times poison and slow effects on a character with PhotonNetwork.time. Poison and Ice keep the
 * stronger value received and restart that effect's timer. UnityUpdate, which must be called from
 * outside, runs the ticks. It runs them on the owning client, and on the master client for
 * characters whose selfJudgmentDamage is false.
 */
using UnityEngine;

public class HumanStatus : Photon.PunBehaviour
{
    private Human human;

    private bool isPoison;
    private int poisonDamage;
    private float startPoisonTime;
    private float lastPoisonTime;

    private bool isSlowDown;
    public int slowDownPercent;
    private float startSlowDownTime;
    private float lastSlowDownTime;

    private void Awake()
    {
        human = GetComponent<Human>();
    }

    public void Poison(int _poisonDamage)
    {
        isPoison = true;
        // A weaker value is ignored, but every call still restarts the timer.
        if (_poisonDamage > poisonDamage)
        {
            poisonDamage = _poisonDamage;
        }
        startPoisonTime = (float)PhotonNetwork.time;
        lastPoisonTime = startPoisonTime;
    }

    public void Ice(int _slowDownPercent)
    {
        isSlowDown = true;
        if (_slowDownPercent > slowDownPercent)
        {
            slowDownPercent = _slowDownPercent;
        }
        startSlowDownTime = (float)PhotonNetwork.time;
        lastSlowDownTime = startSlowDownTime;
    }

    public void UnityUpdate()
    {
        if (human.isMine)
        {
            // Poison deals damage every 2 s. If the effect starts at t = 0, ticks land at 2, 4, 6,
            // 8 and 10. The tick at 10 sees at least 10 s elapsed, so it ends the effect and
            // clears the damage.
            if (isPoison && PhotonNetwork.time - lastPoisonTime >= 2)
            {
                lastPoisonTime = (float)PhotonNetwork.time;
                human.Poison(poisonDamage);

                if (PhotonNetwork.time - startPoisonTime >= 10)
                {
                    isPoison = false;
                    poisonDamage = 0;
                }
            }

            // Slow applies nothing per tick here. It is checked once a second and ends at the
            // first check at least 3 s after the start, which resets the public slowDownPercent to
            // 0.
            if (isSlowDown && PhotonNetwork.time - lastSlowDownTime >= 1)
            {
                lastSlowDownTime = (float)PhotonNetwork.time;

                if (PhotonNetwork.time - startSlowDownTime >= 3)
                {
                    isSlowDown = false;
                    slowDownPercent = 0;
                }
            }
        }
        else if(!human.selfJudgmentDamage && PhotonNetwork.isMasterClient)
        {
            if (isPoison && PhotonNetwork.time - lastPoisonTime >= 2)
            {
                lastPoisonTime = (float)PhotonNetwork.time;
                human.Poison(poisonDamage);

                if (PhotonNetwork.time - startPoisonTime >= 10)
                {
                    isPoison = false;
                    poisonDamage = 0;
                }
            }

            if (isSlowDown && PhotonNetwork.time - lastSlowDownTime >= 1)
            {
                lastSlowDownTime = (float)PhotonNetwork.time;

                if (PhotonNetwork.time - startSlowDownTime >= 3)
                {
                    isSlowDown = false;
                    slowDownPercent = 0;
                }
            }
        }
    }
}
