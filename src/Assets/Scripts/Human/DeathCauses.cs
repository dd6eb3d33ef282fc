//死亡原因：Unknown 为 0，Human.Die 收到 0 时不发广播
public enum DeathCauses
{
    Unknown,

    //武器
    Pistol,
    Shotgun,
    AK47,
    GatlingGun,
    RPG,
    Grenade,
    SniperRifle,

    Bombing,
    //水银子弹的毒
    Poison,
    Poisoning,
    //毒雾
    PoisonGas,
    GasPoisoning,
    //倒地后流血
    Bleeding,
    Drowned,
    FellDown,
    Disconnect
}
