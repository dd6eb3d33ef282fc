/*
 * Shows or hides the menu by toggling its own GameObject.
 */
using UnityEngine;

public class GameExitMenu : MonoBehaviour {

	public void OpenMenu()
    {
        gameObject.SetActive(true);
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
    }
}
