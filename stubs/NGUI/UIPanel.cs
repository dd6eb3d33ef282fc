// Stand-in for NGUI's UIPanel (NGUI not available here): keeps alpha, clip offset and sorting order set on it.
using UnityEngine;

public class UIPanel : UIRect
{
    public bool useSortingOrder;
    public int sortingOrder;

    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = System.Math.Clamp(value, 0f, 1f); }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }
}
