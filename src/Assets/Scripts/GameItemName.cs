// 物品名称：None 为空格子（new GameBackpackItemInfo[] 的默认值）。
// 可拾取物品的顺序与 WeaponsAndItemsDepot.virtualGameItems 一致：医疗 3 个、武器 6 个、装备 17 个
public enum GameItemName
{
    /// <summary>
    /// None must stay first; as value zero it is what every default slot reads as. Inserting a
    /// member shifts every later value.
    /// </summary>
    None,
    Pistol,

    //医疗物品
    EnergyDrink,
    Bandage,
    Medkit,

    //武器
    Shotgun,
    AK47,
    GatlingGun,
    RPG,
    Grenade,
    SniperRifle,

    //防具
    Lv1_Cap,
    Lv2_Cap,
    Lv3_Cap,
    Lv1_Clothing,
    Lv2_Clothing,
    Lv3_Clothing,
    Lv1_Shoes,
    Lv2_Shoes,
    Lv3_Shoes,

    //配件
    ArmourPiercingBullets,
    ElectricShockBullets,
    GunGrip,
    GunSight,
    GunStock,
    MercuryBullets,
    TacticalGloves,
    Telescope,

    //车载武器（不会掉落）
    TankGun
}
