/*
 * Builds the whole match's bombing schedule once at Awake from the shared random seed, then spawns
 * one Bombing object per zone as the synced timer reaches each zone's start time.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BombingSystem : MonoBehaviour
{
    [SerializeField]
    private Bombing bombing_Prefab;
    private List<BombingZone> bombingZoneList = new List<BombingZone>();
    private int nowIndex;

    private GameSyncTimer gameSyncTimer;

    private void Awake()
    {
        gameSyncTimer = GameObject.FindWithTag("GameSyncTimer").GetComponent<GameSyncTimer>();

        Initialized();
    }
    private void Initialized()
    {
        // Seeding first makes every run with the same seed build identical zones, since
        // BombingZone also draws from this generator.
        Random.InitState(GameManager.gameRandomSeed);

        int _bombCount = 40;
        Vector3 _center = new Vector3(2000, 0, 2000);
        Vector3 _point;
        float trigerTime = 75;
        for (int i = 0; i < _bombCount; i++)
        {
            _point.x = Random.Range(-1500, 1500);
            _point.y = 0;
            _point.z = Random.Range(-1500, 1500);
            AddBombingZone(trigerTime, _center + _point, Random.Range(600, 800), 300);

            // Zones start 22 to 29 seconds apart, because the integer Range excludes its max: 75,
            // then for example 97, then 124.
            trigerTime += Random.Range(22, 30);
        }
    }
    public void AddBombingZone(float startTime, Vector3 centerPosition, int range, int bombingCount)
    {
        bombingZoneList.Add(new BombingZone(startTime, centerPosition, range, bombingCount));
    }
    private void Update()
    {
        // At most one zone is spawned per frame, and the component disables itself after the last
        // one.
        if (gameSyncTimer.totalPassTime >= bombingZoneList[nowIndex].startTime)
        {
            Instantiate(bombing_Prefab, bombingZoneList[nowIndex].startPosition, Quaternion.identity).GetComponent<Bombing>().Initialized(bombingZoneList[nowIndex], nowIndex);
            nowIndex++;
            if (nowIndex >= bombingZoneList.Count)
                this.enabled = false;
        }
    }
}
