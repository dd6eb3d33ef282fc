//LDrag 的拖动方向
public enum DragDirection
{
    /// <summary>
    /// Saved as its number (Horizontal 0, Vertical 1), so reordering changes stored values.
    /// </summary>
    Horizontal,
    Vertical
}
