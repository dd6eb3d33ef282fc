/*
 * Drives an NGUI button's look: optional blinking between the normal and highlight sprites, a
 * press offset for an overlay child that is either a sprite or a label, and on/off states that
 * swap all sprite names together. Hover and drag events map onto Press and Release. Awake is
 * guarded by wasInitialize so SetButtonState_On/Off can run it before Unity does. Every overlay
 * offset is measured from the local position captured there, so repeated presses don't add up.
 */
using UnityEngine;

public class UIButtonEffect : MonoBehaviour
{
    [SerializeField]
    private bool playAtStart;

    [SerializeField]
    private ButtonEffect buttonEffect;

    /// <summary>
    /// None plays nothing; Alternates blinks through InvokeRepeating.
    /// </summary>
    enum ButtonEffect
    {
        None,
        Alternates,
    }
    private UISprite uiSprite;
    /// <summary>
    /// Blink phase: 0 means the next tick shows the normal sprite, 1 the highlight.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Sprites used by blinking and Press; SetButtonState_On/Off overwrites all three.
    /// </summary>
    public string spriteName_normal, spriteName_highlight, spriteName_press;
	/// <summary>
	/// Seconds before the first blink and between blinks.
	/// </summary>
	public float duration;


    [SerializeField]
    private Transform uiSprite_OnTheButton;

    /// <summary>
    /// Y offsets added to the overlay's origin: pressY while pressed, releaseY when released or in
    /// the on state; the off state uses no offset.
    /// </summary>
    [SerializeField]
    private float pressY, releaseY;

    [SerializeField]
    private string uiSprite_On_TextureName;
    [SerializeField]
    private string uiSprite_Off_TextureName;

    [SerializeField]
    private string uiSprite_OnTheButton_On_TextureName;
    [SerializeField]
    private string uiSprite_OnTheButton_Off_TextureName;

    [SerializeField]
    private string uiLabel_On_String;
    [SerializeField]
    private string uiLabel_Off_String;

    private Vector3 uiSprite_OnTheButton_originLocalPosition;

    private bool wasInitialize;

    void Awake()
    {
        if (!wasInitialize)
        {
            wasInitialize = true;
            uiSprite = GetComponent<UISprite>();

            // Blinking starts here only when playAtStart is set; otherwise the first Release
            // starts it.
            if (playAtStart)
            {
                switch (buttonEffect)
                {
                    case ButtonEffect.Alternates:
                        StartAlternates();
                        break;
                }
            }

            if (uiSprite_OnTheButton)
            {
                // Captured once, so later offsets are always measured from this position.
                uiSprite_OnTheButton_originLocalPosition = uiSprite_OnTheButton.localPosition;
            }
        }

    }

    

    //设成开的状态
    public void SetButtonState_On()
    {
        Awake();//为了确保初始化，特意加的，AllSelectButton要求本脚本OnEnable时已经完成Awake,OnEnable完在Awake完
        // All three names get the on texture, so blinking and pressing show the same image until
        // the state changes.
        spriteName_normal = uiSprite_On_TextureName;
        spriteName_highlight = uiSprite_On_TextureName;
        spriteName_press = uiSprite_On_TextureName;
        uiSprite.spriteName = spriteName_normal;
        // The UIButton's own normal and disabled sprites are set too, so its state sprites match
        // this state.
        gameObject.GetComponent<UIButton>().disabledSprite = spriteName_normal;//disabledSprite 所有UIButton都有的属性
        gameObject.GetComponent<UIButton>().normalSprite = spriteName_normal;
        if (uiSprite_OnTheButton)
        {
            // The on state sits at origin y + releaseY, e.g. origin 10 and releaseY 2 gives 12;
            // the off state puts it back at exactly the origin.
            uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPosition.x, uiSprite_OnTheButton_originLocalPosition.y + releaseY, uiSprite_OnTheButton_originLocalPosition.z);

            // A sprite overlay gets the on texture; a label overlay, checked only when there is no
            // UISprite, gets the localized on text.
            if (uiSprite_OnTheButton.GetComponent<UISprite>() != null)
            {
                uiSprite_OnTheButton.GetComponent<UISprite>().spriteName = uiSprite_OnTheButton_On_TextureName;
            }
            else if (uiSprite_OnTheButton.GetComponent<UILabel>() != null)
            {
                uiSprite_OnTheButton.GetComponent<UILabel>().text = Localization.Get(uiLabel_On_String);
            }
        }
    }

    public void SetButtonState_Off()
    {
        Awake();//为了确保初始化，特意加的，AllSelectButton要求本脚本OnEnable时已经完成Awake,OnEnable完在Awake完
        spriteName_normal = uiSprite_Off_TextureName;
        spriteName_highlight = uiSprite_Off_TextureName;
        spriteName_press = uiSprite_Off_TextureName;
        uiSprite.spriteName = spriteName_normal;
        gameObject.GetComponent<UIButton>().disabledSprite = spriteName_normal;//disabledSprite 所有UIButton都有的属性
        gameObject.GetComponent<UIButton>().normalSprite = spriteName_normal;

        if (uiSprite_OnTheButton)
        {
            uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPosition.x, uiSprite_OnTheButton_originLocalPosition.y, uiSprite_OnTheButton_originLocalPosition.z);

            if (uiSprite_OnTheButton.GetComponent<UISprite>() != null)
            {
                uiSprite_OnTheButton.GetComponent<UISprite>().spriteName = uiSprite_OnTheButton_Off_TextureName;
            }
            else if (uiSprite_OnTheButton.GetComponent<UILabel>() != null)
            {
                uiSprite_OnTheButton.GetComponent<UILabel>().text = Localization.Get(uiLabel_Off_String);
            }
        }
    }

    /// <summary>
    /// 只是改变上面的字体显示，不改变状态，状态用SetButtonState
    /// </summary>
    public void SetLabelState_On()
    {
        // Needs uiSprite_OnTheButton to be set and to carry a UILabel.
        uiSprite_OnTheButton.GetComponent<UILabel>().text = Localization.Get(uiLabel_On_String);
    }

    /// <summary>
    /// 只是改变上面的字体显示，不改变状态，状态用SetButtonState
    /// </summary>
    public void SetLabelState_Off()
    {
        uiSprite_OnTheButton.GetComponent<UILabel>().text = Localization.Get(uiLabel_Off_String);
    }

    //继续播放效果
    private void PlayEffect()
    {
        switch (buttonEffect)
        {
            case ButtonEffect.Alternates:
                StartAlternates();
                break;
        }
    }

    private void StartAlternates()
    {
        // Cancelling first keeps repeated Release calls from stacking several blink timers.
        CancelInvoke("Alternates");
        InvokeRepeating("Alternates", duration, duration);
    }

    private void Alternates()
    {
        // Each tick flips between normal and highlight; from index 0 the first tick shows normal.
        if (index == 0)
        {
            uiSprite.spriteName = spriteName_normal;
            index = 1;
        }
        else
        {
            uiSprite.spriteName = spriteName_highlight;
            index = 0;
        }
    }

    private void StopAlternates()
    {
        CancelInvoke("Alternates");
    }

    //停止播放效果
    private void StopEffect()
    {
        switch (buttonEffect)
        {
            case ButtonEffect.Alternates:
                StopAlternates();
                break;
        }
    }

   public void Press()
    {
        // Blinking stops while pressed so a tick can't overwrite the press sprite.
        StopEffect();
        if (uiSprite_OnTheButton)
        {
            // The pressed overlay sits at origin y + pressY, e.g. origin 10 and pressY -4 gives 6.
            uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPosition.x, uiSprite_OnTheButton_originLocalPosition.y + pressY, uiSprite_OnTheButton_originLocalPosition.z);
        }
        uiSprite.spriteName = spriteName_press;
    }

    public void Release()
    {
        // Restarts blinking when the effect is Alternates; the sprite itself stays as it is until
        // the next blink tick.
        PlayEffect();
        if (uiSprite_OnTheButton)
        {
            uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPosition.x, uiSprite_OnTheButton_originLocalPosition.y + releaseY, uiSprite_OnTheButton_originLocalPosition.z);
        }
    }

    public void HoverOver()
    {
        // Hover and drag-over share the press look; hover-out and drag-out share the release.
        Press();
    }

    public void HoverOut()
    {
        Release();
    }

    public void DragOver()
    {
        Press();
    }

    public void DragOut()
    {
        Release();
    }
}
