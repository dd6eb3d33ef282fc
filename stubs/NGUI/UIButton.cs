// Stand-in for NGUI's UIButton (NGUI not available here): onClick delegates run by an "OnClick" message; sprites kept.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string disabledSprite;

    [SerializeField] private string mNormalSprite;

    // 正常状态的图：按钮自身的 UISprite 也随之换图
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    // 点击（主机/测试以 SendMessage("OnClick") 模拟 UICamera 的点击）
    private void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}
