/*
 * Shows a text message on a panel and replays its fade and slide tweens from the start each time,
 * so a new message animates again even while an earlier one is still showing. CloseWindow only
 * hides the panel.
 */
using UnityEngine;

public class MessageWindow : MonoBehaviour
{
    [SerializeField]
    private GameObject uiPanel;

    [SerializeField]
    private TweenAlpha tweenAlpha;

    [SerializeField]
    private TweenPosition tweenPosition;

    [SerializeField]
    private UILabel message_UILabel;

    public void ShowMessage(string message)
    {
        uiPanel.SetActive(true);

        message_UILabel.text = message;

        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        tweenPosition.ResetToBeginning();
        tweenPosition.PlayForward();
    }

    public void CloseWindow()
    {
        uiPanel.SetActive(false);
    }
}
