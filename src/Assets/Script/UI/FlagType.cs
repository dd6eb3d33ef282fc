//旗子类型，名字即 UI 图标名（FlagUI.FlagTypeNameToUIName）
public enum FlagType
{
    //物品
    Heart,
    Shotgun,
    MachineGun,
    RPG,
    Grenade,
    AK47,

    //安全区
    SafePoint
}
