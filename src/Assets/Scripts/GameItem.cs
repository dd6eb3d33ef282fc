/*
 * Manages a pickup lying in the world. Awake checks whether an Equipment component is attached and
 * registers the item with GameResetSystem. One of the Initialized overloads then sets up the
 * description UI and starts a CheckVisible loop one second later. CheckVisible schedules itself
 * again through Invoke. When camera visibility changes it switches the effects and the collider,
 * and it shows the renderers only when the player is outdoors or on the item's floor.
 * CloseGameObject stops the loop, and OpenGameObject restarts it unless bePick is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class GameItem : MonoBehaviour {
    public int id;
    public GameBackpackItemInfo gameBackpackItemInfo;

    [HideInInspector]
    public Equipment equipment;
    [HideInInspector]
    public ItemDescription itemDescription;

    public GameItemName gameItemName;

    [SerializeField]
    private FlagType flagType;
    [SerializeField]
    private GameObject beHitEffect;
    [SerializeField]
    private AudioClip beHitSound;
    [SerializeField]
    private TweenPosition _tweenPosition1;
    [SerializeField]
    private TweenPosition _tweenPosition2;
    [SerializeField]
    private BoxCollider boxCollider;
    /// <summary>
    /// Played or stopped, along with the collider, each time CheckVisible sees visibility change.
    /// </summary>
    [SerializeField]
    private GameItemEffect[] gameItemEffects;

    /// <summary>
    /// Set once in Awake; it picks which itemDescription.Initialized form the scene-placed overload
    /// uses.
    /// </summary>
    private bool isEquipment;

    private bool beDestroy;
    public bool bePick;

    private bool visible = true;
    /// <summary>
    /// Both flags start true, so the first CheckVisible only toggles effects and the collider if
    /// the item starts out of view.
    /// </summary>
    private bool lastVisible = true;
    private Transform gameCamera;
    /// <summary>
    /// The item's floor, counted from layer-26 colliders below it and compared with
    /// PlayerFloorManager.playerFloorNum when the player is indoors.
    /// </summary>
    private int nowFloorNum;
    private RaycastHit[] rayHits;

    /// <summary>
    /// Tracks the current renderer state, so Open/CloseAllRenderer only walk the child renderers
    /// when the state actually changes.
    /// </summary>
    private bool isShow;

    void Awake() {
        equipment = GetComponent<Equipment>();
        itemDescription = GetComponent<ItemDescription>();
        if (equipment) {
            isEquipment = true;
        } else {
            isEquipment = false;
        }

        isShow = true;

        // Registration happens in Awake, before any Initialized call.
        GameResetSystem.AddNewGameItem(this);
    }

    private void CheckVisible() {
        // Effects and the collider change only on a visibility edge; the renderer logic further
        // down runs on every check.
        visible = GameCommonlyMethod.CheckVisible(transform);
        if (lastVisible != visible) {
            lastVisible = visible;
            if (lastVisible) {
                for (int i = 0; i < gameItemEffects.Length; i++) {
                    gameItemEffects[i].Play();
                }
                boxCollider.enabled = true;
            } else {
                for (int i = 0; i < gameItemEffects.Length; i++) {
                    gameItemEffects[i].Stop();
                }
                boxCollider.enabled = false;
            }
        }

        if (visible) {
            // The ray starts half a unit above the item and runs 50 units down on layer 26 only.
            // Hits are merged by GameObject, so the floor is 1 plus the number of distinct objects
            // hit: two slabs below give floor 3, none gives floor 1.
            rayHits = Physics.RaycastAll(transform.position + Vector3.up * 0.5f, Vector3.down, 50, 1 << 26);
            List<GameObject> hitSaveObj = new List<GameObject>();
            // This local hides the field, and it is written back below only while the item is
            // visible, so an unseen item keeps its last floor.
            int nowFloorNum = 1;
            if (rayHits.Length > 0) {
                for (int i = 0; i < rayHits.Length; i++) {
                    if (hitSaveObj.Count > 0) {
                        bool isSameObj = false;
                        for (int j = 0; j < hitSaveObj.Count; j++) {
                            if (rayHits[i].collider.gameObject == hitSaveObj[j]) {
                                isSameObj = true;
                                break;
                            }
                        }
                        if (!isSameObj) {
                            hitSaveObj.Add(rayHits[i].collider.gameObject);
                            nowFloorNum += 1;
                        }
                    } else {
                        hitSaveObj.Add(rayHits[i].collider.gameObject);
                        nowFloorNum += 1;
                    }
                }
            }
            this.nowFloorNum = nowFloorNum;
        }

        if (visible) {

            if (!PlayerFloorManager.playerIsIndoor) {
                OpenAllRenderer();
            } else {

                // When the player is indoors, only items whose floor matches the player's floor
                // are drawn.
                if (PlayerFloorManager.playerFloorNum == nowFloorNum) {
                    OpenAllRenderer();
                } else {
                    CloseAllRenderer();
                }
            }

        } else {
            CloseAllRenderer();
        }

        // The next check waits FloorToInt(distance / 100) + 0.1 seconds: 40 units gives 0.1 s and
        // 250 units gives 2.1 s, so distant items are checked less often. Invoke finds the method
        // by its name string, so renaming CheckVisible breaks this call and every CancelInvoke.
        Invoke("CheckVisible", Mathf.FloorToInt((gameCamera.position - transform.position).magnitude / 100) + 0.1f);
    }


    /// <summary>
    /// Overload for items placed directly: Equipment is initialized before the description, which
    /// is then given that equipment.
    /// </summary>
    public void Initialized(GameCamera _gameCamera) {
        gameCamera = _gameCamera.transform;
        if (isEquipment) {
            equipment.Initialized();

            itemDescription.Initialized(gameItemName, equipment);
        } else {
            itemDescription.Initialized(gameItemName);
        }

        Invoke("CheckVisible", 1f);
    }

    public void Initialized(GameBackpackItemInfo _gameBackpackItemInfo, GameCamera _gameCamera) {
        gameCamera = _gameCamera.transform;
        gameBackpackItemInfo = _gameBackpackItemInfo;
        itemDescription.Initialized(gameItemName);

        Invoke("CheckVisible", 1f);
    }

    /// <summary>
    /// Writes into the existing gameBackpackItemInfo, so this object must already have one
    /// assigned.
    /// </summary>
    public void Initialized(int itemCountOrAmmo, GameCamera _gameCamera) {
        gameCamera = _gameCamera.transform;
        gameBackpackItemInfo.itemCountOrAmmo = (ObscuredInt)itemCountOrAmmo;
        itemDescription.Initialized(gameItemName);

        Invoke("CheckVisible", 1f);
    }


    /// <summary>
    /// Copies every stat from another Equipment onto this object's own Equipment, so it needs the
    /// component Awake found. The description then uses the copied item name.
    /// </summary>
    public void Initialized(Equipment _equipment, GameCamera _gameCamera) {
        gameCamera = _gameCamera.transform;
        equipment.SetEquipmentProperty((int)_equipment.gameItemName, _equipment.base_hp, _equipment.base_weaponAtkPercent, _equipment.base_weaponAccuracyPercent, _equipment.base_weaponReloadSpeedPercent, _equipment.base_crit, _equipment.base_critDamage, _equipment.base_defensePercent, _equipment.base_moveSpeedPercent, _equipment.base_viewPercent, _equipment.base_hitRatePercent, (int)_equipment.skillProprety.skillType, _equipment.skillProprety.isActiveSkill, _equipment.skillProprety.damage, _equipment.skillProprety.slowDonwPercent);
        itemDescription.Initialized(equipment.gameItemName, equipment);

        Invoke("CheckVisible", 1f);
    }

    /// <summary>
    /// Clears both flags first, so the following OpenGameObject always reactivates the item.
    /// </summary>
    public void SetPositionAndActive(Vector3 position) {
        bePick = false;
        beDestroy = false;
        transform.position = position;
        OpenGameObject();
    }

    private void CloseAllRenderer() {
        if (isShow) {
            isShow = false;
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for(int i = 0; i < renderers.Length; i++) {
                renderers[i].enabled = false;
            }
        }
    }

    private void OpenAllRenderer() {
        if (!isShow) {
            isShow = true;
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].enabled = true;
            }
        }
    }

    public void UnloadItemEffect(GameBackpackItemInfo _gameBackpackItemInfo, Vector3 from, Vector3 to) {
        gameBackpackItemInfo = _gameBackpackItemInfo;
        transform.position = to;
    }

    public void DestroyTweenPosition() {
        Destroy(_tweenPosition1);
        Destroy(_tweenPosition2);
    }

    private void BeHitEffect() {
        AudioSource.PlayClipAtPoint(beHitSound, transform.position);
        Instantiate(beHitEffect, transform.position, beHitEffect.transform.rotation);
    }

    /// <summary>
    /// DestroyUI runs before Destroy, and Destroy only takes effect at the end of the frame.
    /// </summary>
    public void DestroyObj() {
        beDestroy = true;
        itemDescription.DestroyUI();
        Destroy(gameObject);
    }

    private void AutoDestroyObj() {
        if (gameObject) {
            DestroyObj();
        }
    }

    public void BePick() {
        DestroyObj();
    }

    /// <summary>
    /// Cancelling the pending check means only OpenGameObject starts the visibility loop again.
    /// </summary>
    public void CloseGameObject() {
        gameObject.SetActive(false);
        itemDescription.Hide();
        CancelInvoke("CheckVisible");
    }

    /// <summary>
    /// A picked item stays inactive; otherwise the description is repositioned and checks resume
    /// after one second.
    /// </summary>
    public void OpenGameObject() {
        if (bePick) {
            return;
        } else {
            gameObject.SetActive(true);
            itemDescription.UpdatePosition();
            Invoke("CheckVisible", 1f);
        }
    }
}
