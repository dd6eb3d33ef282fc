/*
 * Holds a grid of maps as an array of rows, each row with its own maps array, and offers calls
 * that reset their distance checks. ShowMap goes straight to a helper that only invokes the
 * callback.
 */
using UnityEngine;

public class MapsManager : MonoBehaviour
{
    public Map2DArray[] map2DArray;

    public void ShowMap(int x, int y, System.Action callBack)
    {
        ResetNearMapsCheckDistanceTime(x, y, callBack);
    }

    private void ResetNearMapsCheckDistanceTime(int x, int y, System.Action callBack)
    {
        callBack();
    }

    private void ResetMapsCheckDistanceTime(int x, int y, bool showNow)
    {
        // Coordinates outside the grid are ignored, including negative ones and a y beyond the
        // length of that row.
        if(x >= 0 && x < map2DArray.Length && y >= 0 && y < map2DArray[x].maps.Length)
        {
            map2DArray[x].maps[y].ResetCheckDistanceTime(false, true, showNow);
        }
    }

    private void ResetMapsCheckDistanceTime(int x, int y, System.Action callBack, bool showNow)
    {
        if(x >= 0 && x < map2DArray.Length && y >= 0 && y < map2DArray[x].maps.Length)
        {
            map2DArray[x].maps[y].ResetCheckDistanceTime(callBack, false, showNow);
        }
    }

    private void InstantiateAll()
    {
        for(int x=0; x < map2DArray.Length; x++)
        {
            for(int y=0; y < map2DArray[x].maps.Length; y++)
            {
                // Every map is created one prefab per frame and shown at once, without resetting
                // its tracked pieces.
                map2DArray[x].maps[y].ResetCheckDistanceTime(true, false, true);
            }
        }
    }
}
