//地图块二维数组的一列：map2DArray[x].maps[y]
[System.Serializable]
public class Map2DArray
{
    /// <summary>
    /// One column; wrapping the array lets Unity serialize a 2D grid.
    /// </summary>
    public Map[] maps;
}
