/*
 * Serializable contents of one backpack slot; the default value is an empty None slot.
 */
using CodeStage.AntiCheat.ObscuredTypes;

//背包格子里的物品信息
[System.Serializable]
public struct GameBackpackItemInfo
{
    public GameItemName gameItemName;
    //物品数量或弹药数量
    public ObscuredInt itemCountOrAmmo;
    //是否无限弹药（手枪）
    public bool isInfinite;
    //实例化出来的武器
    public Weapon weapon;
}
