/*
 * Fills an NGUI backpack detail panel for one Equipment. The panel shows an icon sprite named
 * after the item enum, a bold localized item name, and a property line. The property line is the
 * base stats text followed by the passive skill text. Each text choice tests only whether
 * Localization.language is "English"; any other language gets the Chinese strings. Close hides the
 * panel root again.
 */
using UnityEngine;

public class EquipmentBackpackUI : MonoBehaviour
{
    public int equipmentbackpackIndex;

    [SerializeField]
    private GameObject root;
    [SerializeField]
    private UISprite equipmentTexture_UISprite;
    [SerializeField]
    private UILabel equipmentName_UILabel;
    [SerializeField]
    private UILabel equipmentProperty_UILabel;

    public void SetEquipmentBackpackUI(Equipment equipment)
    {
        // Reactivates the panel root that Close deactivated, so the method can be called again
        // after Close.
        root.SetActive(true);

        // The icon sprite is looked up by the exact enum member name, so the atlas needs a sprite
        // with that name for each item.
        equipmentTexture_UISprite.spriteName = equipment.gameItemName.ToString();

        equipmentName_UILabel.text = GetGameItemName(equipment.gameItemName);

        string str = string.Empty;
        // The base stats come first and end with two spaces, which separate them from the skill
        // text appended right after.
        str += GetEquipmentBaseProperty(equipment);
        str += GetEquipmentSkill(equipment);
        equipmentProperty_UILabel.text = str;
    }

    public void Close()
    {
        root.SetActive(false);
    }

    /// <summary>
    /// 获得装备技能字符
    /// </summary>
    /// <returns>The equipment skill.</returns>
    /// <param name="equipment">装备</param>
    private string GetEquipmentSkill(Equipment equipment)
    {
        // An equipment piece with no skill adds nothing to the property line.
        if (equipment.skillProprety.skillType == SkillType.None)
        {
            return string.Empty;
        }
        else
        {
            // Every skill line starts with the NGUI italic tag and a localized passive label; the
            // damage or slow value is read from skillProprety.
            string skillStr = "[i]";
            if (Localization.language == "English")
            {
                skillStr += "Passive：";
            }
            else
            {
                skillStr += "被动技能：";
            }
            // Only Poison and Ice add a description; for any other non-None skill type, only the
            // italic tag and label are returned.
            switch (equipment.skillProprety.skillType)
            {
                case SkillType.Poison:
                    if (Localization.language == "English")
                    {
                        // The eight-digit bracket code is an NGUI colour tag, applied to the rest
                        // of the label.
                        skillStr += "[FF00EDFF]Weapons with poison(loss " + equipment.skillProprety.damage + " every 2 seconds for 10 seconds)";
                    }
                    else
                    {
                        skillStr += "[FF00EDFF]武器使敌人每2秒损失" + equipment.skillProprety.damage + "点生命值，持续10秒";
                    }
                    break;
                case SkillType.Ice:
                    if (Localization.language == "English")
                    {
                        // The English Ice text mentions only the percentage and duration, while
                        // the Chinese text also states a minimum speed of 5%.
                        skillStr += "[FFB900FF]Weapons with Ice(loss " + equipment.skillProprety.slowDonwPercent + " % move speed,lasts 3 seconds)";
                    }
                    else
                    {
                        skillStr += "[FFB900FF]武器使敌人降低" + equipment.skillProprety.slowDonwPercent + "%移动速度，最低降到5%，持续3秒";
                    }
                    break;
            }

            return skillStr;
        }
    }

    /// <summary>
    /// 获得装备基础属性字符
    /// </summary>
    /// <returns>The equipment base property.</returns>
    /// <param name="equipment">装备.</param>
    private string GetEquipmentBaseProperty(Equipment equipment)
    {
        // Opens with italic and colour tags even when every stat is zero, in which case the method
        // returns just these tags.
        string proStr = "[i][ffffff]";
        // Each stat is listed only when it is non-zero; every listed entry ends with two spaces,
        // so the returned text has trailing spaces.
        if (equipment.base_hp != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "HP+" + equipment.base_hp;
                proStr += "  ";
            }
            else
            {
                proStr += "生命值+" + equipment.base_hp;
                proStr += "  ";
            }
        }

        // The percentage stats print the raw stored number followed by a percent sign; no scaling
        // is done here.
        if (equipment.base_weaponAtkPercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Weapon ATK+" + equipment.base_weaponAtkPercent + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "武器攻击力+" + equipment.base_weaponAtkPercent + "%";
                proStr += "  ";
            }
        }

        if (equipment.base_weaponReloadSpeedPercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Weapon Reload Speed+" + equipment.base_weaponReloadSpeedPercent + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "武器装填速度+" + equipment.base_weaponReloadSpeedPercent + "%";
                proStr += "  ";
            }
        }

        if (equipment.base_weaponAccuracyPercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Weapon Accuracy+" + equipment.base_weaponAccuracyPercent + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "武器精准度+" + equipment.base_weaponAccuracyPercent + "%";
                proStr += "  ";
            }
        }

        if (equipment.base_crit != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Crit+" + equipment.base_crit + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "暴击率+" + equipment.base_crit + "%";
                proStr += "  ";
            }
        }

        if (equipment.base_critDamage != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Crit Damage+" + equipment.base_critDamage + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "暴击伤害+" + equipment.base_critDamage + "%";
                proStr += "  ";
            }
        }

        // Defense is the one stat printed with a minus sign, because it is shown as a reduction in
        // damage taken.
        if (equipment.base_defensePercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Damage Reduction-" + equipment.base_defensePercent + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "受到伤害减少-" + equipment.base_defensePercent + "%";
                proStr += "  ";
            }
        }

        if (equipment.base_moveSpeedPercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Move Speed+" + equipment.base_moveSpeedPercent + "%";
                proStr += "  ";
            }
            else
            {
                // Only the Chinese text adds a note that the move speed bonus does not stack; the
                // English text has no such note.
                proStr += "移动速度+" + equipment.base_moveSpeedPercent + "%(不可叠加)";
                proStr += "  ";
            }
        }

        // View and hit rate follow the same pattern: shown only when non-zero, as a plus value
        // with a percent sign.
        if (equipment.base_viewPercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "View+" + equipment.base_viewPercent + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "可视距离+" + equipment.base_viewPercent + "%";
                proStr += "  ";
            }
        }

        if (equipment.base_hitRatePercent != 0)
        {
            if (Localization.language == "English")
            {
                proStr += "Hit Rate+" + equipment.base_hitRatePercent + "%";
                proStr += "  ";
            }
            else
            {
                proStr += "命中率+" + equipment.base_hitRatePercent + "%";
                proStr += "  ";
            }
        }

        return proStr;
    }

    /// <summary>
    /// 获得装备名字
    /// </summary>
    /// <returns>The game item name.</returns>
    /// <param name="gameItemName">物品</param>
    private string GetGameItemName(GameItemName gameItemName)
    {
        // Every name is wrapped in NGUI bold tags, opened here and closed after the switch.
        string gameItemNameStr = "[b]";

        // An enum value with no case here returns only the bold tags with nothing inside them.
        switch (gameItemName)
        {
            case GameItemName.EnergyDrink:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Energy Drink";
                }
                else
                {
                    gameItemNameStr += "能量饮料";
                }
                break;
            case GameItemName.Bandage:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Bandage";
                }
                else
                {
                    gameItemNameStr += "绷带";
                }
                break;
            case GameItemName.Medkit:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Medkit";
                }
                else
                {
                    gameItemNameStr += "医药包";
                }
                break;
            case GameItemName.Shotgun:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Shotgun";
                }
                else
                {
                    gameItemNameStr += "霰弹枪";
                }
                break;
            // The AK47 name is the same in both languages.
            case GameItemName.AK47:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "AK47";
                }
                else
                {
                    gameItemNameStr += "AK47";
                }
                break;
            // The GatlingGun item is shown as MachineGun in English.
            case GameItemName.GatlingGun:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "MachineGun";
                }
                else
                {
                    gameItemNameStr += "重机枪";
                }
                break;
            case GameItemName.RPG:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "RPG";
                }
                else
                {
                    gameItemNameStr += "火箭发射器";
                }
                break;
            case GameItemName.Grenade:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Grenade";
                }
                else
                {
                    gameItemNameStr += "手榴弹";
                }
                break;
            case GameItemName.SniperRifle:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "SniperRifle";
                }
                else
                {
                    gameItemNameStr += "狙击枪";
                }
                break;

            // Cap, clothing and shoe entries keep the level prefix unchanged in both languages and
            // translate only the item word.
            case GameItemName.Lv1_Cap:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv1 Cap";
                }
                else
                {
                    gameItemNameStr += "Lv1 帽子";
                }
                break;
            case GameItemName.Lv2_Cap:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv2 Cap";
                }
                else
                {
                    gameItemNameStr += "Lv2 帽子";
                }
                break;
            case GameItemName.Lv3_Cap:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv3 Cap";
                }
                else
                {
                    gameItemNameStr += "Lv3 帽子";
                }
                break;
            case GameItemName.Lv1_Clothing:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv1 Clothing";
                }
                else
                {
                    gameItemNameStr += "Lv1 防弹衣";
                }
                break;
            case GameItemName.Lv2_Clothing:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv2 Clothing";
                }
                else
                {
                    gameItemNameStr += "Lv2 防弹衣";
                }
                break;
            case GameItemName.Lv3_Clothing:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv3 Clothing";
                }
                else
                {
                    gameItemNameStr += "Lv3 防弹衣";
                }
                break;
            case GameItemName.Lv1_Shoes:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv1 Shoes";
                }
                else
                {
                    gameItemNameStr += "Lv1 鞋子";
                }
                break;
            case GameItemName.Lv2_Shoes:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv2 Shoes";
                }
                else
                {
                    gameItemNameStr += "Lv2 鞋子";
                }
                break;
            case GameItemName.Lv3_Shoes:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Lv3 Shoes";
                }
                else
                {
                    gameItemNameStr += "Lv3 鞋子";
                }
                break;
            // The attachment and ammunition items follow the same pattern: one fixed English name
            // and one fixed Chinese name.
            case GameItemName.ArmourPiercingBullets:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Armour-Piercing Bullets";
                }
                else
                {
                    gameItemNameStr += "穿甲子弹";
                }
                break;
            case GameItemName.ElectricShockBullets:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Electric Shock Bullets";
                }
                else
                {
                    gameItemNameStr += "电击子弹";
                }
                break;
            case GameItemName.GunGrip:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Gun Grip";
                }
                else
                {
                    gameItemNameStr += "垂直前握把";
                }
                break;
            case GameItemName.GunSight:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Gun Sight";
                }
                else
                {
                    gameItemNameStr += "瞄准镜";
                }
                break;
            case GameItemName.GunStock:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Gun Stock";
                }
                else
                {
                    gameItemNameStr += "战术枪托";
                }
                break;
            case GameItemName.MercuryBullets:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Mercury Bullets";
                }
                else
                {
                    gameItemNameStr += "水银子弹";
                }
                break;
            case GameItemName.TacticalGloves:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Tactical Gloves";
                }
                else
                {
                    gameItemNameStr += "战术手套";
                }
                break;
            case GameItemName.Telescope:
                if (Localization.language == "English")
                {
                    gameItemNameStr += "Telescope";
                }
                else
                {
                    gameItemNameStr += "望远镜";
                }
                break;

        }
        // Closes the bold tag opened at the start, whichever case ran.
        gameItemNameStr += "[/b]";
        return gameItemNameStr;
    }
}
