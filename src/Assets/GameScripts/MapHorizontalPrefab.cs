//MapCreater 的一行地图预制体（MapCreater 还没有用到其内容）
[System.Serializable]
public class MapHorizontalPrefab
{
}
