/*
 * Fills the four NGUI labels of one row with a number, a name, an id and a count; only the number
 * needs converting to text.
 */
using UnityEngine;

public class ChiJiPerWeekPlayerInfoUI : MonoBehaviour
{
    [SerializeField]
    private UILabel number_UILabel;
    [SerializeField]
    private UILabel name_UILabel;
    [SerializeField]
    private UILabel id_UILabel;
    [SerializeField]
    private UILabel count_UILabel;

    public void Initialized(int _number, string _name, string _id, string count)
    {
        number_UILabel.text = _number.ToString();
        name_UILabel.text = _name;
        id_UILabel.text = _id;
        count_UILabel.text = count;
    }
}
