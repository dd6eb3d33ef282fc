/*
 * Routes touches on the NGUI camera to the item slots. A touch starting on a layer-8 collider
 * tagged "Button" is mapped by object name to an index: 0-3 for weapons and 4-6 for heals.
 * PressButton locks input to that index and selects the weapon. When the same finger lifts, a
 * raycast at the lift point picks trash, reload or plain use, and ReleaseButton carries it out.
 * The class also switches control sets for driving, riding, walking and parachuting, shows or
 * hides the car, pick and rescue buttons, and sends throttled quick-chat messages.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameItemButtonCenter : MonoBehaviour {

    public EquipmentBackpackMenu equipmentBackpackMenu;

    private HumanPlayerControl humanPlayerControl;

    [SerializeField]
    private GameObject humanJoystickController;
    [SerializeField]
    private GameObject humanItemButtons;
    [SerializeField]
    private GameObject carController;
    [SerializeField]
    private GameObject carWeaponButton;
    /// <summary>
    /// Indexed by button index; Initialized also indexes it by weapon slot, so it needs at least as
    /// many entries as the weapon array.
    /// </summary>
    public GameItemButton[] gameItemButtons;
    public GameObject getOnCarButton;
    public GameObject getOffCarButton;
    public GameObject carWasFullButton;
    public GameObject pickItemButton;
    public GameObject rescueButton;

    private bool isDragOverOnTrash;
    [SerializeField]
    private GameObject trash_Button;

    private bool isDragOverOnReload;
    [SerializeField]
    private GameObject reload_Button;

    [SerializeField]
    private PlayerCreater playerCreater;

    [SerializeField]
    private Airplane airplane;

    [SerializeField]
    private GameCamera gameCamera;


    public bool isTouching;

    /// <summary>
    /// fingerId of the one touch that started on a button; -1 means no finger is tracked, and new
    /// presses are ignored until it ends.
    /// </summary>
    private int touchingButtonID = -1;

    /// <summary>
    /// While set, other presses, GetOnCar and PickItem are ignored; buttonLockKey holds the button
    /// index that owns the lock.
    /// </summary>
    private bool buttonLock;
    private int buttonLockKey;

    /// <summary>
    /// Kept from press to release. A hit collider whose name matches no case reuses the previous
    /// index.
    /// </summary>
    private int nowTouchButtonIndex;

    [SerializeField]
    private Camera nguiCamera;
    public Vector3 moveDirection;

    private Joystick joystick;

    private RaycastHit rayHit;

    private Vector3 beganTouchPosition;

    /// <summary>
    /// True right after a press, until the joystick knob has moved a little; while true, dragging
    /// does not search for enemies.
    /// </summary>
    private bool canNotMove;

    private bool isThrowDown;

    void Update() {
        ButtonTouch();
    }

    /// <summary>
    /// For each weapon slot, sets the icon and the count. Slots marked isInfinite keep their
    /// current label. Medkit shows itemCountOrAmmo, and item types not listed, SniperRifle among
    /// them, get no count update.
    /// </summary>
    public void Initialized(HumanPlayerControl humanPlayerControl) {
        this.humanPlayerControl = humanPlayerControl;
        for (int i = 0; i < humanPlayerControl.backpack.gameBackpackItemInfos_Weapon.Length; i++) {
            gameItemButtons[i].UpdateSprite(humanPlayerControl.backpack.gameBackpackItemInfos_Weapon[i].gameItemName);
            switch (humanPlayerControl.backpack.gameBackpackItemInfos_Weapon[i].gameItemName) {
                case GameItemName.Pistol:
                case GameItemName.Shotgun:
                case GameItemName.AK47:
                case GameItemName.GatlingGun:
                case GameItemName.Grenade:
                case GameItemName.RPG:
                    if (!humanPlayerControl.backpack.gameBackpackItemInfos_Weapon[i].isInfinite) {
                        gameItemButtons[i].UpdateCount((int)humanPlayerControl.backpack.gameBackpackItemInfos_Weapon[i].weapon.ownAmmunitionQuantity);
                    }

                    break;
                case GameItemName.Medkit:
                    gameItemButtons[i].UpdateCount((int)humanPlayerControl.backpack.gameBackpackItemInfos_Weapon[i].itemCountOrAmmo);
                    break;
            }
        }
    }

    /// <summary>
    /// Each mode switch calls this so a stale joystick direction does not carry over. Unity also
    /// calls a MonoBehaviour method named Reset when the component is reset in the editor.
    /// </summary>
    private void Reset() {
        moveDirection = Vector3.zero;
    }

    public void UpdateItemButtonSprite(int buttonIndex ,GameItemName gameBackpackItem) {
        gameItemButtons[buttonIndex].UpdateSprite(gameBackpackItem);
    }

    public void UpdateItemButtonCount(int buttonIndex, int count) {
        gameItemButtons[buttonIndex].UpdateCount(count);
    }

    public void UpdateItemButtonCount(int buttonIndex, int ownAmmunitionQuantity, int bandolierAmmunitionQuantity) {
        gameItemButtons[buttonIndex].UpdateCount(ownAmmunitionQuantity, bandolierAmmunitionQuantity);
    }

    public void UpdateItemButtonReloading(int buttonIndex, float loadTime) {
        gameItemButtons[buttonIndex].Reloading(loadTime);
    }

    /// <summary>
    /// The pick and get-on-car buttons exclude each other, so whichever Show call comes last wins.
    /// </summary>
    public void ShowPickItemButton() {
        pickItemButton.SetActive(true);

        HideGetOnCarButton();
    }

    public void HidePickItemButton() {
        pickItemButton.SetActive(false);
    }

    public void ShowRescueButton() {
        // The button appears only when it is hidden and the backpack is not already rescuing.
        if (!rescueButton.activeSelf && !humanPlayerControl.backpack.isRescuing) {
            rescueButton.SetActive(true);
        }
    }

    public void HideRescueButton() {
        if (rescueButton.activeSelf) {
            rescueButton.SetActive(false);
        }
    }

    public void ShowGetOnCarButton() {
        getOnCarButton.SetActive(true);
        getOffCarButton.SetActive(false);
        carWasFullButton.SetActive(false);

        HidePickItemButton();
    }

    public void HideGetOnCarButton() {
        getOnCarButton.SetActive(false);
    }

    /// <summary>
    /// Also reached through the Invoke in GetOffCar. If the player is no longer in a car, pending
    /// calls are cancelled and the button stays hidden.
    /// </summary>
    public void ShowGetOffCarButton() {
        if (humanPlayerControl.human.nowCar == null) {
            CancelInvoke("ShowGetOffCarButton");
            return;
        }
        getOnCarButton.SetActive(false);
        getOffCarButton.SetActive(true);
        carWasFullButton.SetActive(false);
    }

    public void HideGetOffCarButton() {
        getOffCarButton.SetActive(false);
    }

    public void ShowCarWasFullButton() {
        getOnCarButton.SetActive(false);
        getOffCarButton.SetActive(false);
        carWasFullButton.SetActive(true);
    }

    public void HideCarWasFullButton() {
        carWasFullButton.SetActive(false);
    }

    public void GetOnCar() {
        if (buttonLock) {
            return;
        }
        HideGetOnCarButton();
        humanPlayerControl.GetOnCar();

    }

    /// <summary>
    /// Hides the button and brings it back after 10 s, but only if the player is still in a car by
    /// then.
    /// </summary>
    public void GetOffCar() {
        HideGetOffCarButton();
        humanPlayerControl.GetOffCar();
        Invoke("ShowGetOffCarButton", 10);
    }

    public void PickItem() {
        if (buttonLock) {
            return;
        }
        HidePickItemButton();
        humanPlayerControl.PickItem();
    }

    public void Rescue() {
        HideRescueButton();
        humanPlayerControl.backpack.Rescue();
    }

    public void Parachuting() {
        airplane.Jump();

        gameCamera.ParachutingMode();
        humanPlayerControl.human.Parachuting();
    }

    /// <summary>
    /// Lock and key are set together; only ButtonUnlock with the same key clears them.
    /// </summary>
    private void ButtonLock(int key) {
        buttonLock = true;
        buttonLockKey = key;
    }

    /// <summary>
    /// A different key leaves the lock in place, so ReleaseButton for a button that did not take
    /// the lock returns early.
    /// </summary>
    public void ButtonUnlock(int key) {
        if (key == buttonLockKey) {
            buttonLock = false;
            buttonLockKey = -1;
        }
    }

    /// <summary>
    /// A press is dropped while another button holds the lock. Index 0 shows only reload, 1-3 show
    /// trash and reload, and 4 and up show only trash.
    /// </summary>
    public void PressButton(int buttonIndex) {
        if (buttonLock) {
            return;
        }
        ButtonLock(buttonIndex);

        isTouching = true;

        if (buttonIndex == 0) {
            trash_Button.SetActive(false);
            reload_Button.SetActive(true);
        } else if (buttonIndex > 0 && buttonIndex < 4) {
            trash_Button.SetActive(true);
            reload_Button.SetActive(true);
        } else if (buttonIndex >= 4) {
            trash_Button.SetActive(true);
            reload_Button.SetActive(false);
        }

        // Weapon slots switch the active weapon. A sniper rifle opens the scope and freezes
        // movement, and a close still pending from an earlier release is cancelled so it cannot
        // shut the scope just opened.
        if (buttonIndex >= 0 && buttonIndex < 4) {
            humanPlayerControl.human.humanFireControlSystem.ChangeWeapon(humanPlayerControl.backpack.gameBackpackItemInfos_Weapon[buttonIndex].weapon);
            if (humanPlayerControl.backpack.IsSniperRifle(buttonIndex)) {
                CancelInvoke("DelayCloseSniperRifleMode");
                gameCamera.SniperRifleMode_Open();
                humanPlayerControl.canMove = false;
            } else {
                gameCamera.SniperRifleMode_Close();
                humanPlayerControl.canMove = true;
            }
        }


        // The slot's joystick is handed to ButtonTouch, which drives it while the finger stays
        // down.
        if (gameItemButtons[buttonIndex].joystick != null) {
            joystick = gameItemButtons[buttonIndex].joystick;
            joystick.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The unlock comes first; if the lock belongs to another index, the release is ignored.
    /// Otherwise movement is restored and the scope stops growing before the drop target is
    /// handled.
    /// </summary>
    public void ReleaseButton(int buttonIndex) {
        ButtonUnlock(buttonIndex);
        if (buttonLock) {
            return;
        }

        isTouching = false;

        trash_Button.SetActive(false);
        reload_Button.SetActive(false);

        humanPlayerControl.canMove = true;

        gameCamera.SniperRifleMode_PauseAddSize();

        if (isDragOverOnTrash) {
            CancelInvoke("DelayCloseSniperRifleMode");
            isDragOverOnTrash = false;

            gameCamera.SniperRifleMode_Close();

            // Weapon slots 1-3 are unloaded directly, and heal buttons map to heal slots by
            // subtracting 4 (button 5 becomes heal slot 1).
            if (buttonIndex > 0 && buttonIndex < 4) {
                humanPlayerControl.backpack.UnloadWeapon(buttonIndex, false);
            } else {
                humanPlayerControl.backpack.UnloadHeal(buttonIndex-4, false);
            }
        } else if (isDragOverOnReload) {
            isDragOverOnReload = false;
            CancelInvoke("DelayCloseSniperRifleMode");
            gameCamera.SniperRifleMode_Close();
            humanPlayerControl.backpack.ReloadWeapon(buttonIndex);
        } else {
            CancelInvoke("DelayCloseSniperRifleMode");
            Invoke("DelayCloseSniperRifleMode", 0.8f);
            humanPlayerControl.backpack.UseItem(buttonIndex);
        }

    }

    private void DelayCloseSniperRifleMode() {
        gameCamera.SniperRifleMode_Close();
    }

    private void SearchEnemy(Vector3 direction) {
        humanPlayerControl.SearchEnemy(direction);
    }

    private void StopSearchEnemy() {
        humanPlayerControl.StopSearchEnemy();
    }

    /// <summary>
    /// Walks every touch each frame. Began is taken only when no finger is tracked and the ray hits
    /// a layer-8 button within 50 units. Moved and Ended are handled only for the tracked fingerId.
    /// </summary>
    private void ButtonTouch() {

        for (int i = 0; i < Input.touchCount; i++) {
            if (Input.touches[i].phase == TouchPhase.Began) {
                if (touchingButtonID == -1) {
                    if (Physics.Raycast(nguiCamera.ScreenPointToRay(Input.touches[i].position), out rayHit, 50, 1 << 8)) {
                        if (rayHit.collider.CompareTag("Button")) {
                            touchingButtonID = Input.touches[i].fingerId;
                            isTouching = true;
                            switch (rayHit.collider.name) {
                                case "GameItemButton0_Weapon":
                                    nowTouchButtonIndex = 0;
                                    break;
                                case "GameItemButton1_Weapon":
                                    nowTouchButtonIndex = 1;
                                    break;
                                case "GameItemButton2_Weapon":
                                    nowTouchButtonIndex = 2;
                                    break;
                                case "GameItemButton3_Weapon":
                                    nowTouchButtonIndex = 3;
                                    break;
                                case "GameItemButton4_Heal":
                                    nowTouchButtonIndex = 4;
                                    break;
                                case "GameItemButton5_Heal":
                                    nowTouchButtonIndex = 5;
                                    break;
                                case "GameItemButton6_Heal":
                                    nowTouchButtonIndex = 6;
                                    break;
                            }
                            PressButton(nowTouchButtonIndex);

                            // The joystick is initialized the first time it is used. canNotMove
                            // and the knob's start position set up the dead zone checked on Moved.
                            if (joystick != null) {
                                if (!joystick.isInitialized) {
                                    joystick.Initialized();
                                }
                                
                                canNotMove = true;
                                this.moveDirection = joystick.UpdateJoystick_Moved(nguiCamera.ScreenToWorldPoint(Input.touches[i].position));
                                beganTouchPosition = joystick.joystick_Texture2.position;
                            }
                        }
                    }
                }
            } else if (Input.touches[i].phase == TouchPhase.Moved) {
                if(Input.touches[i].fingerId == touchingButtonID && joystick != null) {
                    this.moveDirection = joystick.UpdateJoystick_Moved(nguiCamera.ScreenToWorldPoint(Input.touches[i].position));

                    if (canNotMove) {
                        // A squared distance of 0.0025 means the knob must move 0.05 world units
                        // before enemy search is allowed.
                        if ((beganTouchPosition - joystick.joystick_Texture2.position).sqrMagnitude >= 0.0025f) {
                            canNotMove = false;
                        }
                    } else {
                        // After that, a search runs every frame in which the knob sits at least
                        // 0.1 units (squared 0.01) from its base.
                        if ((joystick.joystick_Texture1.position - joystick.joystick_Texture2.position).sqrMagnitude >= 0.01f) {
                            SearchEnemy(moveDirection);
                        }
                    }


                }
            } else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled) {
                // The joystick is reset and dropped, and the search stops before the lift-point
                // raycast. That raycast sets the trash or reload flag that ReleaseButton reads.
                if (Input.touches[i].fingerId == touchingButtonID) {
                    isTouching = false;
                    touchingButtonID = -1;
                    if (joystick != null) {
                        joystick.ResetPosition();
                        joystick.gameObject.SetActive(false);
                        joystick = null;
                    }
                    StopSearchEnemy();
                    if (Physics.Raycast(nguiCamera.ScreenPointToRay(Input.touches[i].position), out rayHit, 50, 1 << 8)) {
                        if (rayHit.collider.CompareTag("Button")) {
                            switch (rayHit.collider.name) {
                                case "GameItemButton_Trash":
                                    isDragOverOnTrash = true;
                                    break;
                                case "GameItemButton_Reload":
                                    isDragOverOnReload = true;
                                    break;
                            }
                        }
                    }
                    ReleaseButton(nowTouchButtonIndex);

                }
            }
        }

    }

    /// <summary>
    /// Mouse button 0 version of ButtonTouch. A press is not gated by touchingButtonID, and the
    /// release branch runs on every mouse up.
    /// </summary>
    private void Joystick_PCTest() {
        if (Input.GetMouseButtonDown(0)) {
            if (Physics.Raycast(nguiCamera.ScreenPointToRay(Input.mousePosition), out rayHit, 50, 1 << 8)) {
                if (rayHit.collider.CompareTag("Button")) {
                    switch (rayHit.collider.name) {
                        case "GameItemButton0_Weapon":
                            nowTouchButtonIndex = 0;
                            break;
                        case "GameItemButton1_Weapon":
                            nowTouchButtonIndex = 1;
                            break;
                        case "GameItemButton2_Weapon":
                            nowTouchButtonIndex = 2;
                            break;
                        case "GameItemButton3_Weapon":
                            nowTouchButtonIndex = 3;
                            break;
                        case "GameItemButton4_Heal":
                            nowTouchButtonIndex = 4;
                            break;
                        case "GameItemButton5_Heal":
                            nowTouchButtonIndex = 5;
                            break;
                        case "GameItemButton6_Heal":
                            nowTouchButtonIndex = 6;
                            break;
                    }
                    PressButton(nowTouchButtonIndex);

                    if (joystick != null) {
                        if (!joystick.isInitialized) {
                            joystick.Initialized();
                        }

                        canNotMove = true;
                        this.moveDirection = joystick.UpdateJoystick_Moved(nguiCamera.ScreenToWorldPoint(Input.mousePosition));
                        beganTouchPosition = joystick.joystick_Texture2.position;
                    }
                }
            }

        }

        if (Input.GetMouseButton(0)) {
            if (joystick != null) {
                this.moveDirection = joystick.UpdateJoystick_Moved(nguiCamera.ScreenToWorldPoint(Input.mousePosition));

                if (canNotMove) {
                    if ((beganTouchPosition - joystick.joystick_Texture2.position).sqrMagnitude >= 0.0025f) {
                        canNotMove = false;
                    }
                } else {
                    if ((joystick.joystick_Texture1.position - joystick.joystick_Texture2.position).sqrMagnitude >= 0.01f) {
                        SearchEnemy(moveDirection);
                    }
                }


            }
        }

        if (Input.GetMouseButtonUp(0)) {

            {
                touchingButtonID = -1;
                if (joystick != null) {
                    joystick.ResetPosition();
                    joystick.gameObject.SetActive(false);
                    joystick = null;
                }
                StopSearchEnemy();
                if (Physics.Raycast(nguiCamera.ScreenPointToRay(Input.mousePosition), out rayHit, 50, 1 << 8)) {
                    if (rayHit.collider.CompareTag("Button")) {
                        switch (rayHit.collider.name) {
                            case "GameItemButton_Trash":
                                isDragOverOnTrash = true;
                                break;
                            case "GameItemButton_Reload":
                                isDragOverOnReload = true;
                                break;
                        }
                    }
                }
                ReleaseButton(nowTouchButtonIndex);

            }
        }

    }

    //Events

    public void DriverMode() {
        // Driver mode shows only the car controller; passenger mode shows only the item buttons;
        // human mode shows the joystick and the buttons; parachute mode shows only the joystick.
        // The car weapon button is off in all four.
        Reset();
        humanJoystickController.SetActive(false);
        humanItemButtons.SetActive(false);
        carController.SetActive(true);
        carWeaponButton.SetActive(false);
    }

    public void PassengerMode() {
        Reset();
        humanJoystickController.SetActive(false);
        humanItemButtons.SetActive(true);
        carController.SetActive(false);
        carWeaponButton.SetActive(false);
    }

    public void HumanMode() {
        Reset();
        humanJoystickController.SetActive(true);
        humanItemButtons.SetActive(true);
        carController.SetActive(false);
        carWeaponButton.SetActive(false);
    }

    public void ParachuteMode() {
        Reset();
        humanJoystickController.SetActive(true);
        humanItemButtons.SetActive(false);
        carController.SetActive(false);
        carWeaponButton.SetActive(false);
    }

    public void UnloadEquipment(int equipmentBackpackIndex) {
        humanPlayerControl.backpack.UnloadEquipment(equipmentBackpackIndex);
    }

    /// <summary>
    /// Only forgets the tracked finger and the joystick. The button lock, isTouching and the
    /// trash/reload buttons are left as they are.
    /// </summary>
    public void ClearTouchingButton() {
        touchingButtonID = -1;

        if (joystick != null) {
            joystick.ResetPosition();
            joystick.gameObject.SetActive(false);
            joystick = null;
        }
    }


    /// <summary>
    /// Quick-chat buttons send a localized fixed phrase through SendChat.
    /// </summary>
    public void Attack() {
        SendChat(Localization.Get("Discover enemy!", true));
    }

    public void Defend() {
        SendChat(Localization.Get("I need help!", true));
    }

    public void Retreat() {
        SendChat(Localization.Get("Let's go!", true));
    }

    /// <summary>
    /// Time of the last message actually sent, used for the one-second throttle.
    /// </summary>
    private float lastSendTime;
    public void SendChat(string message) {

        // Spaces are stripped before the block-word check, so spaced-out words still match. A
        // blocked message is swapped for a fixed phrase chosen by language.
        if (SenesitiveWord.HasBlockWords(SenesitiveWord.RemoveChar(message, new string[] { " " }))) {
            if (Localization.language == "English") {
                message = "HAHA";
            } else {
                message = "喵喵喵?";
            }
        }

        // Sends only if more than one second has passed and the text is not empty: a send at 10.0
        // s drops one at 10.8 s and allows one at 11.1 s. The payload is
        // "#Message|name|networkID|teamID|message", sent on the room channel.
        if (Time.time - lastSendTime > 1f && message != string.Empty) {
            lastSendTime = Time.time;
            ChatHandler.Instance.Client.PublishMessage(PlayerInformation.MyRoomChannel, "#Message|" + PlayerInformation.MyName + "|" + PlayerInformation.GetPlayerNetworkID() + "|" + PlayerInformation.MyTeamID + "|" + message, false);
        }
    }
}
