/*
 * Manages one streamed block of scenery. Its prefabs, each listed with a parent and a local
 * transform, are created once by a coroutine, either all in one frame or one per frame. Every
 * piece not on the ground and water name list gets a GameObjectCheck and is tracked in gocList. A
 * self-rescheduling CheckDistance shows the block and triggers creation when the camera is within
 * 800 units of the block's origin, hides the block otherwise, and checks less often the farther
 * away the camera is. While creation runs, Hide does nothing, and callbacks run only after
 * creation has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    public GameCamera gameCamera;

    /// <summary>
    /// Each entry gives a prefab, the parent it goes under, and the local position, rotation and
    /// scale applied after parenting.
    /// </summary>
    public PrefabInstantiaInfo[] prefabInstantiaInfos;

    /// <summary>
    /// Set as soon as creation starts, not when it ends, so the prefabs are created at most once;
    /// isInstantiating tells whether creation is still running.
    /// </summary>
    public bool wasInstantiated;

    /// <summary>
    /// Starts true, so the block is assumed to begin active; Show and Hide act only when this flag
    /// differs from the wanted state.
    /// </summary>
    private bool isShow = true;
    private bool isInstantiating;
    private bool instantiateOneByOne;

    List<GameObjectCheck> gocList = new List<GameObjectCheck>();

    public void Show()
    {
        if(!isShow)
        {
            isShow = true;
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        // Skipping Hide during creation keeps the object active, since deactivating it would stop
        // the creation coroutine running on it.
        if(!isInstantiating)
        {
            if(isShow)
            {
                isShow = false;
                gameObject.SetActive(false);
            }
        }
    }

    private void Start()
    {
        if(gameCamera == null)
        {
            gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
        }
        // The first check waits a random 0.01 to 6.01 seconds, which spreads the checks of many
        // blocks over time.
        Invoke("CheckDistance", Random.Range(0.01f, 6.01f));
    }

    /// <summary>
    /// Applies the creation mode, creates the prefabs if that has not happened yet, optionally
    /// calls Show on every tracked GameObjectCheck, and restarts the check timer with a fresh
    /// random delay; cancelling first leaves only one check pending.
    /// </summary>
    public void ResetCheckDistanceTime(bool _instantiateOneByOne, bool resetGOCList, bool showNow)
    {
        instantiateOneByOne = _instantiateOneByOne;

        InstantiateObjs(instantiateOneByOne, showNow);
        if(resetGOCList)
        {
            ResetGOCList();
        }

        CancelInvoke("CheckDistance");
        Invoke("CheckDistance", Random.Range(0.01f, 6.01f));
    }

    /// <summary>
    /// Unlike the other overload, this one always resets the tracked pieces, and callBack runs once
    /// creation has finished. If creation is already done, callBack runs during this call, before
    /// the tracked pieces are reset.
    /// </summary>
    public void ResetCheckDistanceTime(System.Action callBack, bool _instantiateOneByOne, bool showNow)
    {
        instantiateOneByOne = _instantiateOneByOne;

        InstantiateObjs(callBack, instantiateOneByOne, showNow);
        ResetGOCList();

        CancelInvoke("CheckDistance");
        Invoke("CheckDistance", Random.Range(0.01f, 6.01f));
    }

    private void CheckDistance()
    {
        float mapWidth = 800.0f;
        float checkDistanceRange_min = 1.0f;
        float checkDistanceRange_max = 2.1f;
        int isInZone = 1;
        // Stays 0 when the camera mode is not 1, 2 or 3, and in that case nothing is shown or
        // hidden.
        float distance = 0.0f;

        //視角模式。
        switch(gameCamera.CameraMode)
        {
            // All three modes compare the camera's distance from the block's origin with 800 and
            // differ only in how creation is requested: 1 creates one prefab per frame without
            // forcing Show, 2 creates everything in one frame and shows at once, and 3 creates
            // everything in one frame without forcing Show.
            case 1:
                distance = (gameCamera.transform.position - transform.position).magnitude;

                if(distance < mapWidth)
                {
                    if(!isShow)
                    {
                        Show();
                    }
                    // InstantiateObjs starts creation only the first time; later calls here just
                    // update the mode flag.
                    InstantiateObjs(true, false);
                }
                else
                {
                    if(isShow)
                    {
                        Hide();
                    }
                }
                break;
            case 2:
                distance = (gameCamera.transform.position - transform.position).magnitude;

                if(distance < mapWidth)
                {
                    if(!isShow)
                    {
                        Show();
                    }
                    InstantiateObjs(false, true);
                }
                else
                {
                    if(isShow)
                    {
                        Hide();
                    }
                }
                break;
            case 3:
                distance = (gameCamera.transform.position - transform.position).magnitude;

                if(distance < mapWidth)
                {
                    if(!isShow)
                    {
                        Show();
                    }
                    InstantiateObjs(false, false);
                }
                else
                {
                    if(isShow)
                    {
                        Hide();
                    }
                }
                break;
        }

        // The next delay grows with distance, using isInZone = ceil(distance / 800) and an upper
        // bound of (isInZone - 1) * 2 + 1.01. At 500 units that gives 1 and 1.01, so the check
        // repeats after about a second; at 2000 units it gives 3 and 5.01, so the wait is 1 to
        // 5.01 seconds.
        isInZone = Mathf.CeilToInt(distance / mapWidth);
        checkDistanceRange_max = (isInZone - 1) * 2 + 1.01f;

        Invoke("CheckDistance", Random.Range(checkDistanceRange_min, checkDistanceRange_max));
    }

    private void InstantiateObjs(bool _instantiateOneByOne, bool showNow)
    {
        instantiateOneByOne = _instantiateOneByOne;

        if(showNow)
        {
            Show();
        }

        // Creation starts only if it never started; the flag is set before the coroutine, so a
        // second call in the same frame does nothing.
        if(!wasInstantiated)
        {
            wasInstantiated = true;

            StartCoroutine(InstantiateObjs2(instantiateOneByOne));
        }
    }

    private void InstantiateObjs(System.Action callBack, bool _instantiateOneByOne, bool showNow)
    {
        instantiateOneByOne = _instantiateOneByOne;

        if(showNow)
        {
            Show();
        }

        if(!wasInstantiated)
        {
            wasInstantiated = true;

            StartCoroutine(InstantiateObjs2(callBack, instantiateOneByOne));
        }
        else
        {
            // Creation already started, so the callback waits for it to finish; if creation is
            // done, the coroutine calls back immediately inside StartCoroutine.
            StartCoroutine(CallBackWhenInstantiated(callBack));
        }
    }

    private IEnumerator InstantiateObjs2(bool instantiateOneByOne)
    {
        isInstantiating = true;

        for(int i=0; i < prefabInstantiaInfos.Length; i++)
        {
            GameObject go = Instantiate(prefabInstantiaInfos[i].prefab);
            // Parenting first and then assigning local values places each piece relative to its
            // parent, whatever position Instantiate gave it.
            go.transform.parent = prefabInstantiaInfos[i].parent.transform;
            go.transform.localPosition = prefabInstantiaInfos[i].localPosition;
            go.transform.localEulerAngles = prefabInstantiaInfos[i].localEulerAngle;
            go.transform.localScale = prefabInstantiaInfos[i].localSize;


            // Instantiate appends '(Clone)' to the prefab name, so the names matched here include
            // that suffix. The listed beach, seawall, water, desert, lawn, road and similar pieces
            // get no GameObjectCheck; every other piece gets one and is kept in gocList.
            switch(go.name)
            {
                case "Env_Seawall_Straight(Clone)":
                case "Env_Beach_Straight_Long(Clone)":
                case "Env_Beach_Straight(Clone)":
                case "Env_Beach_Straight1(Clone)":
                case "Env_Beach_Straight2(Clone)":
                case "Env_Beach_Corner1(Clone)":
                case "Env_Beach_Corner2(Clone)":
                case "dam_Env_Water_Tile_02(Clone)":
                case "dam_Env_Water_Tile_03(Clone)":
                case "dam_Env_Water_Tile_04(Clone)":
                case "dam_Env_Water_Tile_06(Clone)":
                case "Env_Seawall_Straight_3(Clone)":
                case "Env_Beach_StraightShape2(Clone)":
                case "River_RootCollider(Clone)":
                case "Desert(Clone)":
                case "Desert(42x44.5)(Clone)":
                case "Desert(112x160)(Clone)":
                case "Desert(201x163)(Clone)":
                case "Desert(184x635)(Clone)":
                case "Desert(241x507)(Clone)":
                case "Desert(283x718)(Clone)":
                case "Desert(315x236)(Clone)":
                case "Desert(405x321)(Clone)":
                case "Desert(405x520)(Clone)":
                case "Desert(716x1000)(Clone)":
                case "Desert(816x1000)(Clone)":
                case "Desert(991x1000)(Clone)":
                case "Desert(995x120)(Clone)":
                case "Desert(1000x520)(Clone)":
                case "Lawn(Clone)":
                case "Lawn(40x80)(Clone)":
                case "Lawn(40x320)(Clone)":
                case "Lawn(80x80)(Clone)":
                case "Lawn(80x480)(Clone)":
                case "Lawn(80x800)(Clone)":
                case "Lawn(80x1000)(Clone)":
                case "Lawn(120x120)(Clone)":
                case "Lawn(120x160)(Clone)":
                case "Lawn(120x440)(Clone)":
                case "Lawn(120x480)(Clone)":
                case "Lawn(160x120)(Clone)":
                case "Lawn(160x280)(Clone)":
                case "Lawn(160x1000)(Clone)":
                case "Lawn(200x280)(Clone)":
                case "Lawn(200x320)(Clone)":
                case "Lawn(200x360)(Clone)":
                case "Lawn(200x400)(Clone)":
                case "Lawn(240x200)(Clone)":
                case "Lawn(294x294)(Clone)":
                case "Lawn(320x40)(Clone)":
                case "Lawn(360x120)(Clone)":
                case "Lawn(400x400)(Clone)":
                case "Lawn(500x750)(Clone)":
                case "Lawn(500x1000)(Clone)":
                case "Lawn(560x320)(Clone)":
                case "Lawn(680x160)(Clone)":
                case "Lawn(760x200)(Clone)":
                case "Lawn(920x40)(Clone)":
                case "Lawn(920x120)(Clone)":
                case "Lawn(920x200)(Clone)":
                case "hu(Clone)":
                case "Env_Water_Tile_02(Clone)":
                case "Env_Water_Tile_01(Clone)":
                case "road_square_mesh(Clone)":
                    break;
                default:
                    gocList.Add(go.AddComponent<GameObjectCheck>());
                    break;
            }

            // Yielding here spreads creation over one frame per prefab; otherwise the whole list
            // is created within one frame.
            if(instantiateOneByOne)
                yield return 0;
        }

        // Cleared only after the last prefab, which lets Hide work again and releases any waiting
        // callbacks.
        isInstantiating = false;
    }

    private IEnumerator InstantiateObjs2(System.Action callBack, bool instantiateOneByOne)
    {
        isInstantiating = true;

        for(int i=0; i < prefabInstantiaInfos.Length; i++)
        {
            GameObject go = Instantiate(prefabInstantiaInfos[i].prefab);
            go.transform.parent = prefabInstantiaInfos[i].parent.transform;
            go.transform.localPosition = prefabInstantiaInfos[i].localPosition;
            go.transform.localEulerAngles = prefabInstantiaInfos[i].localEulerAngle;
            go.transform.localScale = prefabInstantiaInfos[i].localSize;

            switch(go.name)
            {
                case "Env_Seawall_Straight(Clone)":
                case "Env_Beach_Straight_Long(Clone)":
                case "Env_Beach_Straight(Clone)":
                case "Env_Beach_Straight1(Clone)":
                case "Env_Beach_Straight2(Clone)":
                case "Env_Beach_Corner1(Clone)":
                case "Env_Beach_Corner2(Clone)":
                case "dam_Env_Water_Tile_02(Clone)":
                case "dam_Env_Water_Tile_03(Clone)":
                case "dam_Env_Water_Tile_04(Clone)":
                case "dam_Env_Water_Tile_06(Clone)":
                case "Env_Seawall_Straight_3(Clone)":
                case "Env_Beach_StraightShape2(Clone)":
                case "River_RootCollider(Clone)":
                case "Desert(Clone)":
                case "Desert(42x44.5)(Clone)":
                case "Desert(112x160)(Clone)":
                case "Desert(201x163)(Clone)":
                case "Desert(184x635)(Clone)":
                case "Desert(241x507)(Clone)":
                case "Desert(283x718)(Clone)":
                case "Desert(315x236)(Clone)":
                case "Desert(405x321)(Clone)":
                case "Desert(405x520)(Clone)":
                case "Desert(716x1000)(Clone)":
                case "Desert(816x1000)(Clone)":
                case "Desert(991x1000)(Clone)":
                case "Desert(995x120)(Clone)":
                case "Desert(1000x520)(Clone)":
                case "Lawn(Clone)":
                case "Lawn(40x80)(Clone)":
                case "Lawn(40x320)(Clone)":
                case "Lawn(80x80)(Clone)":
                case "Lawn(80x480)(Clone)":
                case "Lawn(80x800)(Clone)":
                case "Lawn(80x1000)(Clone)":
                case "Lawn(120x120)(Clone)":
                case "Lawn(120x160)(Clone)":
                case "Lawn(120x440)(Clone)":
                case "Lawn(120x480)(Clone)":
                case "Lawn(160x120)(Clone)":
                case "Lawn(160x280)(Clone)":
                case "Lawn(160x1000)(Clone)":
                case "Lawn(200x280)(Clone)":
                case "Lawn(200x320)(Clone)":
                case "Lawn(200x360)(Clone)":
                case "Lawn(200x400)(Clone)":
                case "Lawn(240x200)(Clone)":
                case "Lawn(294x294)(Clone)":
                case "Lawn(320x40)(Clone)":
                case "Lawn(360x120)(Clone)":
                case "Lawn(400x400)(Clone)":
                case "Lawn(500x750)(Clone)":
                case "Lawn(500x1000)(Clone)":
                case "Lawn(560x320)(Clone)":
                case "Lawn(680x160)(Clone)":
                case "Lawn(760x200)(Clone)":
                case "Lawn(920x40)(Clone)":
                case "Lawn(920x120)(Clone)":
                case "Lawn(920x200)(Clone)":
                case "hu(Clone)":
                case "Env_Water_Tile_02(Clone)":
                case "Env_Water_Tile_01(Clone)":
                case "road_square_mesh(Clone)":
                    break;
                default:
                    gocList.Add(go.AddComponent<GameObjectCheck>());
                    break;
            }

            if(instantiateOneByOne)
                yield return 0;
        }

        isInstantiating = false;

        // The flag is cleared before the callback, so code the callback runs sees creation as
        // finished.
        callBack();

        yield return 0;
    }

    //正在逐个生成时，等生成完再回调
    private IEnumerator CallBackWhenInstantiated(System.Action callBack)
    {
        while(isInstantiating)
            yield return 0;

        callBack();
    }

    private void ResetGOCList()
    {
        // Calls Show on each tracked piece, in creation order.
        for(int i=0; i < gocList.Count; i++)
        {
            gocList[i].Show();
        }
    }
}
