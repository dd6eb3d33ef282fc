/*
 * Works out which floor a character stands on and whether it is indoors, by casting rays down and
 * up against layer 26. It uses the result to show or hide other characters' bodies and UI relative
 * to the local player. For the local character, CheckFloor repeats every 0.1 s after a random
 * first delay and writes its floor number into the static PlayerFloorManager. For remote
 * characters, CheckFloor reschedules itself with a delay based on camera distance. It compares the
 * remote character's indoor state, floor and colliders with the local player's values in
 * PlayerFloorManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon;

public class HumanRoofTrigger : MonoBehaviour
{
    public int nowFloorNum = 0;

    private GameCamera gameCamera;
    private bool visible;
    private bool isIndoor;
    private bool inSameBuilding;
    private bool isOpenAir;
    private bool isMine;

    private Human human;
    private RaycastHit[] rayHits;

    public void Initialized(bool _isMine)
    {
        isMine = _isMine;
        gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();
        if (isMine)
        {
            // The first check is delayed randomly by 0.01 to 3.01 s, which staggers it. After that
            // it repeats every 0.1 s.
            InvokeRepeating("CheckFloor", Random.Range(0.01f, 3.01f), 0.1f);
        }
        else
        {
            // Only remote instances fetch the Human component, because only the remote branch of
            // CheckFloor uses it.
            human = GetComponent<Human>();
            CheckFloor();
        }
    }

    void CheckFloor()
    {
        if (isMine)
        {
            visible = true;
        }
        else
        {
            // When a remote character is not visible, the raycasts are skipped. Its indoor flags
            // and nowFloorNum then keep their previous values.
            visible = GameCommonlyMethod.CheckVisible(transform);
        }

        if (visible)
        {
            isIndoor = false;
            isOpenAir = false;
            // The ray starts half a unit above the feet and runs 50 units down. The mask 1 << 26
            // limits hits to layer 26.
            rayHits = Physics.RaycastAll(transform.position + Vector3.up * 0.5f, Vector3.down, 50.0f, 1 << 26);
            List<GameObject> floorObjects = new List<GameObject>();
            // floorNum is one plus the number of distinct GameObjects hit below. For example, two
            // distinct floor objects below give floor 3. No hits give floor 1 and leave the
            // character outdoors.
            int floorNum = 1;
            if (rayHits.Length > 0)
            {
                for (int i = 0; i < rayHits.Length; i++)
                {
                    if (floorObjects.Count > 0)
                    {
                        bool found = false;
                        for (int j = 0; j < floorObjects.Count; j++)
                        {
                            if (rayHits[i].collider.gameObject == floorObjects[j])
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            floorObjects.Add(rayHits[i].collider.gameObject);
                            floorNum++;
                        }
                    }
                    else
                    {
                        floorObjects.Add(rayHits[i].collider.gameObject);
                        floorNum++;
                    }
                }

                isIndoor = true;
            }

            if (!isMine)
            {
                inSameBuilding = false;
                // Remote characters also cast upward. Any roof hit counts as indoors, even when
                // nothing was hit below.
                rayHits = Physics.RaycastAll(transform.position + Vector3.up * 0.5f, Vector3.up, 50.0f, 1 << 26);

                if (rayHits.Length > 0)
                {
                    // The two characters count as in the same building when any collider recorded
                    // for the local player appears among this character's roof hits. The break
                    // only leaves the inner loop, but the flag stays true.
                    if (PlayerFloorManager.playerIsIndoor)
                    {
                        for (int i = 0; i < PlayerFloorManager.goCollider.Count; i++)
                        {
                            for (int j = 0; j < rayHits.Length; j++)
                            {
                                if (PlayerFloorManager.goCollider[i] != null && PlayerFloorManager.goCollider[i].gameObject == rayHits[j].collider.gameObject)
                                {
                                    inSameBuilding = true;
                                    break;
                                }
                            }
                        }
                    }

                    isIndoor = true;
                }
                else if (isIndoor)
                {
                    isOpenAir = true;
                }

                // If no shared roof was found, the local player's colliders are compared with the
                // floor objects under this character instead.
                if (!inSameBuilding)
                {
                    for (int i = 0; i < PlayerFloorManager.goCollider.Count; i++)
                    {
                        for (int j = 0; j < floorObjects.Count; j++)
                        {
                            if (PlayerFloorManager.goCollider[i] != null && PlayerFloorManager.goCollider[i].gameObject == floorObjects[j])
                            {
                                inSameBuilding = true;
                                break;
                            }
                        }
                    }
                }
            }

            nowFloorNum = floorNum;
        }

        if (!isMine)
        {
            float distance = (gameCamera.transform.position - transform.position).magnitude;
            if (distance <= 110)
            {
                // Within 110 units, the rules are as follows. If both are outdoors, everything is
                // shown. If the local player is outdoors and the remote indoors, the body is shown
                // and the UI only in open air. If both are indoors in the same building, both are
                // shown only on the same floor. If both are indoors in different buildings, the
                // body is shown without UI. If the local player is indoors and the remote
                // outdoors, everything is shown.
                if (!PlayerFloorManager.playerIsIndoor && !isIndoor)
                {
                    human.OpenBodyRenderer();
                    human.OpenUI();
                }
                else if (!PlayerFloorManager.playerIsIndoor && isIndoor)
                {
                    if (isOpenAir)
                    {
                        human.OpenUI();
                    }
                    else
                    {
                        human.CloseUI();
                    }
                    human.OpenBodyRenderer();
                }
                else if (PlayerFloorManager.playerIsIndoor && isIndoor)
                {
                    if (inSameBuilding)
                    {
                        if (PlayerFloorManager.playerFloorNum == nowFloorNum)
                        {
                            human.OpenBodyRenderer();
                            human.OpenUI();
                        }
                        else
                        {
                            human.CloseBodyRenderer();
                            human.CloseUI();
                        }
                    }
                    else
                    {
                        human.CloseUI();
                        human.OpenBodyRenderer();
                    }
                }
                else if (PlayerFloorManager.playerIsIndoor && !isIndoor)
                {
                    human.OpenBodyRenderer();
                    human.OpenUI();
                }
            }
            else
            {
                human.CloseBodyRenderer();
                human.CloseUI();
            }
            // The delay is FloorToInt(distance / 110), clamped to the range 0.1–1. For example, a
            // distance of 50 gives 0, so the next check runs after 0.1 s. A distance of 300 gives
            // 2, so it runs after 1 s.
            Invoke("CheckFloor", Mathf.Clamp(Mathf.FloorToInt(distance / 110), 0.1f, 1));
        }
        else
        {
            // The local instance publishes its floor number here. Remote instances compare their
            // own nowFloorNum against it.
            PlayerFloorManager.playerFloorNum = nowFloorNum;
        }
    }
}
