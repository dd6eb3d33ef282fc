/*
 * Places pickup items on ground inside the map bounds. Active polls every second for the
 * GameCamera to use as the player and schedules InstantiateItem. InstantiateItem spawns only in
 * the waiting-room state once a player is known; otherwise it reschedules itself 5 to 30 seconds
 * out. FindInstantiatePoint tries one candidate per frame around an origin until a downward cast
 * hits a ground-tagged collider. It then stores the point in the shared instantiatePoint field,
 * which the spawning coroutines read right after waiting on it. The public methods place one
 * random item near a position or drop a thrown backpack item, without rescheduling.
 */
using UnityEngine;
using System.Collections;

public class ItemCreater : MonoBehaviour 
{
    [SerializeField]
    private Transform player;
    private RaycastHit rayHit;
    [SerializeField]
    private LayerMask layer;
    [SerializeField]
    private Vector2 instantiateRangeX = new Vector2(100, 2900);
    [SerializeField]
    private Vector2 instantiateRangeZ = new Vector2(100, 2900);

    private Vector3 instantiatePoint;
    private WeaponsAndItemsDepot weaponsAndItemsDepot;
    
    
    //激活ItemCreater
    public void Active()
    {
        gameObject.SetActive(true);
        InvokeRepeating("FindPlayer", 1, 1);
        Invoke("InstantiateItem", 1);
    }

    public void Reset()
    {
        gameObject.SetActive(false);
        CancelInvoke("InstantiateItem");
    }

    //寻找玩家
    private void FindPlayer()
    {
        GameObject gameCamera = GameObject.FindWithTag("GameCamera");
        if (gameCamera != null)
        {
            player = gameCamera.transform;
            CancelInvoke("FindPlayer");
        }
    }

    //实例化物品
    private void InstantiateItem()
    {
        if(GameManager.gameState == GameState.OnWaittingRoom)
        {
            if (player)
            {
                StartCoroutine(InstantiateItem2());
            }
            else
            {
                // Random.Range with int arguments excludes the upper bound, so retries come 5 to
                // 30 seconds later.
                Invoke("InstantiateItem", Random.Range(5, 31));
            }
        }
        else
        {
            Invoke("InstantiateItem", Random.Range(5, 31));
        }
    }

    private IEnumerator InstantiateItem2()
    {
        // Candidates are drawn with range 150 to 200 around the player's current position.
        yield return StartCoroutine(FindInstantiatePoint(player.position, 150, 200));

        if (!weaponsAndItemsDepot)
        {
            weaponsAndItemsDepot = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>();
        }

        // The item is created at the origin and moved once the final position is known.
        GameObject items = weaponsAndItemsDepot.GetRandomVirtualItems(Vector3.zero, Quaternion.identity);
    
        Vector3 position = instantiatePoint;
        position.y += 1.5f;
        // Clamps x into instantiateRangeX. With the default (100, 2900), 50 becomes 100 and 3000
        // becomes 2900.
        position.x = (position.x < instantiateRangeX.x) ? instantiateRangeX.x : (position.x > instantiateRangeX.y) ? instantiateRangeX.y : position.x;
        position.z = (position.z < instantiateRangeZ.x) ? instantiateRangeZ.x : (position.z > instantiateRangeZ.y) ? instantiateRangeZ.y : position.z;

        items.transform.position = position;

        Invoke("InstantiateItem", Random.Range(5, 31));
    }

    /// <summary>
    /// Searches from range 0 to maxRange around the given position. Unlike the timed path, it does
    /// not clamp or reschedule.
    /// </summary>
    public void InstantiateItem(Vector3 instantiatePosition, int maxRange)
    {
        StartCoroutine(InstantiateItem2(instantiatePosition, maxRange));
    }

    //实例化物品(扔物品)
    public void InstantiateItem_ThrowDown(GameBackpackItemInfo gameBackpackItemInfo, Vector3 instantiatePosition, Vector3 throwDownPosition)
    {
        if (!weaponsAndItemsDepot)
            weaponsAndItemsDepot = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>();

        GameObject itemObject = weaponsAndItemsDepot.GetVirtualItems(gameBackpackItemInfo.gameItemName, throwDownPosition, Quaternion.identity);
        // The item is created at throwDownPosition, and UnloadItemEffect receives both the start
        // and landing positions.
        itemObject.GetComponent<GameItem>().UnloadItemEffect(gameBackpackItemInfo, instantiatePosition, throwDownPosition);
    }

    private IEnumerator InstantiateItem2(Vector3 instantiatePosition, int maxRange)
    {
        yield return StartCoroutine(FindInstantiatePoint(instantiatePosition, 0, maxRange));

        Vector3 position = instantiatePoint;


        if (!weaponsAndItemsDepot)
        {
            weaponsAndItemsDepot = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>();
        }

        GameObject items = weaponsAndItemsDepot.GetRandomVirtualItems(instantiatePosition, Quaternion.identity);
        position.y += 1.5f;
        items.transform.position = position;
    }

    //找实例化物品坐标点
    private IEnumerator FindInstantiatePoint(Vector3 originPosition, int minRange, int maxRange)
    {
        Vector3 randomPosition = Vector3.zero;
        bool finish = false;
        while(!finish)
        {
            randomPosition = MyRandom.BetweenTwoSpheresRandomPoint2D(minRange, maxRange) + originPosition;
            if(!IsOutRange(randomPosition))
            {
                randomPosition.y = 100;
                // A radius-1 sphere cast from y = 100 over 110 units reaches down to y = -10. Only
                // Lawn, Desert, Mountain, Road or Sandbeach tags are accepted; anything else is
                // retried next frame.
                if (Physics.SphereCast(randomPosition, 1, Vector3.down, out rayHit, 110, layer))
                {
                    switch(rayHit.collider.tag)
                    {
                        case "Lawn":    case "Desert":  case "Mountain":  case "Road":  case "Sandbeach":
                            // A ray straight down from the same start gives the exact surface
                            // point. If the ray misses, the loop tries another candidate.
                            if(Physics.Raycast(randomPosition, Vector3.down, out rayHit, 110, layer))
                            {
                                randomPosition = rayHit.point;
                                finish = true;
                            }
                            break;
                        default:
                            break;

                    }
                }
            }

            yield return null;
        }

        instantiatePoint = randomPosition;
    }


    //是否超出范围
    private bool IsOutRange(Vector3 position)
    {
        if (position.x < instantiateRangeX.x || position.x > instantiateRangeX.y)
            return true;

        if (position.z < instantiateRangeZ.x || position.z > instantiateRangeZ.y)
            return true;


        return false;
    }


}
