/*
 * Draws a floating health bar, name label and chat bubble over a target. Initialize must run
 * first, because it caches the transforms that UpdateObj reads. HpUIManager calls UpdateObj every
 * frame. SetHpPercent sets the front bar at once and, after half a second, UpdateObj eases the
 * rear bar toward it, leaving a trailing strip for lost health.
 */
using System;
using UnityEngine;

public class HpUI : MonoBehaviour 
{
    [SerializeField]
    private Transform hpRoot;
    [SerializeField]
    private Transform slider1;
    [SerializeField]
    private Transform slider2;
    [SerializeField]
    private float nowSliderValue1 = 1f;
    [SerializeField]
    private float nowSliderValue2 = 1f;
    [SerializeField]
    private UnityEngine.SpriteRenderer hp1_SpriteRenderer;
    [SerializeField]
    private SpriteRenderer hp2_SpriteRenderer;

    private Transform followTarget;
    private Transform myTransform;

    /// <summary>
    /// Set by DelaySetSlider2 and cleared by UpdateObj once the rear bar has caught up.
    /// </summary>
    private bool startSlider2 = false;
    private float slider2StartTime;

    [SerializeField]
    private UILabel name_UILabel;
    [SerializeField]
    private ChatBubble chatBubble;

    public void Initialize(float hpPercent, Transform followTarget, float hpUIHeight)
    {
        this.followTarget = followTarget;
        this.myTransform = transform;

        this.hpRoot.localPosition = new Vector3(0, hpUIHeight, 0f);

        this.SetHpPercent(hpPercent);
    }

    public void SetName(string playerName)
    {
        name_UILabel.text = playerName;
    }

    public void ShowName()
    {
        this.name_UILabel.gameObject.SetActive(true);
    }

    public void SetMessage(String message)
    {
        this.chatBubble.SetMessage(message);
    }

    /// <summary>
    /// Each colour method changes only the front bar, and the rear bar stays dark red in all four.
    /// </summary>
    public void GreenColor()
    {
        hp1_SpriteRenderer.color =new Color(0, 1, 0);
        hp2_SpriteRenderer.color = new Color(0.5f, 0, 0);
    }

    public void BlueColor()
    {
        hp1_SpriteRenderer.color = new Color( 0.227f, 0.443f, 0.854f);
        hp2_SpriteRenderer.color = new Color(0.5f, 0, 0);
    }

    public void RedColor()
    {
        hp1_SpriteRenderer.color = new Color(1, 0, 0);
        hp2_SpriteRenderer.color = new Color(0.5f, 0, 0);
    }
    

    public void OrangeColor()
    {
        hp1_SpriteRenderer.color = new Color(1, 0.51f, 0);
        hp2_SpriteRenderer.color = new Color(0.5f, 0, 0);
    }


    public void HideName()
    {
        this.name_UILabel.gameObject.SetActive(false);
    }

    public void SetHpPercent(float hpPercent)
    {
            this.nowSliderValue1 = hpPercent;
            slider1.localScale = new Vector3(nowSliderValue1, 1f, 1f);
            // Invoke finds the method by its string name, so renaming DelaySetSlider2 stops the
            // rear bar. Each call queues its own delayed start.
            Invoke("DelaySetSlider2", 0.5f);
    }

    void DelaySetSlider2()
    {
        startSlider2 = true;
        slider2StartTime = Time.time;
    }

    /// <summary>
    /// Recycle this hpUI instance
    /// </summary>
	public void Recycle()
    {
        GamePool.hpUIPool.Recycle(this.gameObject);
    }

    public void UpdateObj()
    {
        // The position is copied only while the bar or the bubble is shown, so a hidden instance
        // stays where it was.
        if (this.hpRoot.gameObject.activeSelf || this.chatBubble.gameObject.activeSelf)
        {
            myTransform.position = followTarget.position;
        }
        // While hpRoot is hidden the ease waits. If more than 0.5 s has passed when the bar is
        // shown again, the rear bar snaps at once.
        if (this.hpRoot.gameObject.activeSelf && startSlider2)
        {
            // With t = deltaTime*2, about 3% of the gap closes per frame at 60 fps. A drop from 1
            // to 0.5 reaches only about 0.68 in 0.5 s, and then the else branch snaps it to 0.5.
            if (Time.time - this.slider2StartTime < 0.5f)
            {
                nowSliderValue2 = Mathf.Lerp(nowSliderValue2, nowSliderValue1, Time.deltaTime * 2);
                slider2.localScale = new Vector3(nowSliderValue2, 1f, 1f);
            }
            else
            {
                nowSliderValue2 = nowSliderValue1;
                slider2.localScale = new Vector3(nowSliderValue2, 1, 1);
                startSlider2 = false;
            }
        }
    }

    public void ShowHpAndName()
    {
        if(!this.hpRoot.gameObject.activeSelf)
        {
            this.hpRoot.gameObject.SetActive(true);
        }
    }

    public void HideHpAndName()
    {
        if (this.hpRoot.gameObject.activeSelf)
        {
            this.hpRoot.gameObject.SetActive(false);
        }
    }
}
