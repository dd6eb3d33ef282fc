//LDrag 松手后的效果
public enum DragEffect
{
    //快速移动到下一格
    FastMove,
    //惯性
    Inertia,
    //惯性 + 边界回弹
    InertiaAndSpring,
    //惯性 + 边界回弹 + 停在格子中间
    InertiaAndSpringAndCenter
}
