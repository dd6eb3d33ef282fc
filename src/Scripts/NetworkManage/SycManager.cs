/*
 * Sends the local player's and locally owned cars' positions to other Photon players as raw
 * events, and applies received ones to matching SycObj proxies. Humans and cars register through
 * Login, which creates a SycObj and adds it to one of two lists; Logout and player disconnects
 * remove them. Each frame Update picks squared radii from the scene and sorts every remote human
 * into one of four groups by distance from the sender. It then sends each nonempty group its own
 * RaiseEvent aimed at those actors, with farther groups sent less often and with less data.
 * OnEvent, hooked in Awake, finds the proxy by viewID and forwards the payload to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Photon.PunBehaviour lets Photon deliver callbacks such as OnPhotonPlayerDisconnected to this
/// component.
/// </summary>
public class SycManager : Photon.PunBehaviour
{
    /// <summary>
    /// Template cloned by both Login overloads; every proxy in the two lists is an instance of it.
    /// </summary>
    [SerializeField]
    private SycObj sycObj_Prefab;

    /// <summary>
    /// Holds the payload of the latest received event; OnEvent overwrites it on each call.
    /// </summary>
    private Hashtable inHash = new Hashtable();
    /// <summary>
    /// Proxies for every logged-in human, local and remote; the remote entries supply the recipient
    /// actor IDs for every send in Update.
    /// </summary>
    private List<SycObj> sycObjList_Human = new List<SycObj>();
    /// <summary>
    /// Proxies for logged-in cars; Update only sends for entries whose car photonView is owned
    /// here.
    /// </summary>
    private List<SycObj> sycObjList_Car = new List<SycObj>();

    /// <summary>
    /// Recipient actor IDs per distance tier. Group 1 is nearest and is filled on every send pass;
    /// groups 2, 3 and 4 are farther and are filled only once 1, 3 and 7 seconds have passed since
    /// their last send. All four are cleared at the start of Update and again for each car.
    /// </summary>
    private List<int> playerIDGroup1 = new List<int>();
    private List<int> playerIDGroup2 = new List<int>();
    private List<int> playerIDGroup3 = new List<int>();
    private List<int> playerIDGroup4 = new List<int>();
    /// <summary>
    /// Human and Car are the codes raised in Update and matched in OnEvent.
    /// </summary>
    const int Human = 0;
    const int Car = 1;
    const int OnlineAsk = 2;
    const int OnlineReply = 3;
    [SerializeField]
    GameCamera gameCamera;

    /// <summary>
    /// Proxy and component of the local human, set by Login when human.isMine; Update sends nothing
    /// for humans while myHumanSycObj is null.
    /// </summary>
    SycObj myHumanSycObj;
    public Human myHuman;

    /// <summary>
    /// Squared radii bounding tiers 1 to 3, compared against sqrMagnitude so no square root is
    /// taken; anything beyond distance_5s falls into tier 4.
    /// </summary>
    int distance_1s,
        distance_3s,
        distance_5s;

    /// <summary>
    /// Scratch squared distance, overwritten for each proxy measured.
    /// </summary>
    float tempDistance;

    /// <summary>
    /// Time of the last send per tier, kept separately for the local human and for cars. The 01s,
    /// 1s, 3s and 5s timers gate tiers 1 to 4, and 10s drives the forced resend of the local human
    /// after 14 seconds. Car timers are not set in Awake, so they start at zero.
    /// </summary>
    float lastUpdateTime01s_Human,
        lastUpdateTime1s_Human,
        lastUpdateTime3s_Human,
        lastUpdateTime5s_Human,
        lastUpdateTime10s_Human,

        lastUpdateTime01s_Car,
        lastUpdateTime1s_Car,
        lastUpdateTime3s_Car,
        lastUpdateTime5s_Car,
        lastUpdateTime10s_Car;

    private void Awake()
    {
        // Plain assignment makes OnEvent the only handler on OnEventCall, replacing any previously
        // assigned one.
        PhotonNetwork.OnEventCall = OnEvent;
        // Starting radii per scene; Update reassigns them every frame, so these hold only until
        // the first Update. Other scene names leave all three at zero, which puts every remote
        // human at a nonzero distance into tier 4.
        switch (SceneManager.GetActiveScene().name)
        {
            case "WaittingRoom":
                distance_1s = 3600;     //== 60*60
                distance_3s = 5625;     //== 75*75
                distance_5s = 8100;     //== 90*90
                break;
            case "BigWorld":
                distance_1s = 12100;     //== 110*110
                distance_3s = 22500;     //== 150*150
                distance_5s = 32400;     //== 180*180
                break;
        }

        // Human timers start at the current time, so the first tier 2 to 4 sends wait their 1, 3
        // or 7 seconds and the forced resend waits 14.
        lastUpdateTime01s_Human = Time.time;
        lastUpdateTime1s_Human = Time.time;
        lastUpdateTime3s_Human = Time.time;
        lastUpdateTime5s_Human = Time.time;
        lastUpdateTime10s_Human = Time.time;
    }

    /// <summary>
    /// Creates the proxy for a human, keyed by its photonView viewID and tagged with its owner's
    /// actor ID, which becomes the RaiseEvent target for that player. The returned proxy is what
    /// Logout expects.
    /// </summary>
    public SycObj Login(Human human)
    {
        SycObj sycObj = Instantiate(sycObj_Prefab);
        sycObj.Initialized(human.photonView.viewID, human.photonView.owner.ID, human.networkHuman, human.isMine);
        sycObjList_Human.Add(sycObj);
        // Only the local human becomes the sender in Update; a second local login replaces the
        // first as sender while both stay in the list.
        if (human.isMine)
        {
            myHumanSycObj = sycObj;
            myHuman = human;
        }

        return sycObj;
    }

    /// <summary>
    /// Car proxies get only a viewID and networkCar; ownership is checked later through
    /// networkCar.photonView.isMine in Update, not through isMine.
    /// </summary>
    public SycObj Login(Car car)
    {
        SycObj sycObj = Instantiate(sycObj_Prefab);
        sycObj.Initialized(car.photonView.viewID, car.networkCar);
        sycObjList_Car.Add(sycObj);
        return sycObj;
    }

    /// <summary>
    /// Removes the proxy from the list matching its isHuman flag and destroys its GameObject. A
    /// null argument, such as a failed lookup from OnPhotonPlayerDisconnected, does nothing, and
    /// Unity's == also treats an already destroyed proxy as null.
    /// </summary>
    public void Logout(SycObj sycObj)
    {
        if (sycObj != null)
        {
            if (sycObj.isHuman)
            {
                sycObjList_Human.Remove(sycObj);
                Destroy(sycObj.gameObject);
            }
            else
            {
                sycObjList_Car.Remove(sycObj);
                Destroy(sycObj.gameObject);
            }
        }
    }

    /// <summary>
    /// Runs the human send pass, then the car send pass. Both use the same tier logic: the squared
    /// distance from the sender to each remote human picks a group, and each nonempty group gets
    /// one unreliable RaiseEvent aimed at exactly its actor IDs.
    /// </summary>
    private void Update()
    {
        // Radii are recomputed every frame so they follow the local human's state; in BigWorld,
        // being on the plane or parachuting widens all three.
        switch (SceneManager.GetActiveScene().name)
        {
            case "WaittingRoom":
                distance_1s = 3600;     //== 60*60
                distance_3s = 5625;     //== 75*75
                distance_5s = 10000;     //== 100*100
                break;
            case "BigWorld":
                if (myHuman != null)
                {
                    if (myHuman.onPlane || myHuman.isParachuting)
                    {
                        // Wider squared radii. Because the human send below is skipped while
                        // onPlane, they apply to human sends only while parachuting, and to car
                        // sends in both cases.
                        distance_1s = 202500;
                        distance_3s = 250000;
                        distance_5s = 360000;
                    }
                    else
                    {
                        distance_1s = 12100;     //== 110*110
                        distance_3s = 22500;     //== 150*150
                        distance_5s = 40000;     //== 200*200
                    }
                }
                else
                {
                    distance_1s = 12100;     //== 110*110
                    distance_3s = 22500;     //== 150*150
                    distance_5s = 40000;     //== 200*200
                }
                break;
        }

        // Groups start empty each frame, so a pass that builds no groups sends nothing.
        playerIDGroup1.Clear();
        playerIDGroup2.Clear();
        playerIDGroup3.Clear();
        playerIDGroup4.Clear();

        // At most one human pass per 0.1 s. lastUpdateTime01s_Human only moves when tier 1 is
        // sent, so while no remote human is within tier-1 range this check passes every frame.
        if (myHumanSycObj != null && Time.time - lastUpdateTime01s_Human > 0.1f)
        {
            // With a networkHuman, the human's synced state is sent; without one, the else branch
            // sends the camera position instead.
            if (myHumanSycObj.networkHuman != null)
            {
                // Nothing is sent for the human while onPlane or while nowCar is set.
                if (myHuman != null && !myHuman.onPlane && myHuman.nowCar == null)
                {
                    // Groups are built only when the human's state changed or 14 s passed since
                    // the last forced resend; otherwise they stay empty and every send below is
                    // skipped.
                    if (myHumanSycObj.networkHuman.NeedSync() || Time.time - lastUpdateTime10s_Human > 14f)
                    {
                        // UpdateLocalData refreshes the lastSyc* values that the payloads below
                        // read, so it must run first. Moving the proxy means distances are
                        // measured from the new position.
                        myHumanSycObj.networkHuman.UpdateLocalData();
                        myHumanSycObj.SetSycObjPosition(myHumanSycObj.networkHuman.lastSycPosition);

                        for (int i = 0; i < sycObjList_Human.Count; i++)
                        {
                            if (sycObjList_Human != null)
                            {
                                // The local proxy is skipped and each remote proxy lands in at
                                // most one tier. Example in BigWorld on foot: a player 120 units
                                // away gives 14400, above 12100 but within 22500, so tier 2. They
                                // are added only if more than 1 s has passed since the last tier-2
                                // send; otherwise they get nothing this frame.
                                if (sycObjList_Human[i].isMine == false)
                                {
                                    tempDistance = (sycObjList_Human[i].transform.position - myHumanSycObj.transform.position).sqrMagnitude;
                                    if (tempDistance <= distance_1s)
                                    {
                                        playerIDGroup1.Add(sycObjList_Human[i].createrID);
                                    }
                                    else if (tempDistance <= distance_3s)
                                    {
                                        if (Time.time - lastUpdateTime1s_Human > 1f)
                                        {
                                            playerIDGroup2.Add(sycObjList_Human[i].createrID);
                                        }
                                    }
                                    else if (tempDistance <= distance_5s)
                                    {
                                        if (Time.time - lastUpdateTime3s_Human > 3f)
                                        {
                                            playerIDGroup3.Add(sycObjList_Human[i].createrID);
                                        }
                                    }
                                    else
                                    {
                                        if (Time.time - lastUpdateTime5s_Human > 7f)
                                        {
                                            playerIDGroup4.Add(sycObjList_Human[i].createrID);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Tiers 1 and 2 carry position plus look and move direction; OnEvent checks
                    // for lookDirection to pick the full Sync_Human overload.
                    if (playerIDGroup1.Count > 0)
                    {
                        Hashtable content1 = new Hashtable();
                        content1["viewID"] = myHumanSycObj.viewID;
                        content1["position"] = myHumanSycObj.networkHuman.lastSycPosition;
                        content1["lookDirection"] = myHumanSycObj.networkHuman.lastSycLookDirection;
                        content1["moveDirection"] = myHumanSycObj.networkHuman.lastSycMoveDirection;
                        // Each tier's timer is reset only when that tier actually sends.
                        lastUpdateTime01s_Human = Time.time;
                        PhotonNetwork.RaiseEvent(Human, content1, false, new RaiseEventOptions() { TargetActors = playerIDGroup1.ToArray() });
                    }
                    if (playerIDGroup2.Count > 0)
                    {
                        Hashtable content2 = new Hashtable();
                        content2["viewID"] = myHumanSycObj.viewID;
                        content2["position"] = myHumanSycObj.networkHuman.lastSycPosition;
                        content2["lookDirection"] = myHumanSycObj.networkHuman.lastSycLookDirection;
                        content2["moveDirection"] = myHumanSycObj.networkHuman.lastSycMoveDirection;
                        lastUpdateTime1s_Human = Time.time;
                        PhotonNetwork.RaiseEvent(Human, content2, false, new RaiseEventOptions() { TargetActors = playerIDGroup2.ToArray() });
                    }

                    // Tiers 3 and 4 send position only, so receivers apply the position-only
                    // Sync_Human.
                    if (playerIDGroup3.Count > 0)
                    {
                        Hashtable content3 = new Hashtable();
                        content3["viewID"] = myHumanSycObj.viewID;
                        content3["position"] = myHumanSycObj.networkHuman.lastSycPosition;
                        lastUpdateTime3s_Human = Time.time;
                        PhotonNetwork.RaiseEvent(Human, content3, false, new RaiseEventOptions() { TargetActors = playerIDGroup3.ToArray() });
                    }

                    if (playerIDGroup4.Count > 0)
                    {
                        Hashtable content4 = new Hashtable();
                        content4["viewID"] = myHumanSycObj.viewID;
                        content4["position"] = myHumanSycObj.networkHuman.lastSycPosition;
                        lastUpdateTime5s_Human = Time.time;
                        PhotonNetwork.RaiseEvent(Human, content4, false, new RaiseEventOptions() { TargetActors = playerIDGroup4.ToArray() });
                    }

                    // Restarts the 14 s forced-resend clock once it has run out, which coincides
                    // with the forced pass above.
                    if (Time.time - lastUpdateTime10s_Human > 14f)
                    {
                        lastUpdateTime10s_Human = Time.time;
                    }
                }
            }
            else
            {
                // Camera branch: groups are built only when the camera moved more than 0.001 on
                // some axis from the proxy's last recorded position; SetSycObjPosition then
                // records the new one.
                if (myHumanSycObj.NeedSync(gameCamera.transform.position))
                {
                    myHumanSycObj.SetSycObjPosition(gameCamera.transform.position);
                    for (int i = 0; i < sycObjList_Human.Count; i++)
                    {
                        if (sycObjList_Human != null)
                        {
                            if (sycObjList_Human[i].isMine == false)
                            {
                                tempDistance = (sycObjList_Human[i].transform.position - myHumanSycObj.transform.position).sqrMagnitude;
                                if (tempDistance <= distance_1s)
                                {
                                    playerIDGroup1.Add(sycObjList_Human[i].createrID);
                                }
                                else if (tempDistance <= distance_3s)
                                {
                                    if (Time.time - lastUpdateTime1s_Human > 1f)
                                    {
                                        playerIDGroup2.Add(sycObjList_Human[i].createrID);
                                    }
                                }
                                else if (tempDistance <= distance_5s)
                                {
                                    if (Time.time - lastUpdateTime3s_Human > 3f)
                                    {
                                        playerIDGroup3.Add(sycObjList_Human[i].createrID);
                                    }
                                }
                                else
                                {
                                    if (Time.time - lastUpdateTime5s_Human > 7f)
                                    {
                                        playerIDGroup4.Add(sycObjList_Human[i].createrID);
                                    }
                                }
                            }
                        }
                    }
                }

                // Camera sends carry position only, read from the proxy, which SetSycObjPosition
                // moved to the camera unless the proxy has a parent.
                if (playerIDGroup1.Count > 0)
                {
                    Hashtable content1 = new Hashtable();
                    content1["viewID"] = myHumanSycObj.viewID;
                    content1["position"] = myHumanSycObj.transform.position;
                    lastUpdateTime01s_Human = Time.time;
                    PhotonNetwork.RaiseEvent(Human, content1, false, new RaiseEventOptions() { TargetActors = playerIDGroup1.ToArray() });
                }
                if (playerIDGroup2.Count > 0)
                {
                    Hashtable content2 = new Hashtable();
                    content2["viewID"] = myHumanSycObj.viewID;
                    content2["position"] = myHumanSycObj.transform.position;
                    lastUpdateTime1s_Human = Time.time;
                    PhotonNetwork.RaiseEvent(Human, content2, false, new RaiseEventOptions() { TargetActors = playerIDGroup2.ToArray() });
                }

                if (playerIDGroup3.Count > 0)
                {
                    Hashtable content3 = new Hashtable();
                    content3["viewID"] = myHumanSycObj.viewID;
                    content3["position"] = myHumanSycObj.transform.position;
                    lastUpdateTime3s_Human = Time.time;
                    PhotonNetwork.RaiseEvent(Human, content3, false, new RaiseEventOptions() { TargetActors = playerIDGroup3.ToArray() });
                }

                if (playerIDGroup4.Count > 0)
                {
                    Hashtable content4 = new Hashtable();
                    content4["viewID"] = myHumanSycObj.viewID;
                    content4["position"] = myHumanSycObj.transform.position;
                    lastUpdateTime5s_Human = Time.time;
                    PhotonNetwork.RaiseEvent(Human, content4, false, new RaiseEventOptions() { TargetActors = playerIDGroup4.ToArray() });
                }

                if (Time.time - lastUpdateTime10s_Human > 14f)
                {
                    lastUpdateTime10s_Human = Time.time;
                }
            }
        }

        // The car pass runs at most every 0.1 s, and its timers reset together at the end of the
        // pass rather than per send.
        if (Time.time - lastUpdateTime01s_Car > 0.1f)
        {
            for (int i = 0; i < sycObjList_Car.Count; i++)
            {
                // Groups are per car: each car is measured from its own position, and its events
                // name only that car's viewID.
                playerIDGroup1.Clear();
                playerIDGroup2.Clear();
                playerIDGroup3.Clear();
                playerIDGroup4.Clear();

                // Sends only for proxies whose car is owned here and reports NeedSync; null
                // entries and remote cars are skipped.
                if (sycObjList_Car[i] != null && sycObjList_Car[i].networkCar != null && sycObjList_Car[i].networkCar.photonView.isMine && sycObjList_Car[i].networkCar.NeedSync())
                {
                    sycObjList_Car[i].networkCar.UpdateLocalData();
                    sycObjList_Car[i].SetSycObjPosition(sycObjList_Car[i].networkCar.lastSycPosition);

                    // Recipients are still the remote humans, grouped by distance from this car,
                    // not from the local human.
                    for (int j = 0; j < sycObjList_Human.Count; j++)
                    {
                        if (sycObjList_Human != null)
                        {
                            if (sycObjList_Human[j].isMine == false)
                            {
                                tempDistance = (sycObjList_Human[j].transform.position - sycObjList_Car[i].transform.position).sqrMagnitude;
                                if (tempDistance <= distance_1s)
                                {
                                    playerIDGroup1.Add(sycObjList_Human[j].createrID);
                                }
                                else if (tempDistance <= distance_3s)
                                {
                                    if (Time.time - lastUpdateTime1s_Car > 1f)
                                    {
                                        playerIDGroup2.Add(sycObjList_Human[j].createrID);
                                    }
                                }
                                else if (tempDistance <= distance_5s)
                                {
                                    if (Time.time - lastUpdateTime3s_Car > 3f)
                                    {
                                        playerIDGroup3.Add(sycObjList_Human[j].createrID);
                                    }
                                }
                                else
                                {
                                    if (Time.time - lastUpdateTime5s_Car > 7f)
                                    {
                                        playerIDGroup4.Add(sycObjList_Human[j].createrID);
                                    }
                                }
                            }
                        }
                    }


                    // Tiers 1 and 2 get position, rotation and velocity; OnEvent checks for
                    // rotation to choose the full Sync_Car.
                    if (playerIDGroup1.Count > 0)
                    {
                        Hashtable content1 = new Hashtable();
                        content1["viewID"] = sycObjList_Car[i].viewID;
                        content1["position"] = sycObjList_Car[i].networkCar.lastSycPosition;
                        content1["rotation"] = sycObjList_Car[i].networkCar.lastSycRotation;
                        content1["velocity"] = sycObjList_Car[i].networkCar.lastSycVelocity;
                        PhotonNetwork.RaiseEvent(Car, content1, false, new RaiseEventOptions() { TargetActors = playerIDGroup1.ToArray() });
                    }
                    if (playerIDGroup2.Count > 0)
                    {
                        Hashtable content2 = new Hashtable();
                        content2["viewID"] = sycObjList_Car[i].viewID;
                        content2["position"] = sycObjList_Car[i].networkCar.lastSycPosition;
                        content2["rotation"] = sycObjList_Car[i].networkCar.lastSycRotation;
                        content2["velocity"] = sycObjList_Car[i].networkCar.lastSycVelocity;
                        PhotonNetwork.RaiseEvent(Car, content2, false, new RaiseEventOptions() { TargetActors = playerIDGroup2.ToArray() });
                    }

                    if (playerIDGroup3.Count > 0)
                    {
                        Hashtable content3 = new Hashtable();
                        content3["viewID"] = sycObjList_Car[i].viewID;
                        content3["position"] = sycObjList_Car[i].networkCar.lastSycPosition;
                        PhotonNetwork.RaiseEvent(Car, content3, false, new RaiseEventOptions() { TargetActors = playerIDGroup3.ToArray() });
                    }

                    if (playerIDGroup4.Count > 0)
                    {
                        Hashtable content4 = new Hashtable();
                        content4["viewID"] = sycObjList_Car[i].viewID;
                        content4["position"] = sycObjList_Car[i].networkCar.lastSycPosition;
                        PhotonNetwork.RaiseEvent(Car, content4, false, new RaiseEventOptions() { TargetActors = playerIDGroup4.ToArray() });
                    }
                }
            }

            // Each car tier timer resets once its interval has passed, even if no car sent to that
            // tier. Tiers 2 to 4 therefore open on a fixed 1, 3 and 7 s cadence shared by all
            // cars.
            if (Time.time - lastUpdateTime01s_Car > 0.1f)
            {
                lastUpdateTime01s_Car = Time.time;
            }
            if (Time.time - lastUpdateTime1s_Car > 1f)
            {
                lastUpdateTime1s_Car = Time.time;
            }
            if (Time.time - lastUpdateTime3s_Car > 3f)
            {
                lastUpdateTime3s_Car = Time.time;
            }
            if (Time.time - lastUpdateTime5s_Car > 7f)
            {
                lastUpdateTime5s_Car = Time.time;
            }
        }
    }

    /// <summary>
    /// Photon callback for raw events. content is read as a Photon Hashtable with an int viewID and
    /// the keys written in Update; codes other than Human and Car fall through the switch
    /// untouched.
    /// </summary>
    public void OnEvent(byte eventCode, object content, int senderId)
    {
        inHash = content as Hashtable;
        switch (eventCode)
        {
            case Human:
                {
                    // The lookup yields null for an unknown or logged-out view, and the event is
                    // then dropped.
                    SycObj sycObj = FindSycObj_HumanByViewID((int)inHash["viewID"]);
                    if (sycObj != null)
                    {
                        if (inHash.ContainsKey("lookDirection"))
                        {
                            sycObj.Sync_Human((Vector3)inHash["position"], (Vector3)inHash["lookDirection"], (Vector3)inHash["moveDirection"]);
                        }
                        else
                        {

                            sycObj.Sync_Human((Vector3)inHash["position"]);
                        }
                    }
                }
                break;
            case Car:
                {
                    SycObj sycObj = FindSycObj_Car((int)inHash["viewID"]);
                    if (sycObj != null)
                    {
                        if (inHash.ContainsKey("rotation"))
                        {
                            sycObj.Sync_Car((Vector3)inHash["position"], (Quaternion)inHash["rotation"], (Vector3)inHash["velocity"]);
                        }
                        else
                        {

                            sycObj.Sync_Car((Vector3)inHash["position"]);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Linear scans that return the first non-null match, or null when there is none; each received
    /// event pays one scan.
    /// </summary>
    private SycObj FindSycObj_HumanByViewID(int _viewID)
    {
        for (int i = 0; i < sycObjList_Human.Count; i++)
        {
            if (sycObjList_Human[i] != null && sycObjList_Human[i].viewID == _viewID)
            {
                return sycObjList_Human[i];
            }
        }

        return null;
    }

    private SycObj FindSycObj_Car(int _viewID)
    {
        for (int i = 0; i < sycObjList_Car.Count; i++)
        {
            if (sycObjList_Car[i] != null && sycObjList_Car[i].viewID == _viewID)
            {
                return sycObjList_Car[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Matches by owner actor ID; if one owner has several humans, only the first is returned.
    /// </summary>
    private SycObj FindSycObj_HumanByCreaterID(int _createrID)
    {
        for (int i = 0; i < sycObjList_Human.Count; i++)
        {
            if (sycObjList_Human[i] != null && sycObjList_Human[i].isHuman && sycObjList_Human[i].createrID == _createrID)
            {
                return sycObjList_Human[i];
            }
        }

        return null;
    }

    /// <summary>
    /// PUN calls this when a remote player leaves. Their first human proxy is destroyed through
    /// Logout, and a null lookup is ignored there.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Logout(FindSycObj_HumanByCreaterID(otherPlayer.ID));
    }


}
