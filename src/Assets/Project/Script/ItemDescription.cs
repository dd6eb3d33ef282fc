/*
 * Builds a floating text label for a pickup or vehicle. Each Initialized overload clones the label
 * prefab at height above this object and parents it under the ItemDescriptionRoot object. It then
 * composes the text with label markup tags and leaves the label hidden until Show. The text is
 * English when Localization.language is exactly "English" and Chinese for any other value. Only
 * the vehicle overload makes the label follow this object each frame; for items, the caller moves
 * it with UpdatePosition. UpdatePosition and DestroyUI need a prior Initialized call, while Show
 * and Hide do nothing before one.
 */
using UnityEngine;
public class ItemDescription : MonoBehaviour 
{
    /// <summary>
    /// Prefab cloned by every Initialized call. nowItemDescriptionUI holds the latest clone, so
    /// after repeated Initialized calls only the newest label is reached by Show, Hide and
    /// DestroyUI.
    /// </summary>
    [SerializeField]
    private ItemDescriptionUI itemDescriptionUI;
    private ItemDescriptionUI nowItemDescriptionUI;
    /// <summary>
    /// Vertical offset in world units between this object and its label.
    /// </summary>
    [SerializeField]
    private float height;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="gameItemName">物品名称</param>
    public void Initialized(GameItemName gameItemName)
    {
        // Instantiating a component clones its whole GameObject and returns the copy's
        // ItemDescriptionUI, placed at this object's position plus height and given its rotation.
        nowItemDescriptionUI = Instantiate(itemDescriptionUI, transform.position + Vector3.up * height, transform.rotation) as ItemDescriptionUI;
        // Assigning parent keeps the world position, so the clone stays above this object; scale
        // and angles are then set relative to the root.
        nowItemDescriptionUI.transform.parent = GameObject.FindWithTag("ItemDescriptionRoot").transform;
        // Resetting to one makes the label inherit the root's scale rather than keep the local
        // scale adjusted during reparenting.
        nowItemDescriptionUI.transform.localScale = Vector3.one;
        // The same tilt is used in all three overloads, so item and vehicle labels face the same
        // way.
        nowItemDescriptionUI.transform.localEulerAngles = new Vector3(45, 45, 0);
        // GetGameItemName returns the name already wrapped in bold, so no further markup is needed
        // here.
        string str = string.Empty;
        str += GetGameItemName(gameItemName);
        nowItemDescriptionUI.SetText(str);

        // The label is fully built, then hidden; nothing appears until Show is called.
        Hide();
    }

    /// <summary>
    /// The text is the name block, then a line of nonzero base stats, then the passive skill line
    /// if the equipment has one.
    /// </summary>
    public void Initialized(GameItemName gameItemName, Equipment equipment)
    {
        nowItemDescriptionUI = Instantiate(itemDescriptionUI, transform.position + Vector3.up * height, transform.rotation) as ItemDescriptionUI;
        nowItemDescriptionUI.transform.parent = GameObject.FindWithTag("ItemDescriptionRoot").transform;
        nowItemDescriptionUI.transform.localScale = Vector3.one;
        nowItemDescriptionUI.transform.localEulerAngles = new Vector3(45, 45, 0);
        string str = string.Empty;
        str += GetGameItemName(gameItemName);
        // Base stats begin on a new line right after the name block.
        str += GetEquipmentBaseProperty(equipment);
        // Appended last; it adds nothing when the skill type is None.
        str += GetEquipmentSkill(equipment);
        nowItemDescriptionUI.SetText(str);

        Hide();
    }

    /// <summary>
    /// Vehicle variant: the text comes from GetCarInfo instead of GetGameItemName.
    /// </summary>
    public void Initialized(CarType carType)
    {
        nowItemDescriptionUI = Instantiate(itemDescriptionUI, transform.position + Vector3.up * height, transform.rotation) as ItemDescriptionUI;
        nowItemDescriptionUI.transform.parent = GameObject.FindWithTag("ItemDescriptionRoot").transform;
        nowItemDescriptionUI.transform.localScale = Vector3.one;
        nowItemDescriptionUI.transform.localEulerAngles = new Vector3(45, 45, 0);
        // FollowTarget makes ItemDescriptionUI.Update reposition the label every frame, so vehicle
        // labels need no UpdatePosition calls.
        nowItemDescriptionUI.FollowTarget(transform, height);
        string str = GetCarInfo(carType);
        nowItemDescriptionUI.SetText(str);
        Hide();
    }

    /// <summary>
    /// Needed only for labels that do not follow their target. It throws if Initialized has not
    /// run.
    /// </summary>
    public void UpdatePosition()
    {
        nowItemDescriptionUI.transform.position = transform.position + Vector3.up * height;
    }

    /// <summary>
    /// size becomes the label's uniform local scale through SetSize; for example, 0.5 halves it.
    /// </summary>
    public void Show(float size)
    {
        if(nowItemDescriptionUI != null)
        {
            nowItemDescriptionUI.gameObject.SetActive(true);
            // Size is applied on every Show, so callers can change it between calls.
            nowItemDescriptionUI.SetSize(size);
        }
    }

    /// <summary>
    /// Does nothing before Initialized. Initialized calls it last so fresh labels start hidden.
    /// </summary>
    public void Hide()
    {
        if (nowItemDescriptionUI != null)
            nowItemDescriptionUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the current label. Without a prior Initialized call, nowItemDescriptionUI is null
    /// and this throws.
    /// </summary>
    public void DestroyUI()
    {
        Destroy(nowItemDescriptionUI.gameObject);
    }


    //得到装备技能
    private string GetEquipmentSkill(Equipment equipment)
    {
        if (equipment.skillProprety.skillType == SkillType.None)
            return string.Empty;

        // The skill line starts on its own line in italics, after the base-stat line in the
        // equipment overload.
        string str = "\n[i]";

        // Any language value other than "English", null included, takes the Chinese default.
        switch (Localization.language)
        {
            case "English":
                str += "Passive：";
                break;
            default:
                str += "被动技能：";
                break;
        }


        // Skill types other than Poison and Ice match no case, leaving only the label.
        switch(equipment.skillProprety.skillType)
        {
            case SkillType.Poison:
                switch(Localization.language)
                {
                    case "English":
                        // For damage 5 the English text reads "loss 5 every 2 seconds for 10
                        // seconds". The interval and duration are fixed text, not read from the
                        // skill.
                        str += "[FF00EDFF]Weapons with poison(loss " + equipment.skillProprety.damage + " every 2 seconds for 10 seconds)";
                        break;
                    default:
                        str += "[FF00EDFF]武器使敌人每2秒损失" + equipment.skillProprety.damage + "点生命值，持续10秒";
                        break;
                }
                break;

            case SkillType.Ice:
                switch (Localization.language)
                {
                    case "English":
                        // slowDonwPercent is shown as given; 20 reads as "loss 20 % move speed".
                        str += "[FFB900FF]Weapons with Ice(loss " + equipment.skillProprety.slowDonwPercent + " % move speed,lasts 3 seconds)";
                        break;
                    default:
                        // The Chinese Ice text also states a 5% floor on move speed, which the
                        // English text does not mention.
                        str += "[FFB900FF]武器使敌人降低" + equipment.skillProprety.slowDonwPercent + "%移动速度，最低降到5%，持续3秒";
                        break;
                }
                break;
        }

        return str;
    }

    //得到装备基础属性
    private string GetEquipmentBaseProperty(Equipment equipment)
    {
        // The newline, [i] and [ffffff] tags start an italic white line below the name.
        string str = "\n[i][ffffff]";
        // For example, in English base_hp 20 and base_crit 5 give "HP+20  Crit+5%  ".
        if(equipment.base_hp != 0)
        {
            switch (Localization.language)
            {
                case "English":
                    str += "HP+" + equipment.base_hp;
                    str += "  ";
                    break;
                default:
                    str += "生命值+" + equipment.base_hp;
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_weaponAtkPercent != 0)
        {
            switch(Localization.language)
            {
                case "English":
                    // The vehicle bonus is shown as double the stored value: 10 appears as +10% to
                    // people and +20% to vehicles.
                    str += "Weapon Damage to People+" + equipment.base_weaponAtkPercent + "%, to Vehicles+" + equipment.base_weaponAtkPercent * 2 + "%";
                    str += "  ";
                    break;
                default:
                    str += "武器对人伤害+" + equipment.base_weaponAtkPercent + "%，对载具伤害+" + equipment.base_weaponAtkPercent * 2 + "%";
                    str += "  ";
                    break;
            }
        }
        // Reload speed, accuracy, crit, crit damage, move speed, view and hit rate follow the same
        // pattern: value, then a percent sign.
        if(equipment.base_weaponReloadSpeedPercent != 0)
        {
            switch(Localization.language)
            {
                case "English":
                    str += "Weapon Reload Speed+" + equipment.base_weaponReloadSpeedPercent + "%";
                    str += "  ";
                    break;
                default:
                    str += "武器装填速度+" + equipment.base_weaponReloadSpeedPercent + "%";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_weaponAccuracyPercent != 0)
        {
            switch(Localization.language)
            {
                case "English":
                    str += "Weapon Accuracy+" + equipment.base_weaponAccuracyPercent + "%";
                    str += "  ";
                    break;
                default:
                    str += "武器精准度+" + equipment.base_weaponAccuracyPercent + "%";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_crit != 0)
        {
            switch(Localization.language)
            {
                case "English":
                    str += "Crit+" + equipment.base_crit + "%";
                    str += "  ";
                    break;
                default:
                    str += "暴击率+" + equipment.base_crit + "%";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_critDamage != 0)
        {
            switch (Localization.language)
            {
                case "English":
                    str += "Crit Damage+" + equipment.base_critDamage + "%";
                    str += "  ";
                    break;
                default:
                    str += "暴击伤害+" + equipment.base_critDamage + "%";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_defensePercent != 0)
        {
            switch (Localization.language)
            {
                case "English":
                    // Reduction is written with a minus sign before the value; for example, 8
                    // shows as "Damage Reduction-8%".
                    str += "Damage Reduction-" + equipment.base_defensePercent + "%";
                    str += "  ";
                    break;
                default:
                    str += "受到伤害减少-" + equipment.base_defensePercent + "%";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_moveSpeedPercent != 0)
        {
            switch (Localization.language)
            {
                case "English":
                    str += "Move Speed+" + equipment.base_moveSpeedPercent + "%";
                    str += "  ";
                    break;
                default:
                    // Only the Chinese text adds a note that the move-speed bonus does not stack.
                    str += "移动速度+" + equipment.base_moveSpeedPercent + "%(不可叠加)";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_viewPercent != 0)
        {
            switch (Localization.language)
            {
                case "English":
                    str += "View+" + equipment.base_viewPercent + "%";
                    str += "  ";
                    break;
                default:
                    str += "可视距离+" + equipment.base_viewPercent + "%";
                    str += "  ";
                    break;
            }
        }
        if(equipment.base_hitRatePercent != 0)
        {
            switch (Localization.language)
            {
                case "English":
                    str += "Hit Rate+" + equipment.base_hitRatePercent + "%";
                    str += "  ";
                    break;
                default:
                    str += "命中率+" + equipment.base_hitRatePercent + "%";
                    str += "  ";
                    break;
            }
        }

        // The two spaces after the last stat are kept in the returned text.
        return str;
    }

    //获得物品名称
    private string GetGameItemName(GameItemName gameItemName)
    {
        string str = "[b]";

        // Covers consumables, weapons, level 1 to 3 caps, clothing and shoes, and weapon
        // attachments and bullet types.
        switch (gameItemName)
        {
            case GameItemName.EnergyDrink:
                switch (Localization.language)
                {
                    case "English":
                        str += "Energy Drink";
                        break;
                    default:
                        // This and the other descriptive Chinese entries already contain [/b], so
                        // the final [/b] below becomes a second closing tag.
                        str += "能量饮料[/b][i]\n每秒恢复3%生命值，移动速度提高30%，持续10秒";
                        break;
                }
                break;
            case GameItemName.Bandage:
                switch (Localization.language)
                {
                    case "English":
                        str += "Bandage";
                        break;
                    default:
                        str += "绷带[/b][i]\n恢复35%生命值，需要包扎4秒";
                        break;
                }
                break;
            case GameItemName.Medkit:
                switch (Localization.language)
                {
                    case "English":
                        str += "Medkit";
                        break;
                    default:
                        str += "医药包[/b][i]\n恢复75%生命值，需要治疗7秒";
                        break;
                }
                break;
            case GameItemName.Shotgun:
                switch (Localization.language)
                {
                    case "English":
                        str += "Shotgun";
                        break;
                    default:
                        // Weapon figures here are fixed text, not read from any weapon data.
                        str += "霰弹枪[/b][i]\n武器攻击力：12\n弹夹容量2发\n装填4秒\n命中率50%";
                        break;
                }
                break;
            case GameItemName.AK47:
                switch (Localization.language)
                {
                    case "English":
                        str += "AK47";
                        break;
                    default:
                        str += "AK47[/b][i]\n武器攻击力：14\n弹夹容量12发\n装填5秒\n命中率75%";
                        break;
                }
                break;
            case GameItemName.GatlingGun:
                switch (Localization.language)
                {
                    case "English":
                        str += "MachineGun";
                        break;
                    default:
                        str += "加特林[/b][i]\n武器攻击力：10\n弹夹容量15发\n装填10秒\n命中率35%";
                        break;
                }
                break;
            case GameItemName.RPG:
                switch (Localization.language)
                {
                    case "English":
                        str += "RPG";
                        break;
                    default:
                        str += "火箭发射器[/b][i]\n武器攻击力：47\n弹夹容量1发\n装填5秒\n命中率60%";
                        break;
                }
                break;
            case GameItemName.Grenade:
                switch (Localization.language)
                {
                    case "English":
                        str += "Grenade";
                        break;
                    default:
                        // From here on, the Chinese entries, like every English one, are a name
                        // only.
                        str += "手榴弹";
                        break;
                }
                break;
            case GameItemName.SniperRifle:
                switch (Localization.language)
                {
                    case "English":
                        str += "SniperRifle";
                        break;
                    default:
                        str += "狙击步枪[/b][i]\n武器攻击力：47\n弹夹容量1发\n装填3秒\n命中率80%";
                        break;
                }
                break;
            // Equipment names carry only level and type; their stats come from
            // GetEquipmentBaseProperty in the equipment overload.
            case GameItemName.Lv1_Cap:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv1 Cap";
                        break;
                    default:
                        str += "Lv1 帽子";
                        break;
                }
                break;
            case GameItemName.Lv2_Cap:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv2 Cap";
                        break;
                    default:
                        str += "Lv2 帽子";
                        break;
                }
                break;
            case GameItemName.Lv3_Cap:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv3 Cap";
                        break;
                    default:
                        str += "Lv3 帽子";
                        break;
                }
                break;
            case GameItemName.Lv1_Clothing:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv1 Clothing";
                        break;
                    default:
                        str += "Lv1 防弹衣";
                        break;
                }
                break;
            case GameItemName.Lv2_Clothing:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv2 Clothing";
                        break;
                    default:
                        str += "Lv2 防弹衣";
                        break;
                }
                break;
            case GameItemName.Lv3_Clothing:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv3 Clothing";
                        break;
                    default:
                        str += "Lv3 防弹衣";
                        break;
                }
                break;
            case GameItemName.Lv1_Shoes:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv1 Shoes";
                        break;
                    default:
                        str += "Lv1 鞋子";
                        break;
                }
                break;
            case GameItemName.Lv2_Shoes:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv2 Shoes";
                        break;
                    default:
                        str += "Lv2 鞋子";
                        break;
                }
                break;
            case GameItemName.Lv3_Shoes:
                switch (Localization.language)
                {
                    case "English":
                        str += "Lv3 Shoes";
                        break;
                    default:
                        str += "Lv3 鞋子";
                        break;
                }
                break;
            case GameItemName.ArmourPiercingBullets:
                switch (Localization.language)
                {
                    case "English":
                        str += "Armour-Piercing Bullets";
                        break;
                    default:
                        str += "穿甲子弹";
                        break;
                }
                break;
            case GameItemName.ElectricShockBullets:
                switch (Localization.language)
                {
                    case "English":
                        str += "Electric Shock Bullets";
                        break;
                    default:
                        str += "电击子弹";
                        break;
                }
                break;
            case GameItemName.GunGrip:
                switch (Localization.language)
                {
                    case "English":
                        str += "Gun Grip";
                        break;
                    default:
                        str += "垂直前握把";
                        break;
                }
                break;
            case GameItemName.GunSight:
                switch (Localization.language)
                {
                    case "English":
                        str += "Gun Sight";
                        break;
                    default:
                        str += "瞄准镜";
                        break;
                }
                break;
            case GameItemName.GunStock:
                switch (Localization.language)
                {
                    case "English":
                        str += "Gun Stock";
                        break;
                    default:
                        str += "战术枪托";
                        break;
                }
                break;
            case GameItemName.MercuryBullets:
                switch (Localization.language)
                {
                    case "English":
                        str += "Mercury Bullets";
                        break;
                    default:
                        str += "水银子弹";
                        break;
                }
                break;
            case GameItemName.TacticalGloves:
                switch (Localization.language)
                {
                    case "English":
                        str += "Tactical Gloves";
                        break;
                    default:
                        str += "战术手套";
                        break;
                }
                break;
            case GameItemName.Telescope:
                switch (Localization.language)
                {
                    case "English":
                        str += "Telescope";
                        break;
                    default:
                        str += "望远镜";
                        break;
                }
                break;
        }

        // Added to every result, so English gives, for example, "[b]Shotgun[/b]".
        str += "[/b]";
        return str;
    }


    //获得载具信息
    private string GetCarInfo(CarType carType)
    {
        string str = "[b]";

        switch(carType)
        {
            case CarType.Small4x4:
                switch(Localization.language)
                {
                    case "English":
                        // Both languages give the same figures, which are written into the text
                        // rather than read from the vehicle.
                        str += "Small 4x4[/b][i]\nHP 100, Max Speed 46km/h, Seats 2";
                        break;
                    default:
                        str += "小型四驱车[/b][i]\n生命值100，最大时速46km/h，核载2人";
                        break;
                }
                break;
            case CarType.Troop:
                switch(Localization.language)
                {
                    case "English":
                        str += "Military Humvee[/b][i]\nHP 150, Max Speed 60km/h, Seats 4";
                        break;
                    default:
                        str += "军用悍马[/b][i]\n生命值150，最大时速60km/h，核载4人";
                        break;
                }
                break;
            case CarType.Hovercraft:
                switch(Localization.language)
                {
                    case "English":
                        str += "Hovercraft[/b][i]\nHP 150, Max Speed 46km/h, Seats 4";
                        break;
                    default:
                        str += "气垫船[/b][i]\n生命值150，最大时速46km/h，核载4人";
                        break;
                }
                break;
        }


        // Bold was already closed after the name, so this tag follows the italic stats line.
        str += "[/b]";
        return str;
    }
}
