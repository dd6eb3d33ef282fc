/*
 * Runs one bombing raid over a circular zone. A BombingZone is built up front with random drop
 * points within half its range of the center, each 100 units up, and a rising schedule of drop
 * times. Bombing then receives that zone, scales its own object to the range, and polls the shared
 * game timer every 0.05 seconds to fire each due drop in order. A drop near the camera that finds
 * ground below shows a warning area, then explodes with damage and sound. The object removes
 * itself two seconds after the last drop.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct BombingZone
{
    public float startTime;
    public Vector3[] bombingPoints;
    public float[] bombTime;
    public Vector3 startPosition;
    public float range;

    public BombingZone(float _startTime, Vector3 _centerPosition, int _range, int _bombingCount)
    {
        startTime = _startTime;
        startPosition = _centerPosition;
        bombingPoints = new Vector3[_bombingCount];
        bombTime = new float[_bombingCount];
        range = _range;
        for (int i = 0; i < _bombingCount; i++)
        {
            Vector3 tempPosition = MyRandom.BetweenTwoSpheresRandomPoint2D(0, _range * 0.5f);
            bombingPoints[i].x = tempPosition.x + _centerPosition.x;
            bombingPoints[i].y = 100;
            bombingPoints[i].z = tempPosition.z + _centerPosition.z;
            // The first bomb falls 5 seconds after the zone starts, and each later one 0.05 to
            // 0.25 seconds after the one before, so times only rise; for a start of 75 the first
            // lands at 80.
            if (i == 0)
                bombTime[i] = _startTime + 5;
            else
                bombTime[i] = bombTime[i - 1] + Random.Range(0.05f, 0.25f);
        }
    }
}
public class Bombing : MonoBehaviour
{
    public BombingZone bombingZone;
    [SerializeField]
    private GameObject areaDamage_Prefab;
    [SerializeField]
    private GameObject bombExplosionArea_Prefab;
    [SerializeField]
    private AudioClip explisionSound;
    private BroadcastSystem broadcastSystem;
    private Transform gameCamera;
    private GameSyncTimer gameSyncTimer;
    private RaycastHit rayHit;

    public void Initialized(BombingZone _bombingZone, int index)
    {
        gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>().transform;
        gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();
        // Only the first zone spawned by the schedule, index 0, posts the warning broadcast.
        if (index == 0)
        {
            broadcastSystem = GameObject.FindWithTag("BroadcastSystem").GetComponent<BroadcastSystem>();

            if (broadcastSystem)
            {
                if (Localization.language == "English")
                    broadcastSystem.AddNewBroadcastMessage("[FF0000FF]The red zone is being bombed, watch the mini map and keep out of it");
                else
                    broadcastSystem.AddNewBroadcastMessage("[FF0000FF]红色区域正遭到轰炸，请留意小地图避开该区域");
            }
        }

        bombingZone = _bombingZone;
        transform.localScale = Vector3.one * _bombingZone.range;
        StartCoroutine(Bomb());
    }
    private IEnumerator Bomb()
    {
        int startIndex = 0;
        bool finished = false;
        while (!finished)
        {
            // Scanning starts after the last fired drop; since times rise, every point found due
            // moves startIndex past it, and later points that are not yet due just fail the check.
            for (int i = startIndex; i < bombingZone.bombingPoints.Length; i++)
            {
                if (gameSyncTimer.totalPassTime >= bombingZone.bombTime[i])
                {
                    // Measures from the drop point lowered to height 0 to the camera; 250000 is
                    // 500 squared, so drops more than 500 units away are skipped but still counted
                    // as done.
                    if ((bombingZone.bombingPoints[i] + Vector3.down * 100 - gameCamera.position).sqrMagnitude < 250000)
                    {
                        if (Physics.Raycast(bombingZone.bombingPoints[i], Vector3.down, out rayHit, 200, 1))
                        {
                            StartCoroutine(Explosion(rayHit.point));
                        }
                        else
                            AudioManager.PlayAudioClip_OneShot(explisionSound, bombingZone.bombingPoints[i] + Vector3.down * 100, 2, 500, 1, 1);
                    }
                    startIndex = i + 1;
                }
            }
            if (startIndex >= bombingZone.bombingPoints.Length)
            {
                finished = true;
                Destroy(gameObject, 2);
            }
            else
                yield return new WaitForSeconds(0.05f);
        }
    }
    IEnumerator Explosion(Vector3 explosionPoint)
    {
        Destroy(Instantiate(bombExplosionArea_Prefab, explosionPoint + Vector3.up * 0.3f, Quaternion.identity).gameObject, 1.5f);
        yield return new WaitForSeconds(1.5f);
        GamePool.bombingPool.Spawn(explosionPoint, Quaternion.identity).GetComponent<ParticleControl>().Active();
        GameObject _areaDamage = Instantiate(areaDamage_Prefab, explosionPoint, Quaternion.identity);
        _areaDamage.GetComponent<AreaDamage>().Active("-1", string.Empty, -1,  DeathCauses.Bombing, 70, 100, 0, 0, 0, 0);

        AudioManager.PlayAudioClip_OneShot(explisionSound, explosionPoint, 2, 500, 1, 1);
    }
}
