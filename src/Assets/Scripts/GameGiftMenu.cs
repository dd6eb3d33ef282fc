/*
 * Runs a gift reward screen. GetGift hides the big coin, shows a random amount, scatters the small
 * coin tweens, adds the amount to PlayerInformation.Money, and then uses timed Invokes to show the
 * new total and the back button. CloseMenu restores the initial layout for the next opening.
 */
using UnityEngine;

public class GameGiftMenu : MonoBehaviour
{
    [SerializeField]
    UILabel gameMoney_UILabel;

    [SerializeField]
    GameObject bigMoney;

    [SerializeField]
    UILabel getMoneyCount_UILabel;
    int getMoneyCount;

    [SerializeField]
    TweenScale getMoneyCount_TweenScale;

    [SerializeField]
    TweenPosition[] smallMoney_TweenPositions;

    [SerializeField]
    GameObject backButton;

    [SerializeField]
    GameManager gameManager;

    public void OpenMenu()
    {
        gameObject.SetActive(true);
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
        ResetSmallMoneys();
        bigMoney.SetActive(true);
        getMoneyCount_UILabel.gameObject.SetActive(false);
        backButton.SetActive(false);
        gameMoney_UILabel.gameObject.SetActive(false);
    }

    public void GetGift()
    {
        bigMoney.SetActive(false);
        getMoneyCount_UILabel.gameObject.SetActive(true);
        // The integer Random.Range excludes its maximum, so the reward is 150 to 399.
        getMoneyCount = Random.Range(150, 400);
        getMoneyCount_UILabel.text = "+" + getMoneyCount;

        getMoneyCount_TweenScale.ResetToBeginning();
        getMoneyCount_TweenScale.Play();

        foreach (TweenPosition item in smallMoney_TweenPositions)
        {
            item.gameObject.SetActive(true);
            // Each small coin flies to a random point within ±380 × ±270 of its start.
            item.to = new Vector3(Random.Range(-380, 381), Random.Range(-270, 271), 0f);
            item.ResetToBeginning();
            item.Play();
        }

        // Money is added at once; the label only reveals it after 0.5 s, and the back button
        // appears after 1 s.
        PlayerInformation.Money += getMoneyCount;
        Invoke("ShowPlayerMoney", 0.5f);
        Invoke("OpenBackButton", 1f);

    }

    void ResetSmallMoneys()
    {
        foreach (TweenPosition item in smallMoney_TweenPositions)
        {
            item.transform.localPosition = Vector3.zero;
            item.gameObject.SetActive(false);
        }
    }

    void OpenBackButton()
    {
        backButton.SetActive(true);
    }

    void ShowPlayerMoney()
    {
        gameManager.PlayGetMoneySound();
        gameMoney_UILabel.gameObject.SetActive(true);
        TweenScale _tweenScale = gameMoney_UILabel.GetComponent<TweenScale>();
        _tweenScale.ResetToBeginning();
        _tweenScale.Play();
        // Reads Money at display time, so the label shows the total that includes this gift.
        gameMoney_UILabel.text = PlayerInformation.Money.ToString();
    }
}
