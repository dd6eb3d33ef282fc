// Stand-in for NGUI's UIButton (NGUI not available here): onClick delegates run by an "OnClick" message; sprites kept.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string disabledSprite;

    [SerializeField] private string mNormalSprite;

    // The normal state's sprite: the button's own UISprite changes with it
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

    // A click (the host and the tests send "OnClick" as UICamera would)
    private void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}
