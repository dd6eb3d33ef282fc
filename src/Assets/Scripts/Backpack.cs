/*
 * Keeps one networked character's inventory in step across clients: four weapon slots, three
 * healing-item slots and six equipment slots, each tied to an on-screen button or backpack slot.
 * Pickups go through GetItem, which merges ammo into a weapon already held or fills an empty slot.
 * Filling a slot builds the weapon in the hand and sends a buffered PUN RPC so other clients build
 * it too. Owner-side changes such as drops, clears and throw-down effects are mirrored the same
 * way, and new world items are always spawned by the master client, which broadcasts their ids.
 * Healing and rescuing are timed actions driven by Invoke, and Update cancels them on owner-side
 * conditions. The owner also starts a cheat detector and a repeating max-HP check, and either one
 * makes the player leave the room.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class Backpack : Photon.PunBehaviour
{
    /// <summary>
    /// Cached in Awake on every client, because RPC handlers such as SetGameBackpackItemInfos and
    /// InstantiateWeapon need it on remote copies too.
    /// </summary>
    Human human;
    /// <summary>
    /// Assigned only in Initialized when isMine is true, so every UI update through it is guarded
    /// by isMine or runs only on the owner's path.
    /// </summary>
    HumanPlayerControl humanPlayerControl;

    /// <summary>
    /// Receives ChangeWeapon each time a weapon slot is filled, and its hand transform is the
    /// parent of every weapon that InstantiateWeapon builds.
    /// </summary>
    public HumanFireControlSystem humanFireControlSystem;
    HumanProperty humanProperty;

    /// <summary>
    /// Taken from the GamePlayingMenu only for the owner, and driven by UseItem, Rescue and the
    /// cancel methods.
    /// </summary>
    [HideInInspector] public ProgressBarUI healing_ProgressBarUI;
    [HideInInspector] public ProgressBarUI rescuing_ProgressBarUI;

    /// <summary>
    /// Set by Initialized and used to guard UI work; it is separate from photonView.isMine, which
    /// guards RPC sends, and from human.isMine, which guards the anti-cheat setup and the
    /// heal-count UI.
    /// </summary>
    bool isMine = false;

    /// <summary>
    /// Indexed by weapon buttons 0 to 3; a slot whose gameItemName is None counts as empty.
    /// </summary>
    public GameBackpackItemInfo[] gameBackpackItemInfos_Weapon = new GameBackpackItemInfo[4];
    /// <summary>
    /// Fixed order: 0 is Medkit, 1 is Bandage and 2 is EnergyDrink, shown on buttons 4, 5 and 6, so
    /// button index minus 4 gives the slot.
    /// </summary>
    public GameBackpackItemInfo[] gameBackpackItemInfos_Heal = new GameBackpackItemInfo[3];
    /// <summary>
    /// A null entry marks a free slot, and GetEquipment fills the lowest free index first.
    /// </summary>
    public Equipment[] equipments = new Equipment[6];

    /// <summary>
    /// Holds the button pressed last, so the delayed UseBandage and UseMedkit know which button
    /// count to refresh.
    /// </summary>
    int lastUseItemIndex;

    /// <summary>
    /// True only while a bandage or medkit timer is pending, and it lets Update cancel the heal.
    /// </summary>
    bool isHealing = false;
    /// <summary>
    /// Public so other components can read whether a rescue is in progress, and it lets Update
    /// cancel the rescue.
    /// </summary>
    public bool isRescuing = false;

    /// <summary>
    /// Runs on every client, and a copy that the local player does not own is disabled so its
    /// Update never runs; the cached components are still used by RPC handlers on that copy.
    /// </summary>
    void Awake()
    {
        humanProperty = GetComponent<HumanProperty>();
        human = GetComponent<Human>();

        if (!photonView.isMine)
        {
            isMine = false;
            this.enabled = false;
        }
    }

    /// <summary>
    /// Must be called after Awake. Only for the owner it wires up UI references first and then
    /// feeds each starting item through GetItem, so starting items get the same ammo caps and
    /// merging as pickups. That order matters because GetItem's paths already update the button UI
    /// through humanPlayerControl.
    /// </summary>
    public void Initialized(bool isMine, GameBackpackItemInfo[] _gameBackpackItemInfos)
    {
        this.isMine = isMine;

        if (isMine)
        {
            humanPlayerControl = GetComponent<HumanPlayerControl>();

            GamePlayingMenu gamePlayingMenu = GameObject.FindWithTag("GamePlayingMenu").GetComponent<GamePlayingMenu>();
            healing_ProgressBarUI = gamePlayingMenu.healing_ProgressBarUI;
            rescuing_ProgressBarUI = gamePlayingMenu.rescuing_ProgressBarUI;

            for (int i = 0; i < _gameBackpackItemInfos.Length; i++)
            {
                GetItem(_gameBackpackItemInfos[i]);
            }
        }

        if (human.isMine)
        {
            // First check after 1 second, then every 10 seconds, until CheckEquipmentBaseHp
            // cancels it.
            InvokeRepeating("CheckEquipmentBaseHp", 1, 10);

            Invoke("StartDetection", 1);
        }
    }

    /// <summary>
    /// Called by Invoke after a 1 second delay; registers OnCheaterDetected as the detector's
    /// callback.
    /// </summary>
    void StartDetection()
    {
        ObscuredCheatingDetector.StartDetection(OnCheaterDetected);
    }

    /// <summary>
    /// Leaves the room only when this character belongs to the local player.
    /// </summary>
    void OnCheaterDetected()
    {
        if (human.isMine)
        {
            human.gameManager.LeaveRoom();
        }
    }

    /// <summary>
    /// Stores the item in the first null slot and returns true, or returns false when all six slots
    /// are taken, with nothing applied. Every stat adds this item's own value, except move speed,
    /// which passes the highest base_moveSpeedPercent over all filled slots with the new item
    /// included. For example, slots holding 10 and 25 plus a new 15 pass 25.
    /// </summary>
    public bool GetEquipment(Equipment equipment)
    {
        for (int i = 0; i < equipments.Length; i++)
        {
            if (equipments[i] == null)
            {
                equipments[i] = equipment;

                int base_hp = equipment.base_hp;
                int base_weaponAtkPercent = equipment.base_weaponAtkPercent;
                int base_weaponReloadSpeedPercent = equipment.base_weaponReloadSpeedPercent;
                int base_weaponAccuracyPercent = equipment.base_weaponAccuracyPercent;
                int base_crit = equipment.base_crit;
                int base_critDamage = equipment.base_critDamage;
                int base_defensePercent = equipment.base_defensePercent;
                int base_viewPercent = equipment.base_viewPercent;
                int base_hitRatePercent = equipment.base_hitRatePercent;

                int max_base_moveSpeedPercent = 0;
                for (int j = 0; j < equipments.Length; j++)
                {
                    if (equipments[j] != null)
                    {
                        if (equipments[j].base_moveSpeedPercent > max_base_moveSpeedPercent)
                        {
                            max_base_moveSpeedPercent = equipments[j].base_moveSpeedPercent;
                        }
                    }
                }

                humanProperty.AddProperty(base_hp, base_weaponAtkPercent, base_weaponReloadSpeedPercent, base_weaponAccuracyPercent, base_crit, base_critDamage, base_defensePercent, max_base_moveSpeedPercent, base_viewPercent, base_hitRatePercent);

                // The skill records its slot index before it is registered, which ties it to the
                // slot it occupies.
                if (equipments[i].skillProprety.skillType != SkillType.None)
                {
                    equipments[i].skillProprety.index = i;
                    humanProperty.AddSkill(equipments[i].skillProprety);
                }
                // The UI slot is only redrawn on the owning client.
                if (isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.equipmentBackpackMenu.SetEquipmentBackpackUI(i, equipments[i]);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Expects max HP to equal 100 plus the base_hp of every equipped item; for example, items with
    /// 20 and 30 give 150. If maxHp differs from that, or if current HP is above max HP, it stops
    /// repeating and leaves the room. Both HP values are cast to int before they are compared.
    /// </summary>
    void CheckEquipmentBaseHp()
    {
        int equipmentBaseHp = 100;
        for (int i = 0; i < equipments.Length; i++)
        {
            if (equipments[i] != null)
            {
                equipmentBaseHp += equipments[i].base_hp;
            }
        }

        if (equipmentBaseHp != (int)humanProperty.maxHp || (int)humanProperty.nowHp > (int)humanProperty.maxHp)
        {
            CancelInvoke("CheckEquipmentBaseHp");
            human.gameManager.LeaveRoom();
        }
    }

    /// <summary>
    /// Returns true only when none of the six slots is null.
    /// </summary>
    public bool EquipmentBackpackIsFull()
    {
        for (int i = 0; i < equipments.Length; i++)
        {
            if (equipments[i] == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Remote counterpart of GetEquipment. It rebuilds the item from plain values as a new
    /// Equipment component on this GameObject and writes it straight into the given slot, with no
    /// empty-slot check and no UI update. The stat and skill steps match GetEquipment, including
    /// the move-speed maximum over all slots.
    /// </summary>
    [PunRPC]
    public void RPCGetEquipment(int index, int _gameItemName, int _base_hp, int _base_weaponAtkPercent, int _base_weaponReloadSpeedPercent, int _base_weaponAccuracyPercent, int _base_crit, int _base_critDamage, int _base_defensePercent, int _base_moveSpeedPercent, int _base_viewPercent, int _base_hitRatePercent,
        int _skillType, bool _isActiveSkill, int _damage, int _slowDonwPercent)
    {
        Equipment equipment = gameObject.AddComponent<Equipment>();
        equipment.SetEquipmentProperty(_gameItemName, _base_hp, _base_weaponAtkPercent, _base_weaponReloadSpeedPercent, _base_weaponAccuracyPercent, _base_crit, _base_critDamage, _base_defensePercent, _base_moveSpeedPercent, _base_viewPercent, _base_hitRatePercent,
            _skillType, _isActiveSkill, _damage, _slowDonwPercent);

        equipments[index] = equipment;

        int base_hp = equipment.base_hp;
        int base_weaponAtkPercent = equipment.base_weaponAtkPercent;
        int base_weaponReloadSpeedPercent = equipment.base_weaponReloadSpeedPercent;
        int base_weaponAccuracyPercent = equipment.base_weaponAccuracyPercent;
        int base_crit = equipment.base_crit;
        int base_critDamage = equipment.base_critDamage;
        int base_defensePercent = equipment.base_defensePercent;
        int base_viewPercent = equipment.base_viewPercent;
        int base_hitRatePercent = equipment.base_hitRatePercent;

        int max_base_moveSpeedPercent = 0;
        for (int j = 0; j < equipments.Length; j++)
        {
            if (equipments[j] != null)
            {
                if (equipments[j].base_moveSpeedPercent > max_base_moveSpeedPercent)
                {
                    max_base_moveSpeedPercent = equipments[j].base_moveSpeedPercent;
                }
            }
        }

        humanProperty.AddProperty(base_hp, base_weaponAtkPercent, base_weaponReloadSpeedPercent, base_weaponAccuracyPercent, base_crit, base_critDamage, base_defensePercent, max_base_moveSpeedPercent, base_viewPercent, base_hitRatePercent);

        if (equipments[index].skillProprety.skillType != SkillType.None)
        {
            equipments[index].skillProprety.index = index;
            humanProperty.AddSkill(equipments[index].skillProprety);
        }
    }

    /// <summary>
    /// Sends each item name to its handler. Weapons return whether a slot took them, healing items
    /// always return true, and any other name returns false without changing anything.
    /// </summary>
    public bool GetItem(GameBackpackItemInfo getGameBackpackItemInfo)
    {
        switch (getGameBackpackItemInfo.gameItemName)
        {
            case GameItemName.Pistol:
            case GameItemName.Shotgun:
            case GameItemName.AK47:
            case GameItemName.GatlingGun:
            case GameItemName.Grenade:
            case GameItemName.RPG:
            case GameItemName.SniperRifle:
                return GetItem_Weapn(getGameBackpackItemInfo);
            case GameItemName.Medkit:
            case GameItemName.Bandage:
            case GameItemName.EnergyDrink:
                GetItem_Heal(getGameBackpackItemInfo);
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// A negative amount returns true with nothing changed. Ammo is capped per type: Shotgun and
    /// SniperRifle at 20, AK47 at 120, GatlingGun at 150 and RPG at 10, while Pistol and Grenade
    /// are not capped. If the type is already held, the ammo is added to that weapon and the slot
    /// mirrors the new total; otherwise the first None slot gets a new weapon. Returns false only
    /// when neither case applies. For example, an AK47 with 200 is cut to 120, and if 30 is already
    /// held the total becomes 150.
    /// </summary>
    bool GetItem_Weapn(GameBackpackItemInfo getGameBackpackItemInfo)
    {
        if (getGameBackpackItemInfo.itemCountOrAmmo < 0)
        {
            return true;
        }

        switch (getGameBackpackItemInfo.gameItemName)
        {
            case GameItemName.Shotgun:
                if (getGameBackpackItemInfo.itemCountOrAmmo > 20)
                {
                    getGameBackpackItemInfo.itemCountOrAmmo = 20;
                }
                break;
            case GameItemName.AK47:
                if (getGameBackpackItemInfo.itemCountOrAmmo > 120)
                {
                    getGameBackpackItemInfo.itemCountOrAmmo = 120;
                }
                break;
            case GameItemName.GatlingGun:
                if (getGameBackpackItemInfo.itemCountOrAmmo > 150)
                {
                    getGameBackpackItemInfo.itemCountOrAmmo = 150;
                }
                break;
            case GameItemName.RPG:
                if (getGameBackpackItemInfo.itemCountOrAmmo > 10)
                {
                    getGameBackpackItemInfo.itemCountOrAmmo = 10;
                }
                break;
            case GameItemName.SniperRifle:
                if (getGameBackpackItemInfo.itemCountOrAmmo > 20)
                {
                    getGameBackpackItemInfo.itemCountOrAmmo = 20;
                }
                break;
            default:
                break;
        }

        for (int i = 0; i < gameBackpackItemInfos_Weapon.Length; i++)
        {
            if (gameBackpackItemInfos_Weapon[i].gameItemName == getGameBackpackItemInfo.gameItemName)
            {
                // The weapon's own ammunition count is the running total, and the slot's
                // itemCountOrAmmo is refreshed from it so the two agree.
                Weapon weapon = gameBackpackItemInfos_Weapon[i].weapon;

                weapon.ownAmmunitionQuantity = weapon.ownAmmunitionQuantity + getGameBackpackItemInfo.itemCountOrAmmo;
                gameBackpackItemInfos_Weapon[i].itemCountOrAmmo = gameBackpackItemInfos_Weapon[i].weapon.ownAmmunitionQuantity;

                if (isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(i, gameBackpackItemInfos_Weapon[i].weapon.ownAmmunitionQuantity, gameBackpackItemInfos_Weapon[i].weapon.bandolierAmmunitionQuantity);
                }

                return true;
            }
        }

        for (int i = 0; i < gameBackpackItemInfos_Weapon.Length; i++)
        {
            if (gameBackpackItemInfos_Weapon[i].gameItemName == GameItemName.None)
            {
                SetGameBackpackItemInfos(i, getGameBackpackItemInfo);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same two tests as GetItem_Weapn, so it returns true exactly when that method would
    /// find neither a matching weapon nor an empty slot for this item.
    /// </summary>
    public bool WeapnBackpackIsFull(GameBackpackItemInfo getGameBackpackItemInfo)
    {
        for (int i = 0; i < gameBackpackItemInfos_Weapon.Length; i++)
        {
            if (gameBackpackItemInfos_Weapon[i].gameItemName == getGameBackpackItemInfo.gameItemName)
            {
                return false;
            }
        }
        for (int i = 0; i < gameBackpackItemInfos_Weapon.Length; i++)
        {
            if (gameBackpackItemInfos_Weapon[i].gameItemName == GameItemName.None)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Adds the amount to the fixed slot for the item type, with no upper cap, and refreshes button
    /// 4, 5 or 6; the UI guard is human.isMine rather than isMine.
    /// </summary>
    void GetItem_Heal(GameBackpackItemInfo getGameBackpackItemInfo)
    {
        switch (getGameBackpackItemInfo.gameItemName)
        {
            case GameItemName.EnergyDrink:
                gameBackpackItemInfos_Heal[2].itemCountOrAmmo = gameBackpackItemInfos_Heal[2].itemCountOrAmmo + getGameBackpackItemInfo.itemCountOrAmmo;
                if (human.isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(6, gameBackpackItemInfos_Heal[2].itemCountOrAmmo);
                }
                break;
            case GameItemName.Bandage:
                gameBackpackItemInfos_Heal[1].itemCountOrAmmo = gameBackpackItemInfos_Heal[1].itemCountOrAmmo + getGameBackpackItemInfo.itemCountOrAmmo;
                if (human.isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(5, gameBackpackItemInfos_Heal[1].itemCountOrAmmo);
                }
                break;
            case GameItemName.Medkit:
                gameBackpackItemInfos_Heal[0].itemCountOrAmmo = gameBackpackItemInfos_Heal[0].itemCountOrAmmo + getGameBackpackItemInfo.itemCountOrAmmo;
                if (human.isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(4, gameBackpackItemInfos_Heal[0].itemCountOrAmmo);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills weapon slot i, builds the weapon model and makes it the current weapon. A Pistol
    /// always starts with 99 ammo whatever count was given, while other weapons start with the
    /// slot's count. On the owner it then calls the PunRPC overload below on the other clients with
    /// the name as an int.
    /// </summary>
    public void SetGameBackpackItemInfos(int i, GameBackpackItemInfo getGameBackpackItemInfo)
    {
        gameBackpackItemInfos_Weapon[i] = getGameBackpackItemInfo;

        switch (gameBackpackItemInfos_Weapon[i].gameItemName)
        {
            case GameItemName.Pistol:
                gameBackpackItemInfos_Weapon[i].weapon = InstantiateWeapon(gameBackpackItemInfos_Weapon[i].gameItemName, 99);
                humanFireControlSystem.ChangeWeapon(gameBackpackItemInfos_Weapon[i].weapon);

                if (isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonSprite(i, gameBackpackItemInfos_Weapon[i].gameItemName);
                }
                break;
            case GameItemName.Shotgun:
            case GameItemName.AK47:
            case GameItemName.GatlingGun:
            case GameItemName.Grenade:
            case GameItemName.RPG:
            case GameItemName.SniperRifle:
                gameBackpackItemInfos_Weapon[i].weapon = InstantiateWeapon(gameBackpackItemInfos_Weapon[i].gameItemName, gameBackpackItemInfos_Weapon[i].itemCountOrAmmo);
                humanFireControlSystem.ChangeWeapon(gameBackpackItemInfos_Weapon[i].weapon);

                if (isMine)
                {
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonSprite(i, gameBackpackItemInfos_Weapon[i].gameItemName);
                    humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(i, gameBackpackItemInfos_Weapon[i].itemCountOrAmmo, gameBackpackItemInfos_Weapon[i].weapon.bandolierAmmunitionQuantity);
                }
                break;
            default:
                break;
        }

        if (photonView.isMine)
        {
            // OthersBuffered keeps the call on the server, so players who join later also receive
            // it and build the same weapon.
            photonView.RPC("SetGameBackpackItemInfos", PhotonTargets.OthersBuffered, i, (int)getGameBackpackItemInfo.gameItemName, (int)getGameBackpackItemInfo.itemCountOrAmmo, getGameBackpackItemInfo.isInfinite);
        }
    }

    /// <summary>
    /// Receiving side of the buffered call. It rebuilds the slot from plain values and builds and
    /// equips the weapon the same way, but it updates no UI and sends nothing on.
    /// </summary>
    [PunRPC]
    public void SetGameBackpackItemInfos(int i, int _gameBackpackItemEnumIndex, int _itemCountOrAmmo, bool _isInfinite)
    {
        gameBackpackItemInfos_Weapon[i] = new GameBackpackItemInfo
        {
            gameItemName = (GameItemName)_gameBackpackItemEnumIndex,
            itemCountOrAmmo = _itemCountOrAmmo,
            isInfinite = _isInfinite
        };

        switch (gameBackpackItemInfos_Weapon[i].gameItemName)
        {
            case GameItemName.Pistol:
                gameBackpackItemInfos_Weapon[i].weapon = InstantiateWeapon(gameBackpackItemInfos_Weapon[i].gameItemName, 99);
                humanFireControlSystem.ChangeWeapon(gameBackpackItemInfos_Weapon[i].weapon);
                break;
            case GameItemName.Shotgun:
            case GameItemName.AK47:
            case GameItemName.GatlingGun:
            case GameItemName.Grenade:
            case GameItemName.RPG:
            case GameItemName.SniperRifle:
                gameBackpackItemInfos_Weapon[i].weapon = InstantiateWeapon(gameBackpackItemInfos_Weapon[i].gameItemName, gameBackpackItemInfos_Weapon[i].itemCountOrAmmo);
                humanFireControlSystem.ChangeWeapon(gameBackpackItemInfos_Weapon[i].weapon);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Takes a weapon of the given type from the object tagged WeaponsAndItemsDepot and places it
    /// at the hand with zero local position and rotation. It then calls Initialize with the owning
    /// Human and the ammo count before returning it.
    /// </summary>
    public Weapon InstantiateWeapon(GameItemName gameBackpackItem, int ammoCount)
    {
        GameObject weaponObject = GameObject.FindWithTag("WeaponsAndItemsDepot").GetComponent<WeaponsAndItemsDepot>().GetWeapon(gameBackpackItem, Vector3.zero, Quaternion.identity);
        weaponObject.transform.parent = humanFireControlSystem.hand;
        weaponObject.transform.localPosition = Vector3.zero;
        weaponObject.transform.localEulerAngles = Vector3.zero;

        Weapon weapon = weaponObject.GetComponent<Weapon>();
        weapon.Initialize(human, ammoCount);
        return weapon;
    }

    /// <summary>
    /// Used for buttons 0 to 3 only; any other index falls outside the four-slot array.
    /// </summary>
    public bool IsSniperRifle(int buttonIndex)
    {
        if (gameBackpackItemInfos_Weapon[buttonIndex].gameItemName == GameItemName.SniperRifle)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Buttons 0 to 3 fire the weapon in that slot when it is infinite or has ammo left. Buttons 4
    /// to 6 use the healing item in slot index minus 4, and only on the owner. The energy drink
    /// acts at once, while a bandage or medkit only takes effect when its timer finishes, so the
    /// item count drops then and not at the press.
    /// </summary>
    public void UseItem(int buttonIndex)
    {
        lastUseItemIndex = buttonIndex;
        if (lastUseItemIndex <= 3)
        {
            switch (gameBackpackItemInfos_Weapon[buttonIndex].gameItemName)
            {
                case GameItemName.Pistol:
                case GameItemName.Shotgun:
                case GameItemName.AK47:
                case GameItemName.GatlingGun:
                case GameItemName.Grenade:
                case GameItemName.RPG:
                case GameItemName.SniperRifle:
                    if (gameBackpackItemInfos_Weapon[buttonIndex].isInfinite || gameBackpackItemInfos_Weapon[buttonIndex].weapon.ownAmmunitionQuantity > 0)
                    {
                        human.OpenFire(buttonIndex);
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (gameBackpackItemInfos_Heal[lastUseItemIndex - 4].gameItemName)
            {
                case GameItemName.EnergyDrink:
                    if (isMine)
                    {
                        // Heals through RepeatHeal(10, 3), greys button 6 for 9 seconds and adds
                        // 30 percent move speed, which EnergyDrinkEffectRunOut removes after the
                        // same 9 seconds.
                        --gameBackpackItemInfos_Heal[2].itemCountOrAmmo;
                        human.RepeatHeal(10, 3);
                        humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(lastUseItemIndex, gameBackpackItemInfos_Heal[2].itemCountOrAmmo);
                        humanPlayerControl.gameItemButtonCenter.UpdateItemButtonReloading(6, 9);
                        humanProperty.AddMoveSpeedExtra(30);
                        Invoke("EnergyDrinkEffectRunOut", 9);
                    }
                    break;
                case GameItemName.Bandage:
                    if (isMine)
                    {
                        // Cancelling both pending heals first means only one heal timer can be
                        // pending, so a new press restarts the wait instead of stacking heals.
                        StartCoroutine(Healing());
                        CancelInvoke("UseBandage");
                        CancelInvoke("UseMedkit");
                        Invoke("UseBandage", 4);
                        healing_ProgressBarUI.SetPercent_Auto(4);
                    }
                    break;
                case GameItemName.Medkit:
                    if (isMine)
                    {
                        StartCoroutine(Healing());
                        CancelInvoke("UseBandage");
                        CancelInvoke("UseMedkit");
                        Invoke("UseMedkit", 7);
                        healing_ProgressBarUI.SetPercent_Auto(7);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Takes back exactly the 30 percent that UseItem added for the energy drink.
    /// </summary>
    void EnergyDrinkEffectRunOut()
    {
        humanProperty.RemoveMoveSpeedExtra(30);
    }

    /// <summary>
    /// isHealing turns true only after one frame, so Update does not check the cancel conditions in
    /// the same frame the item was used.
    /// </summary>
    IEnumerator Healing()
    {
        yield return null;

        isHealing = true;
    }

    /// <summary>
    /// Runs 4 seconds after a bandage press unless CancelHealing stopped it; only then is one
    /// bandage used up and 35 HP healed.
    /// </summary>
    void UseBandage()
    {
        if (isMine)
        {
            isHealing = false;
            --gameBackpackItemInfos_Heal[1].itemCountOrAmmo;
            humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(lastUseItemIndex, gameBackpackItemInfos_Heal[1].itemCountOrAmmo);
            human.Heal(35);
        }
    }

    /// <summary>
    /// Runs 7 seconds after a medkit press unless it was cancelled; only then is one medkit used up
    /// and 75 HP healed.
    /// </summary>
    void UseMedkit()
    {
        if (isMine)
        {
            isHealing = false;
            --gameBackpackItemInfos_Heal[0].itemCountOrAmmo;
            humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(lastUseItemIndex, gameBackpackItemInfos_Heal[0].itemCountOrAmmo);
            human.Heal(75);
        }
    }




    /// <summary>
    /// Starts a 7 second rescue on the owner and drives the local progress bar. When this character
    /// can act and has a nearest teammate, it tells that teammate's owner to show the same 7 second
    /// rescue from the current network time, so both clients count from the same start.
    /// </summary>
    public void Rescue()
    {
        if (isMine)
        {
            StartCoroutine(Rescuing());
            CancelInvoke("Rescued");
            Invoke("Rescued", 7);
            rescuing_ProgressBarUI.SetPercent_Auto(7);

            if (!human.isFellDown && !human.dead && human.humanActionTrigger.nearestTeammate != null)
            {
                human.humanActionTrigger.nearestTeammate.photonView.RPC("BeRescuing", human.humanActionTrigger.nearestTeammate.photonView.owner, 7f, (float)PhotonNetwork.time);
            }
        }
    }

    /// <summary>
    /// Sets the flag one frame late, like Healing, so Update cannot cancel the rescue in the frame
    /// it started.
    /// </summary>
    IEnumerator Rescuing()
    {
        yield return null;

        isRescuing = true;
    }

    /// <summary>
    /// Runs when the 7 second timer finishes, and sends BeRescued to every client, but only if this
    /// character is still up and a teammate is still nearest.
    /// </summary>
    void Rescued()
    {
        isRescuing = false;

        if (!human.isFellDown && !human.dead && human.humanActionTrigger.nearestTeammate != null)
        {
            human.humanActionTrigger.nearestTeammate.photonView.RPC("BeRescued", PhotonTargets.All);
        }
    }




    /// <summary>
    /// Does nothing for an empty slot. It reads the item's stats before clearing the slot and
    /// removes its skill, then drops the item in the world. Move speed is recomputed as the highest
    /// value among the remaining items and passed to RemoveProperty with the other stats.
    /// </summary>
    public void UnloadEquipment(int equipmentBackpackIndex)
    {
        if (equipments[equipmentBackpackIndex] != null)
        {
            // A random point in the unit circle is moved onto the ground plane (its y becomes z)
            // and scaled by 3, then by 3 again below, so the drop lands up to 9 units away at 1
            // unit above the character.
            Vector3 random_targetPosition = Random.insideUnitCircle;
            random_targetPosition.z = random_targetPosition.y;
            random_targetPosition.y = 0;

            random_targetPosition.x = random_targetPosition.x * 3;
            random_targetPosition.z = random_targetPosition.z * 3;

            int base_hp = equipments[equipmentBackpackIndex].base_hp;
            int base_weaponAtkPercent = equipments[equipmentBackpackIndex].base_weaponAtkPercent;
            int base_weaponReloadSpeedPercent = equipments[equipmentBackpackIndex].base_weaponReloadSpeedPercent;
            int base_weaponAccuracyPercent = equipments[equipmentBackpackIndex].base_weaponAccuracyPercent;
            int base_crit = equipments[equipmentBackpackIndex].base_crit;
            int base_critDamage = equipments[equipmentBackpackIndex].base_critDamage;
            int base_defensePercent = equipments[equipmentBackpackIndex].base_defensePercent;
            int base_viewPercent = equipments[equipmentBackpackIndex].base_viewPercent;
            int base_hitRatePercent = equipments[equipmentBackpackIndex].base_hitRatePercent;

            if (equipments[equipmentBackpackIndex].skillProprety.skillType != SkillType.None)
            {
                humanProperty.RemoveSkill(equipments[equipmentBackpackIndex].skillProprety);
            }
            equipments[equipmentBackpackIndex].GetComponent<GameItem>().SetPositionAndActive(transform.position + Vector3.up + random_targetPosition * 3);
            equipments[equipmentBackpackIndex] = null;

            int max_base_moveSpeedPercent = 0;
            for (int i = 0; i < equipments.Length; i++)
            {
                if (equipments[i] != null)
                {
                    if (equipments[i].base_moveSpeedPercent > max_base_moveSpeedPercent)
                    {
                        max_base_moveSpeedPercent = equipments[i].base_moveSpeedPercent;
                    }
                }
            }

            humanProperty.RemoveProperty(base_hp, base_weaponAtkPercent, base_weaponReloadSpeedPercent, base_weaponAccuracyPercent, base_crit, base_critDamage, base_defensePercent, max_base_moveSpeedPercent, base_viewPercent, base_hitRatePercent);

            if (photonView.isMine)
            {
                // Sends the position it already computed, so every client puts the dropped item at
                // the same spot.
                photonView.RPC("RPCUnloadEquipment", PhotonTargets.Others, transform.position + Vector3.up + random_targetPosition * 3, equipmentBackpackIndex);
            }
        }
    }

    /// <summary>
    /// Mirror of UnloadEquipment on other clients, using the sender's drop position. It assumes the
    /// slot is filled, which GetEquipment or RPCGetEquipment must have done earlier.
    /// </summary>
    [PunRPC]
    public void RPCUnloadEquipment(Vector3 position, int equipmentBackpackIndex)
    {
        int base_hp = equipments[equipmentBackpackIndex].base_hp;
        int base_weaponAtkPercent = equipments[equipmentBackpackIndex].base_weaponAtkPercent;
        int base_weaponReloadSpeedPercent = equipments[equipmentBackpackIndex].base_weaponReloadSpeedPercent;
        int base_weaponAccuracyPercent = equipments[equipmentBackpackIndex].base_weaponAccuracyPercent;
        int base_crit = equipments[equipmentBackpackIndex].base_crit;
        int base_critDamage = equipments[equipmentBackpackIndex].base_critDamage;
        int base_defensePercent = equipments[equipmentBackpackIndex].base_defensePercent;
        int base_viewPercent = equipments[equipmentBackpackIndex].base_viewPercent;
        int base_hitRatePercent = equipments[equipmentBackpackIndex].base_hitRatePercent;

        if (equipments[equipmentBackpackIndex].skillProprety.skillType != SkillType.None)
        {
            humanProperty.RemoveSkill(equipments[equipmentBackpackIndex].skillProprety);
        }
        equipments[equipmentBackpackIndex].GetComponent<GameItem>().SetPositionAndActive(position);
        equipments[equipmentBackpackIndex] = null;

        int max_base_moveSpeedPercent = 0;
        for (int i = 0; i < equipments.Length; i++)
        {
            if (equipments[i] != null)
            {
                if (equipments[i].base_moveSpeedPercent > max_base_moveSpeedPercent)
                {
                    max_base_moveSpeedPercent = equipments[i].base_moveSpeedPercent;
                }
            }
        }

        humanProperty.RemoveProperty(base_hp, base_weaponAtkPercent, base_weaponReloadSpeedPercent, base_weaponAccuracyPercent, base_crit, base_critDamage, base_defensePercent, max_base_moveSpeedPercent, base_viewPercent, base_hitRatePercent);
    }




    /// <summary>
    /// Skips empty slots and slots whose weapon has not been built yet.
    /// </summary>
    public void ReloadWeapon(int buttonIndex)
    {
        if (gameBackpackItemInfos_Weapon[buttonIndex].gameItemName != GameItemName.None && gameBackpackItemInfos_Weapon[buttonIndex].weapon != null)
        {
            gameBackpackItemInfos_Weapon[buttonIndex].weapon.Reload(buttonIndex);
        }
    }



    /// <summary>
    /// Drops ammo from a weapon slot. It throws the whole amount when unloadAll is set, and
    /// otherwise one batch: 2 for Shotgun and SniperRifle, 12 for AK47, 15 for GatlingGun and 1 for
    /// RPG and Grenade. If one batch would leave nothing, it throws all. For example, an AK47 with
    /// 30 drops 12 and keeps 18, while one with 10 gives 10 - 12 = -2 and drops all 10. A slot that
    /// ends at zero plays the throw-down effect and is cleared.
    /// </summary>
    public void UnloadWeapon(int buttonIndex, bool unloadAll)
    {
        if (gameBackpackItemInfos_Weapon[buttonIndex].gameItemName != GameItemName.None)
        {
            GameBackpackItemInfo throwDownInfo;
            throwDownInfo = new GameBackpackItemInfo();
            throwDownInfo.gameItemName = gameBackpackItemInfos_Weapon[buttonIndex].gameItemName;

            int weaponBandolierAmmunitionQuantity = 0;
            switch (throwDownInfo.gameItemName)
            {
                case GameItemName.Shotgun:
                    weaponBandolierAmmunitionQuantity = 2;
                    break;
                case GameItemName.AK47:
                    weaponBandolierAmmunitionQuantity = 12;
                    break;
                case GameItemName.GatlingGun:
                    weaponBandolierAmmunitionQuantity = 15;
                    break;
                case GameItemName.RPG:
                    weaponBandolierAmmunitionQuantity = 1;
                    break;
                case GameItemName.Grenade:
                    weaponBandolierAmmunitionQuantity = 1;
                    break;
                case GameItemName.SniperRifle:
                    weaponBandolierAmmunitionQuantity = 2;
                    break;
                default:
                    break;
            }

            if (unloadAll)
            {
                throwDownInfo.itemCountOrAmmo = gameBackpackItemInfos_Weapon[buttonIndex].itemCountOrAmmo;
            }
            else
            {
                if ((gameBackpackItemInfos_Weapon[buttonIndex].itemCountOrAmmo - weaponBandolierAmmunitionQuantity) <= 0)
                {
                    throwDownInfo.itemCountOrAmmo = gameBackpackItemInfos_Weapon[buttonIndex].itemCountOrAmmo;
                }
                else
                {
                    throwDownInfo.itemCountOrAmmo = weaponBandolierAmmunitionQuantity;
                }
            }

            // Pistol is not listed here, so its slot count and weapon ammo are never reduced by an
            // unload.
            switch (gameBackpackItemInfos_Weapon[buttonIndex].gameItemName)
            {
                case GameItemName.Shotgun:
                case GameItemName.AK47:
                case GameItemName.GatlingGun:
                case GameItemName.Grenade:
                case GameItemName.RPG:
                case GameItemName.SniperRifle:
                    Weapon weapon = gameBackpackItemInfos_Weapon[buttonIndex].weapon;
                    weapon.ownAmmunitionQuantity -= throwDownInfo.itemCountOrAmmo;
                    gameBackpackItemInfos_Weapon[buttonIndex].itemCountOrAmmo = gameBackpackItemInfos_Weapon[buttonIndex].weapon.ownAmmunitionQuantity;

                    // The bandolier amount is capped at the ammo that remains, so it can never be
                    // larger than what the weapon owns after the drop.
                    if (gameBackpackItemInfos_Weapon[buttonIndex].weapon.bandolierAmmunitionQuantity > gameBackpackItemInfos_Weapon[buttonIndex].weapon.ownAmmunitionQuantity)
                    {
                        gameBackpackItemInfos_Weapon[buttonIndex].weapon.bandolierAmmunitionQuantity = gameBackpackItemInfos_Weapon[buttonIndex].weapon.ownAmmunitionQuantity;
                    }
                    break;
                default:
                    break;
            }

            if (gameBackpackItemInfos_Weapon[buttonIndex].itemCountOrAmmo == 0)
            {
                // The effect goes first because ClearWeaponInfo replaces the slot and with it the
                // weapon reference that the effect needs.
                ThrowDownItemEffect(buttonIndex);
                ClearWeaponInfo(buttonIndex);
            }
            else
            {
                // This branch calls humanPlayerControl without an isMine guard, so it expects to
                // run on the owning client.
                humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(buttonIndex, gameBackpackItemInfos_Weapon[buttonIndex].weapon.ownAmmunitionQuantity, gameBackpackItemInfos_Weapon[buttonIndex].weapon.bandolierAmmunitionQuantity);
            }

            // Same ground-plane scatter as equipment, but scaled by 2 twice, so the drop lands up
            // to 4 units away.
            Vector3 random_targetPosition = Random.insideUnitCircle;
            random_targetPosition.z = random_targetPosition.y;
            random_targetPosition.y = 0;

            random_targetPosition.x = random_targetPosition.x * 2;
            random_targetPosition.z = random_targetPosition.z * 2;

            Vector3 instantiatePosition = transform.position + Vector3.up + random_targetPosition * 2;

            // The dropped amount gets the same per-type caps as pickups before it is spawned, and
            // Grenade and Pistol amounts are not capped. Nothing is spawned when zero was thrown.
            if (throwDownInfo.itemCountOrAmmo > 0)
            {
                switch (throwDownInfo.gameItemName)
                {
                    case GameItemName.Shotgun:
                        if (throwDownInfo.itemCountOrAmmo > 20)
                        {
                            throwDownInfo.itemCountOrAmmo = 20;
                        }
                        break;
                    case GameItemName.AK47:
                        if (throwDownInfo.itemCountOrAmmo > 120)
                        {
                            throwDownInfo.itemCountOrAmmo = 120;
                        }
                        break;
                    case GameItemName.GatlingGun:
                        if (throwDownInfo.itemCountOrAmmo > 150)
                        {
                            throwDownInfo.itemCountOrAmmo = 150;
                        }
                        break;
                    case GameItemName.RPG:
                        if (throwDownInfo.itemCountOrAmmo > 10)
                        {
                            throwDownInfo.itemCountOrAmmo = 10;
                        }
                        break;
                    case GameItemName.Grenade:
                        weaponBandolierAmmunitionQuantity = 1;
                        break;
                    case GameItemName.SniperRifle:
                        if (throwDownInfo.itemCountOrAmmo > 20)
                        {
                            throwDownInfo.itemCountOrAmmo = 20;
                        }
                        break;
                    default:
                        break;
                }

                InstantiateItem_Request((int)throwDownInfo.gameItemName, (int)throwDownInfo.itemCountOrAmmo, instantiatePosition);
            }
        }
    }



    /// <summary>
    /// Works like UnloadWeapon for the three healing slots, with a batch of one: one item per call,
    /// or all with unloadAll. Here buttonIndex is the heal slot index 0 to 2, not the button
    /// number. An empty slot does nothing, and a slot that reaches zero has its button cleared.
    /// </summary>
    public void UnloadHeal(int buttonIndex, bool unloadAll)
    {
        if (gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo != 0)
        {
            GameBackpackItemInfo throwDownInfo;
            throwDownInfo = new GameBackpackItemInfo();
            throwDownInfo.gameItemName = gameBackpackItemInfos_Heal[buttonIndex].gameItemName;

            int weaponBandolierAmmunitionQuantity = 0;
            switch (throwDownInfo.gameItemName)
            {
                case GameItemName.EnergyDrink:
                case GameItemName.Bandage:
                case GameItemName.Medkit:
                    weaponBandolierAmmunitionQuantity = 1;
                    break;
                default:
                    break;
            }

            if (unloadAll)
            {
                throwDownInfo.itemCountOrAmmo = gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo;
            }
            else
            {
                // The batch is 1 and the count is nonzero here, so this test is never true for a
                // positive count, and a single unload always throws exactly one item.
                if ((gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo - weaponBandolierAmmunitionQuantity) < 0)
                {
                    throwDownInfo.itemCountOrAmmo = gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo;
                }
                else
                {
                    throwDownInfo.itemCountOrAmmo = weaponBandolierAmmunitionQuantity;
                }
            }

            switch (gameBackpackItemInfos_Heal[buttonIndex].gameItemName)
            {
                case GameItemName.EnergyDrink:
                    gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo -= throwDownInfo.itemCountOrAmmo;
                    if (isMine)
                    {
                        humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(6, gameBackpackItemInfos_Heal[2].itemCountOrAmmo);
                    }
                    break;
                case GameItemName.Bandage:
                    gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo -= throwDownInfo.itemCountOrAmmo;
                    if (isMine)
                    {
                        humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(5, gameBackpackItemInfos_Heal[1].itemCountOrAmmo);
                    }
                    break;
                case GameItemName.Medkit:
                    gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo -= throwDownInfo.itemCountOrAmmo;
                    if (isMine)
                    {
                        humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(4, gameBackpackItemInfos_Heal[0].itemCountOrAmmo);
                    }
                    break;
                default:
                    break;
            }

            if (gameBackpackItemInfos_Heal[buttonIndex].itemCountOrAmmo == 0)
            {
                ClearHealInfo(buttonIndex);
            }

            Vector3 random_targetPosition = Random.insideUnitCircle;
            random_targetPosition.z = random_targetPosition.y;
            random_targetPosition.y = 0;

            random_targetPosition.x = random_targetPosition.x * 2;
            random_targetPosition.z = random_targetPosition.z * 2;

            Vector3 instantiatePosition = transform.position + Vector3.up + random_targetPosition * 2;

            InstantiateItem_Request((int)throwDownInfo.gameItemName, (int)throwDownInfo.itemCountOrAmmo, instantiatePosition);
        }
    }







    /// <summary>
    /// Only the master client creates world items. Other clients send it the request, and the
    /// master client handles its own requests directly.
    /// </summary>
    public void InstantiateItem_Request(int gameItemName, int itemCountOrAmmo, Vector3 instantiatePosition)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            photonView.RPC("InstantiateItem_MasterClient", PhotonTargets.MasterClient, gameItemName, itemCountOrAmmo, instantiatePosition);
        }
        else
        {
            InstantiateItem_MasterClient(gameItemName, itemCountOrAmmo, instantiatePosition);
        }
    }

    /// <summary>
    /// Creates and initializes the item locally, then sends its id to every other client so all
    /// copies of the item share one identity.
    /// </summary>
    [PunRPC]
    public void InstantiateItem_MasterClient(int gameItemName, int itemCountOrAmmo, Vector3 instantiatePosition)
    {
        GameCamera gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();

        GameItem gameItem = human.createManager.InstantiateItem((GameItemName)gameItemName, instantiatePosition);
        gameItem.Initialized(itemCountOrAmmo, gameCamera);

        // The name is read back from the created item, not from the request.
        photonView.RPC("InstantiateItem_Clinet", PhotonTargets.Others, gameItem.id, (int)gameItem.gameItemName, itemCountOrAmmo, instantiatePosition);
    }

    /// <summary>
    /// Builds the item with the id the master client assigned, instead of allocating a new one, so
    /// later lookups by id agree across clients.
    /// </summary>
    [PunRPC]
    public void InstantiateItem_Clinet(int gameItemId, int gameItemName, int itemCountOrAmmo, Vector3 instantiatePosition)
    {
        GameCamera gameCamera = GameObject.FindWithTag("GameCamera").GetComponent<GameCamera>();

        GameItem gameItem = human.createManager.InstantiateItem(gameItemId, (GameItemName)gameItemName, instantiatePosition);
        gameItem.Initialized(itemCountOrAmmo, gameCamera);
    }






    /// <summary>
    /// Adds a ThrowDownItemEffect to the slot's weapon object and passes it that weapon's mesh
    /// renderers. The owner relays it to the other clients, which run it without sending it on,
    /// because their photonView is not theirs.
    /// </summary>
    [PunRPC]
    public void ThrowDownItemEffect(int index)
    {
        gameBackpackItemInfos_Weapon[index].weapon.gameObject.AddComponent<ThrowDownItemEffect>().ThrowDown(gameBackpackItemInfos_Weapon[index].weapon.myMeshRenderers);

        if (photonView.isMine)
        {
            photonView.RPC("ThrowDownItemEffect", PhotonTargets.Others, index);
        }
    }

    /// <summary>
    /// Resets the slot to a default GameBackpackItemInfo and clears its button on the owner, then
    /// relays the reset to the other clients in the same way.
    /// </summary>
    [PunRPC]
    public void ClearWeaponInfo(int itemIndex)
    {
        gameBackpackItemInfos_Weapon[itemIndex] = new GameBackpackItemInfo();

        if (isMine)
        {
            humanPlayerControl.gameItemButtonCenter.UpdateItemButtonSprite(itemIndex, gameBackpackItemInfos_Weapon[itemIndex].gameItemName);
            humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(itemIndex, 0);
        }

        if (photonView.isMine)
        {
            photonView.RPC("ClearWeaponInfo", PhotonTargets.Others, itemIndex);
        }
    }

    /// <summary>
    /// Only zeroes button itemIndex + 4 and relays; the slot's stored name and count are left as
    /// they are.
    /// </summary>
    [PunRPC]
    public void ClearHealInfo(int itemIndex)
    {
        if (isMine)
        {
            humanPlayerControl.gameItemButtonCenter.UpdateItemButtonCount(itemIndex + 4, 0);
        }

        if (photonView.isMine)
        {
            photonView.RPC("ClearHealInfo", PhotonTargets.Others, itemIndex);
        }
    }



    /// <summary>
    /// Runs only on the owner. It drops every piece of equipment, then weapon slots 1 to 3 in full,
    /// starting at 1 so slot 0 is kept, and then every healing slot in full.
    /// </summary>
    public void UnloadAll()
    {
        if (photonView.isMine)
        {
            for (int i = 0; i < equipments.Length; i++)
            {
                UnloadEquipment(i);
            }

            for (int i = 1; i < gameBackpackItemInfos_Weapon.Length; i++)
            {
                UnloadWeapon(i, true);
            }

            for (int i = 0; i < gameBackpackItemInfos_Heal.Length; i++)
            {
                UnloadHeal(i, true);
            }
        }
    }



    /// <summary>
    /// The item count is untouched, because the count only drops inside UseBandage or UseMedkit,
    /// and those are cancelled here.
    /// </summary>
    public void CancelHealing()
    {
        isHealing = false;
        CancelInvoke("UseBandage");
        CancelInvoke("UseMedkit");

        healing_ProgressBarUI.Close();
    }

    /// <summary>
    /// Stops the local rescue and closes its bar, and tells the nearest teammate's owner to stop
    /// too, under the same conditions Rescue used when it started.
    /// </summary>
    public void CancelRescuing()
    {
        isRescuing = false;
        CancelInvoke("Rescued");

        rescuing_ProgressBarUI.Close();

        if (!human.isFellDown && !human.dead && human.humanActionTrigger.nearestTeammate != null)
        {
            human.humanActionTrigger.nearestTeammate.photonView.RPC("CancelRescuing", human.humanActionTrigger.nearestTeammate.photonView.owner);
        }
    }

    /// <summary>
    /// Runs only on the owner, since Awake disables this component elsewhere. Touching an item
    /// button or the joystick, dying or falling down cancels a pending heal or rescue. A rescue is
    /// also cancelled once the teammate is gone, dead or no longer down.
    /// </summary>
    void Update()
    {
        if (isHealing)
        {
            if (human.dead || human.isFellDown || humanPlayerControl.gameItemButtonCenter.isTouching || humanPlayerControl.mobileController.isTouchingJoystick)
            {
                CancelHealing();
            }
        }

        if (isRescuing)
        {
            if (human.dead || human.isFellDown || humanPlayerControl.gameItemButtonCenter.isTouching || humanPlayerControl.mobileController.isTouchingJoystick || human.humanActionTrigger.nearestTeammate == null || human.humanActionTrigger.nearestTeammate.dead || !human.humanActionTrigger.nearestTeammate.isFellDown)
            {
                CancelRescuing();
            }
        }
    }
}
