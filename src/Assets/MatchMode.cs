//快速匹配模式：单人 / 四人一队
public enum MatchMode
{
    OnePlayerPerTeam,
    FourPlayerPerTeam
}
