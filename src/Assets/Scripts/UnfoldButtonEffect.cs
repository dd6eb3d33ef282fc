/*
 * Toggles a fold-out menu of two buttons behind one unfold button. Unfold plays the position
 * tweens and the arrow rotation forward, Fold plays them in reverse. Each clears the unfold
 * button's click handlers and adds the opposite one 0.15 s later, so the same button alternates
 * between the two, and clicks in that gap do nothing.
 */
using UnityEngine;

public class UnfoldButtonEffect : MonoBehaviour
{
    public TweenPosition button1;
    public TweenPosition button2;
    public TweenRotation arrow;

    public UIButton unfoldButton;
   

    //展开动画
    public void Unfold()
    {
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button1.PlayForward();
        button2.PlayForward();
        arrow.PlayForward();

        // Clear removes every onClick delegate, including any set in the inspector.
        unfoldButton.onClick.Clear();
        Invoke("SetOnClick_Fold", 0.15f);
    }

    //折叠动画
    public void Fold()
    {
        // The buttons are activated before reversing so the fold-back tween can be seen;
        // CloseButton hides them when the 0.15 s wait ends.
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button1.PlayReverse();
        button2.PlayReverse();
        arrow.PlayReverse();

        unfoldButton.onClick.Clear();
        Invoke("SetOnClick_Unfold", 0.15f);
        Invoke("CloseButton", 0.15f);
        
    }

    private void CloseButton()
    {
        button1.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
    }

    private void SetOnClick_Unfold()
    {
        unfoldButton.onClick.Add(new EventDelegate(this, "Unfold"));
    }

    private void SetOnClick_Fold()
    {
        unfoldButton.onClick.Add(new EventDelegate(this, "Fold"));
    }
}
