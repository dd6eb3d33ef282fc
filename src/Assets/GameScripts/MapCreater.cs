/*
 * Works out which square zone of a grid the player stands in, from the player's x and z position
 * and a zone size of 300 by default, and compares it with the previous zone.
 */
using UnityEngine;

public class MapCreater : MonoBehaviour
{
    [SerializeField]
    private Transform player;

    [SerializeField]
    private Vector2 mapSize;

    [SerializeField]
    private int zoneSize = 300;

    [SerializeField]
    private Vector2 playerPosition;

    [SerializeField]
    private int playerInZoneNumber;

    [SerializeField]
    private int mapHorizontalLength;

    [SerializeField]
    private int mapVerticalLength;

    [SerializeField]
    private Vector2 playerInZonePosition;

    /// <summary>
    /// Starts far outside any real zone index, so the first comparison finds a change.
    /// </summary>
    [SerializeField]
    private Vector2 oldPlayerInZonePosition = new Vector2(99999.0f, 99999.0f);

    [SerializeField]
    public MapHorizontalPrefab[] mapHorizontalPrefab;

    [SerializeField]
    public Map2DArray[] map2DArray;

    private void CheckPlayerPosition()
    {
        playerPosition = new Vector2(player.position.x, player.position.z);
        // Division truncates toward zero: x = 650 gives zone 2, and x = -100 gives zone 0, the
        // same as x = 100.
        playerInZonePosition.x = (int)(playerPosition.x / zoneSize);
        playerInZonePosition.y = (int)(playerPosition.y / zoneSize);

        bool wasInZone = true;
        if(oldPlayerInZonePosition.x != playerInZonePosition.x)
        {
            wasInZone = false;
        }
        if(oldPlayerInZonePosition.y != playerInZonePosition.y)
        {
            wasInZone = false;
        }
    }

    private void CreateMapZone()
    {

    }
}
