/*
 * Arbitrates between LDrag components sharing it: with isUnidirection set, a request for one axis
 * is refused while the other axis is flagged as dragging, otherwise every request is granted and
 * flagged. LDrag clears the flags on release.
 */
using UnityEngine;
public class LDragController : MonoBehaviour
{
    public bool isUnidirection = false;
    public bool isHorizontalDragging = false;
    public bool isVerticalDragging = false;
    public bool isZooming = false;

    public bool RequestHorizontalDragging()
    {
        if (isUnidirection)
        {
            if (isVerticalDragging)
            {
                return false;
            }
        }
        isHorizontalDragging = true;
        return true;
    }
    public bool RequestVerticalDragging()
    {
        if (isUnidirection)
        {
            if (isHorizontalDragging)
            {
                return false;
            }
        }
        isVerticalDragging = true;
        return true;
    }
}
