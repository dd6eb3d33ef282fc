// Stand-in for NGUI's UISprite (NGUI not available here): keeps the sprite name and fill amount set on it.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] private string mSpriteName = "";
    [SerializeField] private float mFillAmount = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
    }
}
