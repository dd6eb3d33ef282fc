/*
 * One row of the teammate list: Initialized stores the owning menu, name and id and shows the
 * name; AddFriend passes the id to the menu's FriendRequests.
 */
using UnityEngine;

public class LastTeammateInfoUI : MonoBehaviour {
    [SerializeField]
    private UILabel name_UILabel;



    public string id;

    public string name;

    private LastTeammateMenu lastTeammateMenu;



    public void Initialized(LastTeammateMenu _lastTeammateMenu,string _name,string _id)
    {
        lastTeammateMenu = _lastTeammateMenu;

        name = _name;
        id = _id;

        name_UILabel.text = name;
    }

    public void AddFriend()
    {

        lastTeammateMenu.FriendRequests(id);
    }
}
