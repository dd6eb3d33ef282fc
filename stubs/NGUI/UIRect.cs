// Stand-in for NGUI's UIRect (NGUI not available here): the base of widgets and panels, whose alpha tweens drive.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
