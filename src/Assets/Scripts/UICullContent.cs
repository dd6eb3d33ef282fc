/*
 * Hides the list items that are outside the scroll panel's visible area and shows them again as
 * they scroll back in. Initialize, run once the grid is laid out, records the current children and
 * turns on culling in every LateUpdate. Reset shows anything still hidden and stops culling before
 * the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

//滚动列表的裁剪：放在列表项的父物体（UIGrid）上，只显示滚动面板可见范围内的列表项
public class UICullContent : MonoBehaviour
{
    //滚动面板可见区域的大小（面板本地坐标，中心在 clipOffset），为 0 时不裁剪
    [SerializeField]
    private Vector2 viewSize;

    private UIPanel scrollView_UIPanel;
    private UIGrid uiGrid;
    private List<Transform> items = new List<Transform>();
    private bool initialized;

    //重建列表前调用：把隐藏的列表项显示回来，清空记录
    public void Reset()
    {
        initialized = false;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null && !items[i].gameObject.activeSelf)
            {
                items[i].gameObject.SetActive(true);
            }
        }
        items.Clear();
    }

    //列表排好后（UIGrid.Reposition）延迟调用：记下列表项，开始裁剪
    private void Initialize()
    {
        scrollView_UIPanel = GetComponentInParent<UIPanel>();
        uiGrid = GetComponent<UIGrid>();

        items.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            items.Add(transform.GetChild(i));
        }

        initialized = true;
        Cull();
    }

    private void LateUpdate()
    {
        if (initialized)
        {
            Cull();
        }
    }

    private void Cull()
    {
        if (scrollView_UIPanel == null || viewSize.x <= 0 || viewSize.y <= 0)
        {
            return;
        }

        //列表项占一个格子，格子和可见区域有重叠就显示
        float halfWidth = viewSize.x * 0.5f + (uiGrid ? uiGrid.cellWidth * 0.5f : 0);
        // Each half-extent grows by half a cell, so an item shows while any part of its cell
        // overlaps the view. For example, a 400×300 view with 100×80 cells gives 250 and 190, so
        // an item centred 240 from clipOffset horizontally stays visible.
        float halfHeight = viewSize.y * 0.5f + (uiGrid ? uiGrid.cellHeight * 0.5f : 0);
        Vector2 center = scrollView_UIPanel.clipOffset;
        Transform panelTransform = scrollView_UIPanel.transform;

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
            {
                continue;
            }

            // The item's world position is converted into the panel's local space, the same space
            // as clipOffset, so the test follows the scroll position.
            Vector3 position = panelTransform.InverseTransformPoint(items[i].position);
            bool visible = Mathf.Abs(position.x - center.x) <= halfWidth && Mathf.Abs(position.y - center.y) <= halfHeight;
            // SetActive is called only when visibility changes, not on every item each frame.
            if (items[i].gameObject.activeSelf != visible)
            {
                items[i].gameObject.SetActive(visible);
            }
        }
    }
}
