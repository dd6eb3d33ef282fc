/*
 * Pooled screen marker for a Flag: an icon sprite plus a coloured arrow sprite. Initialize stores
 * the real flag type, picks the icon and arrow colour, and sets the icon's base rotation. Flag
 * then calls Show/Hide as its state changes, ShowRealFlag on first sighting, ShowEffect when
 * coming into range, FixTextureAngle each frame if asked, and Recycle to return the object to the
 * pool.
 */
using UnityEngine;

public class FlagUI : MonoBehaviour
{

    [SerializeField]
    private UISprite uiSprite;

    [SerializeField]
    private UISprite arrow_uiSprite;

    [SerializeField]
    private FlagType realFlagType;

    [SerializeField]
    private TweenScale flagUI_TweenScale;

    [SerializeField]
    private AudioClip showSound;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Initialize(FlagType flagType, bool isHideRealFlag)
    {
        // Stored so that ShowRealFlag can later swap in the real icon after an unknown one was
        // shown.
        realFlagType = flagType;

        isHideRealFlag = false;

        if (isHideRealFlag)
        {
            ShowUnknownFlag();
        }
        else
        {
            ShowRealFlag();
        }

        //旗子箭头的方向计量是以'>'朝向为基准的，比如SignedAngleBetween方法算出 90度为正上方，就让箭头旋转90度；算出45度为左上方，就让箭头'>' 旋转45度
        //在离车还有多少距离的旧项目中，箭头是以'^'朝向为基准的，所以做了一次修正，但是真实基准其实是'>'的，所以箭头图形都被顺时针旋转了90度
        switch (flagType)
        {
            // These item flag types get the item arrow colour; every other type, including
            // SafePoint, gets the car arrow colour.
            case FlagType.Heart:
            case FlagType.Shotgun:
            case FlagType.MachineGun:
            case FlagType.RPG:
            case FlagType.Grenade:
            case FlagType.AK47:
                SetItemColor();
                break;
            default:
                SetCarColor();
                break;
        }

        // The icon's local rotation is set to 270 degrees around z.
        uiSprite.transform.localEulerAngles = new Vector3(0, 0, 270);
    }

    /// <summary>
    /// 显示未知的图标
    /// </summary>
    public void ShowUnknownFlag()
    {
        uiSprite.spriteName = "Question_circle_blue";
        SetUnknownPointColor();
    }

    
    /// <summary>
    /// 显示真实的图标
    /// </summary>
    public void ShowRealFlag()
    {
        // The sprite name comes from the enum name. For example, Heart maps to "Heart_UI" and
        // SafePoint maps to "Arrow".
        uiSprite.spriteName = FlagTypeNameToUIName(realFlagType.ToString());

        if (realFlagType == FlagType.SafePoint)
        {
            SetSafePointColor();
        }
        else
        {
            SetDefaultColor();
        }
    }

    public void ShowEffect()
    {
        // The tween is rewound before playing, so a repeated call restarts the scale animation
        // instead of resuming a finished one.
        flagUI_TweenScale.ResetToBeginning();
        flagUI_TweenScale.Play();
        // The sound is played at the world origin with all four numeric settings at 1.
        AudioManager.PlayAudioClip_OneShot(showSound, Vector3.zero, 1f, 1f, 1f, 1f);
    }

   

    void SetSafePointColor()
    {
        uiSprite.color = new Color(0, 1, 0);
    }

    void SetUnknownPointColor()
    {
        uiSprite.color = new Color(1, 1, 1);
    }

    void SetItemColor()
    {
        arrow_uiSprite.color = new Color(0.447f, 1f, 0.8745f);
    }

    void SetCarColor()
    {
        arrow_uiSprite.color = new Color(1, 0.447f, 0.4392f);
    }

    void SetDefaultColor()
    {
        uiSprite.color = new Color(1, 1, 1);
    }

    /// <summary>
    /// 将由旋转产生角度矫正回去
    /// </summary>
    public void FixTextureAngle()
    {
        // Sets the world rotation rather than the local one, so the icon ends up upright after
        // Flag.LookAtTarget has rotated the marker.
        uiSprite.transform.eulerAngles = new Vector3(0, 0, 0);
    }


    public void Recycle()
    {
        // Hands the object back to the shared flag UI pool; Flag guards this call so it runs once
        // per Initialize.
        GamePool.flagUIPool.Recycle(gameObject);
    }

    public string FlagTypeNameToUIName(string name)
    {
        switch (name)
        {
            case "SafePoint":
                return "Arrow";
            case "UnknownPoint":
                return "Question_circle_blue";
            default:
                return name + "_UI";
        }
    }
}
