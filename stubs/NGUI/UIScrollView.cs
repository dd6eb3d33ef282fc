// Stand-in for NGUI's UIScrollView (NGUI not available here): ResetPosition scrolls back to where it began.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    [System.NonSerialized] private bool mStarted;
    [System.NonSerialized] private Vector3 mStartPosition;

    private void Awake()
    {
        Remember();
    }

    private void Remember()
    {
        if (mStarted) return;
        mStarted = true;
        mStartPosition = transform.localPosition;
    }

    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStartPosition;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = Vector2.zero;
    }
}
