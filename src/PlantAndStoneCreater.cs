/*
 * Scatters scenery on terrain and removes it again by distance. Placement picks a random spot and
 * skips it when an earlier object is within 20 units. It then raycasts down from y=100 and chooses
 * prefabs by the ground tag. Every spawned Transform goes into one shared list, which both removal
 * methods prune. PresetPlant2 adds up to 10 objects near a start position, and Create keeps adding
 * around the player every second frame, up to 100. PresetPlant only prunes around the camera
 * before calling back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlantAndStoneCreater : MonoBehaviour
{
    [SerializeField] GameObject[] tree_Prefabs, cactus_Prefabs, stone_Prefabs, lawnBuilding_Prefabs, desertBuilding_Prefabs, sandbeach_Prefab;
    [SerializeField] GameCamera gameCamera;
    /// <summary>
    /// Spawned objects, used for the spacing check, the 100 cap and removal; entries leave the list
    /// together with their destroyed GameObjects.
    /// </summary>
    List<Transform> transforms = new List<Transform>();
    RaycastHit hit;
    [SerializeField] LayerMask layer;

    void Start()
    {

    }

    /// <summary>
    /// Prunes objects over 200 units from the camera, then runs callBack synchronously.
    /// </summary>
    public void PresetPlant(Vector3 position, System.Action callBack)
    {
        CheckDistance_GameCamera();
        callBack();
    }

    IEnumerator PresetPlant2(Vector3 position, System.Action callBack)
    {
        // After 100 iterations without a placement the loop stops, so an area with no valid ground
        // cannot hold it forever.
        int maxFailureLoopCount = 100;
        int nowFailureLoopCount = 0;
        // The callback runs before any placement, so the caller continues while objects appear
        // over later frames.
        callBack();
        while (transforms.Count < 10)
        {
            bool canInstantiate = true;
            bool succee = false;
            Vector3 randomPoint = position;
            // Integer Random.Range excludes the upper bound, so offsets run from -75 to 75.
            randomPoint.x += Random.Range(-75, 76);
            randomPoint.z += Random.Range(-75, 76);
            for (int a = 0; a < transforms.Count; a++)
            {
                // 400 is 20 squared: a spot closer than 20 units to an existing object is
                // rejected.
                if ((transforms[a].position - randomPoint).sqrMagnitude < 400)
                {
                    canInstantiate = false;
                    break;
                }
            }
            if (canInstantiate)
            {
                randomPoint.y = 100;
                // Casts from y=100 down 110 units onto the layers in layer.
                if (Physics.Raycast(randomPoint, -(Vector3.up), out hit, 110, layer))
                {
                    GameObject go;
                    int randValue = 0;
                    switch (hit.collider.tag)
                    {
                        case "Lawn":
                            // Roll 1 to 100: 1-10 gives a stone (10%), 11-50 a building (40%),
                            // 51-100 a tree (50%). Buildings keep their prefab scale.
                            randValue = Random.Range(1, 101);
                            if (randValue <= 10)
                            {
                                go = Instantiate(stone_Prefabs[Random.Range(0, stone_Prefabs.Length)], hit.point, Quaternion.identity);
                                RandomScale(1, 1.4f, go);
                            }
                            else if (randValue > 10 && randValue <= 50)
                            {
                                go = Instantiate(lawnBuilding_Prefabs[Random.Range(0, lawnBuilding_Prefabs.Length)], hit.point, Quaternion.identity);
                            }
                            else
                            {
                                go = Instantiate(tree_Prefabs[Random.Range(0, tree_Prefabs.Length)], hit.point, Quaternion.identity);
                                RandomScale(1, 1.5f, go);
                            }
                            RandomAngle(go);
                            transforms.Add(go.transform);
                            succee = true;
                            break;
                        case "Desert":
                            randValue = Random.Range(1, 101);
                            if (randValue <= 10)
                            {
                                go = Instantiate(stone_Prefabs[Random.Range(0, stone_Prefabs.Length)], hit.point, Quaternion.identity);
                                RandomScale(1, 1.4f, go);
                            }
                            else if (randValue > 10 && randValue <= 50)
                            {
                                go = Instantiate(desertBuilding_Prefabs[Random.Range(0, desertBuilding_Prefabs.Length)], hit.point, Quaternion.identity);
                            }
                            else
                            {
                                go = Instantiate(cactus_Prefabs[Random.Range(0, cactus_Prefabs.Length)], hit.point, Quaternion.identity);
                                RandomScale(1, 1.5f, go);
                            }
                            RandomAngle(go);
                            transforms.Add(go.transform);
                            succee = true;
                            break;
                        case "Mountain":
                            go = Instantiate(tree_Prefabs[Random.Range(0, tree_Prefabs.Length)], hit.point, Quaternion.identity);
                            RandomAngle(go);
                            RandomScale(1, 1.5f, go);
                            transforms.Add(go.transform);
                            break;
                        case "Sandbeach":
                            go = Instantiate(sandbeach_Prefab[Random.Range(0, sandbeach_Prefab.Length)], hit.point, Quaternion.identity);
                            RandomScale(1, 1.4f, go);
                            RandomAngle(go);
                            transforms.Add(go.transform);
                            succee = true;
                            break;
                    }
                }
            }

            // Iterations where succee stays false count toward the limit.
            if (!succee)
            {
                nowFailureLoopCount++;
                if (nowFailureLoopCount == maxFailureLoopCount)
                    break;
            }
            // One attempt per frame.
            yield return null;
        }
    }

    void RandomAngle(GameObject go)
    {
        // Integer range 1 to 4 picks one of four yaw angles in 90-degree steps.
        switch (Random.Range(1, 5))
        {
            case 1:
                go.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
            case 2:
                go.transform.eulerAngles = new Vector3(0, 90, 0);
                break;
            case 3:
                go.transform.eulerAngles = new Vector3(0, 180, 0);
                break;
            case 4:
                go.transform.eulerAngles = new Vector3(0, 270, 0);
                break;
        }
    }

    void RandomScale(float min, float max, GameObject go)
    {
        // One value scales all three axes, so proportions are kept, e.g. 1.2 gives (1.2, 1.2,
        // 1.2).
        float randValue = Random.Range(min, max);
        go.transform.localScale = new Vector3(randValue, randValue, randValue);
    }

    IEnumerator Create()
    {
        while (true)
        {
            // With no player, or 100 objects already placed, the iteration only waits.
            if (gameCamera.player != null && transforms.Count < 100)
            {
                // Candidate from MyRandom.BetweenTwoSpheresRandomPoint2D(75, 100), offset by the
                // player's position.
                Vector3 randomPoint = MyRandom.BetweenTwoSpheresRandomPoint2D(75, 100) + gameCamera.player.position;
                bool canInstantiate = true;
                for (int a = 0; a < transforms.Count; a++)
                {
                    if ((transforms[a].position - randomPoint).sqrMagnitude < 400)
                    {
                        canInstantiate = false;
                        break;
                    }
                }
                if (canInstantiate)
                {
                    randomPoint.y = 100;
                    if (Physics.Raycast(randomPoint, -(Vector3.up), out hit, 110, layer))
                    {
                        GameObject go;
                        int randValue = 0;
                        switch (hit.collider.tag)
                        {
                            case "Lawn":
                                randValue = Random.Range(1, 101);
                                if (randValue <= 10)
                                {
                                    go = Instantiate(stone_Prefabs[Random.Range(0, stone_Prefabs.Length)], hit.point, Quaternion.identity);
                                    RandomScale(1, 1.4f, go);
                                }
                                else if (randValue > 10 && randValue <= 50)
                                {
                                    go = Instantiate(lawnBuilding_Prefabs[Random.Range(0, lawnBuilding_Prefabs.Length)], hit.point, Quaternion.identity);
                                }
                                else
                                {
                                    go = Instantiate(tree_Prefabs[Random.Range(0, tree_Prefabs.Length)], hit.point, Quaternion.identity);
                                    RandomScale(1, 1.5f, go);
                                }
                                RandomAngle(go);
                                transforms.Add(go.transform);
                                break;
                            case "Desert":
                                randValue = Random.Range(1, 101);
                                if (randValue <= 10)
                                {
                                    go = Instantiate(stone_Prefabs[Random.Range(0, stone_Prefabs.Length)], hit.point, Quaternion.identity);
                                    RandomScale(1, 1.4f, go);
                                }
                                else if (randValue > 10 && randValue <= 50)
                                {
                                    go = Instantiate(desertBuilding_Prefabs[Random.Range(0, desertBuilding_Prefabs.Length)], hit.point, Quaternion.identity);
                                }
                                else
                                {
                                    go = Instantiate(cactus_Prefabs[Random.Range(0, cactus_Prefabs.Length)], hit.point, Quaternion.identity);
                                    RandomScale(1, 1.5f, go);
                                }
                                RandomAngle(go);
                                transforms.Add(go.transform);
                                break;
                            case "Mountain":
                                go = Instantiate(tree_Prefabs[Random.Range(0, tree_Prefabs.Length)], hit.point, Quaternion.identity);
                                RandomAngle(go);
                                RandomScale(1, 1.5f, go);
                                transforms.Add(go.transform);
                                break;
                            case "Sandbeach":
                                go = Instantiate(sandbeach_Prefab[Random.Range(0, sandbeach_Prefab.Length)], hit.point, Quaternion.identity);
                                RandomScale(1, 1.4f, go);
                                RandomAngle(go);
                                transforms.Add(go.transform);
                                break;
                        }
                    }
                }
            }
            // Two yields allow at most one attempt every second frame; there is no failure limit,
            // so the loop runs until the coroutine is stopped.
            yield return null;
            yield return null;
        }
    }

    void CheckDistance()
    {
        if (gameCamera.player != null)
        {
            // Walks backward so RemoveAt does not skip the element that shifts into the freed
            // index.
            for (int a = transforms.Count - 1; a >= 0; a--)
            {
                // 40000 is 200 squared: objects beyond 200 units from the player are destroyed.
                if ((transforms[a].position - gameCamera.player.position).sqrMagnitude > 40000)
                {
                    Destroy(transforms[a].gameObject);
                    transforms.RemoveAt(a);
                }
            }
        }
    }

    /// <summary>
    /// Same pruning measured from the camera's position, with no player check.
    /// </summary>
    void CheckDistance_GameCamera()
    {
        for (int a = transforms.Count - 1; a >= 0; a--)
        {
            if ((transforms[a].position - gameCamera.transform.position).sqrMagnitude > 40000)
            {
                Destroy(transforms[a].gameObject);
                transforms.RemoveAt(a);
            }
        }
    }
}
