/*
 * Drives one on-screen item slot. UpdateSprite chooses the icon for the item type and turns the
 * label, icon and touch collider on or off. UpdateCount writes the count or ammo text, and
 * Reloading blocks touches for a given time. With isNothingCloseButton set, the slot hides its own
 * GameObject when the count reaches zero and shows it again once the count is above zero.
 */
using UnityEngine;

public class GameItemButton : MonoBehaviour {

    [SerializeField]
    private UIButton item_UIButton;
    [SerializeField]
    private UISprite item_UISprite;
    [SerializeField]
    private UILabel itemCount_UILabel;

    [SerializeField]
    private BoxCollider boxCollider;

    [SerializeField]
    private ReloadingUI reloadingUI;


    /// <summary>
    /// The drag joystick that GameItemButtonCenter activates while this slot is held; null means
    /// the slot has none.
    /// </summary>
    public Joystick joystick;

    public int itemButtonIndex;

    [SerializeField]
    private bool isNothingCloseButton;

    /// <summary>
    /// Touches are blocked until Reloaded runs. Cancelling first makes a new call restart the
    /// timer: a 2 s reload at t=0 followed by a 3 s reload at t=1 re-enables the slot at t=4, not
    /// t=2.
    /// </summary>
    public void Reloading(float time) {
        reloadingUI.SetPercent_Auto(time);
        boxCollider.enabled = false;

        CancelInvoke("Reloaded");
        Invoke("Reloaded", time);
    }

    private void Reloaded() {
        boxCollider.enabled = true;
    }

    /// <summary>
    /// The activeSelf checks skip SetActive calls that would not change anything; with
    /// isNothingCloseButton off, only the text changes.
    /// </summary>
    public void UpdateCount(int count) {
        itemCount_UILabel.text = count.ToString();

        if (isNothingCloseButton) {
            if (count == 0) {
                if (gameObject.activeSelf) {
                    gameObject.SetActive(false);
                }
            } else {
                if (!gameObject.activeSelf) {
                    gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// The label reads "bandolier/own", so own 30 and bandolier 90 show "90/30". Only
    /// ownAmmunitionQuantity decides whether the slot is hidden.
    /// </summary>
    public void UpdateCount(int ownAmmunitionQuantity, int bandolierAmmunitionQuantity) {
        itemCount_UILabel.text = bandolierAmmunitionQuantity + "/" + ownAmmunitionQuantity;

        if (isNothingCloseButton) {
            if (ownAmmunitionQuantity == 0) {
                if (gameObject.activeSelf) {
                    gameObject.SetActive(false);
                }
            } else {
                if (!gameObject.activeSelf) {
                    gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Item names not listed here leave the slot as it is. For None, the pending Reloaded is
    /// cancelled so it cannot re-enable the collider of an empty slot. The SniperRifle icon is the
    /// sprite named "AWP".
    /// </summary>
    public void UpdateSprite(GameItemName gameBackpackItem) {
        switch (gameBackpackItem) {
            case GameItemName.None:
                item_UISprite.spriteName = "Question_circle_blue";
                itemCount_UILabel.gameObject.SetActive(false);
                CancelInvoke("Reloaded");
                boxCollider.enabled = false;
                item_UISprite.gameObject.SetActive(false);
                break;
            case GameItemName.Pistol:
                item_UISprite.spriteName = "Pistol";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.Shotgun:
                item_UISprite.spriteName = "Shotgun";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.AK47:
                item_UISprite.spriteName = "AK47";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.GatlingGun:
                item_UISprite.spriteName = "GatlingGun";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.RPG:
                item_UISprite.spriteName = "RPG";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.Grenade:
                item_UISprite.spriteName = "Grenade";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.SniperRifle:
                item_UISprite.spriteName = "AWP";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
            case GameItemName.Medkit:
                item_UISprite.spriteName = "Medkit";
                itemCount_UILabel.gameObject.SetActive(true);
                boxCollider.enabled = true;
                item_UISprite.gameObject.SetActive(true);
                break;
        }
    }

}
