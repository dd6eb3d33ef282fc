//队伍标记号与分配到的队伍ID
[System.Serializable]
public class TeamSignIndex
{
    /// <summary>
    /// Serializable, so Unity can store it in an Inspector field or list.
    /// </summary>
    public int teamSignNum;
    public int teamID;
}
