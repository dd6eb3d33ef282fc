// Stand-in for NGUI's UIGrid (NGUI not available here): Reposition lays the active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    // 按子物体顺序排：横排向右（x 增），竖排向下（y 减）；隐藏的子物体不占格
    public void Reposition()
    {
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;

            Vector3 pos = child.localPosition;
            if (arrangement == Arrangement.Horizontal)
            {
                pos.x = cellWidth * index;
                pos.y = 0f;
            }
            else
            {
                pos.x = 0f;
                pos.y = -cellHeight * index;
            }
            child.localPosition = pos;
            index++;
        }
    }
}
