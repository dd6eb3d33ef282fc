/*
 * Shows one teammate row: SetPlayer stores the ID and name, writes the name to the label and sets
 * the ready marker through IsReady, which keeps the isReady field and the marker object's
 * visibility in step.
 */
using UnityEngine;

public class TeammateInfoUI : MonoBehaviour
{
    [SerializeField]
    private GameObject isReady_GO;
    [SerializeField]
    private UILabel playerName_UILabel;

    public string playerID;
    public string playerName;
    public bool isReady;

    public void SetPlayer(string _playerID, string _playerName, bool _isReady)
    {
        playerID = _playerID;
        playerName = _playerName;
        playerName_UILabel.text = playerName;
        IsReady(_isReady);
    }

    public void IsReady(bool b)
    {
        isReady = b;
        if(b)
        {
            isReady_GO.SetActive(true);
        }
        else
        {
            isReady_GO.SetActive(false);
        }
    }
}
