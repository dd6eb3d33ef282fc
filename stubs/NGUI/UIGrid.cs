// Stand-in for NGUI's UIGrid (NGUI not available here): Reposition lays the active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    // In child order, left to right (x grows); hidden children take no cell.
    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;

            Vector3 pos = child.localPosition;
            pos.x = cellWidth * index;
            pos.y = 0f;
            child.localPosition = pos;
            index++;
        }
    }
}
