//车的类型
public enum CarType
{
    Small4x4,
    Troop,
    /// <summary>
    /// Car.Drowned returns early for this type, so it survives water.
    /// </summary>
    Hovercraft
}
