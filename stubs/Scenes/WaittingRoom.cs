// Placeholder scene "WaittingRoom" (stand-in for the scene file, not written here): the room's scripts, what they look up, and its ground.
using UnityEngine;

public static partial class PlaceholderScenes
{
    static void WaittingRoom(Blanks b)
    {
        World(b, true);
        b.Make<GameTeamMatchSystem>();
        b.Make<IDManager>();
        b.Make<PublicRoomButtons>();
        GameTutorial tutorial = b.Make<GameTutorial>();
        b.Layout(tutorial, "-tutorials_cn[2]", "-tutorials_en[2]");
        for (int i = 0; i < 2; i++)
        {
            tutorial.tutorials_cn[i].gameObject.AddComponent<UILabel>().text = "教程 " + (i + 1);
            tutorial.tutorials_en[i].gameObject.AddComponent<UILabel>().text = "Tutorial " + (i + 1);
        }
        b.Layout(b.Make<GameStartCountdown>(), "time_UILabel", "-loadingGO");
        b.Make<InstantiateScene_WaittingRoom>();
        b.Make<GameManager>();
    }

    // What the waiting room and the big world share: the camera, the systems, the HUD and controls, the pools, the
    // depots, and the ground the player is placed on (a raycast for Lawn/Desert/Road). The scene's entry script
    // (which sets the game state) and then the GameManager (whose Awake reads it) come after, in that order.
    // The Human prefab is built here (if the menu has not built it), before PhotonNetwork.Instantiate("Human") needs it.
    static void World(Blanks b, bool waittingRoom)
    {
        GameObject ground = b.Other("Ground", typeof(BoxCollider));
        ground.tag = "Lawn";
        ground.transform.position = new Vector3(2000, -0.5f, 2000);
        ground.GetComponent<BoxCollider>().size = new Vector3(4000, 1, 4000);
        b.Other("ItemDescriptionRoot").tag = "ItemDescriptionRoot";
        Camera ngui = b.Other("NGUICamera", typeof(Camera)).GetComponent<Camera>();
        ngui.tag = "NGUICamera";

        Prefab("Human");
        GamePool pool = b.Make<GamePool>();
        b.Layout(pool, "gameObjectPools[12]");
        string[] pooled = { "Bullet", "Particle1", "Particle2", "Particle3", "HpUI", "FlagUI", "Particle6", "Rocket", "Particle8",
            "Particle9", "HpChangeValueText", "Particle11" };
        for (int i = 0; i < pooled.Length; i++)
        {
            pool.gameObjectPools[i].objPrefab = Prefab(pooled[i]);
            pool.gameObjectPools[i].maxInitializationCount = 20;
        }
        b.Make<GameSyncTimer>();

        GameCamera camera = b.Make<GameCamera>();
        b.Layout(camera, "myCamera", "groundCameraNode", "parachutingCameraNode/parachutingCamera");
        camera.myCamera.tag = "MainCamera";
        CloudSystem clouds = b.Make<CloudSystem>();
        Blanks.Set(clouds, "cloudPrefabs", new[] { Prefab("Cloud") });
        Blanks.Set(clouds, "gameCamera", camera.transform);

        b.Make<UpdateSystem>();
        Blanks.Set(b.Make<SycManager>(), "sycObj_Prefab", Prefab("SycObj").GetComponent<SycObj>());
        BroadcastSystem broadcast = b.Make<BroadcastSystem>();
        Blanks.Set(broadcast, "broadcastMessage_Prefab", Prefab("BroadcastMessage").GetComponent<UILabel>());
        b.Make<HpUIManager>();
        b.Make<PhotonVoiceManager>();
        b.Make<PersonSpeak>();
        b.Make<CreateManager>();
        Depot(b.Make<WeaponsAndItemsDepot>());
        b.Make<CarsManager>().carInfo = new[] { Prefab("Car2").GetComponent<CarInfo>(), Prefab("Car18").GetComponent<CarInfo>(),
            Prefab("Car24").GetComponent<CarInfo>() };
        Blanks.Set(b.Make<PlayerCreater>(), "layer", (LayerMask)1);
        b.Make<MapsManager>();
        b.Make<PlantAndStoneCreater>();
        b.Layout(b.Make<AmbientSystem>(), "ambientlLights[4]");

        GamePlayingMenu playing = b.Make<GamePlayingMenu>();
        b.Layout(playing, "-tips_Reloading_TweenAlpha", "-tips_GetItem_TweenAlpha/tips_GetItem_UILabel",
            "-tips_BackpackWasFull_TweenAlpha", "-tips_WeaponWasFull_TweenAlpha", "-money_TweenAlpha/money_UILabel", "-money_TweenScale",
            "-warning_LeaveThePoisonGas_TweenAlpha/warning_LeaveThePoisonGas_UILabelOutLineColor", "-gameTarget",
            "-healing_ProgressBarUI", "-rescuing_ProgressBarUI");
        // The full-backpack tips' texts (scene text).
        b.Layout(playing, "tips_BackpackWasFull_TweenAlpha/tips_BackpackWasFull:UILabel", "tips_WeaponWasFull_TweenAlpha/tips_WeaponWasFull:UILabel");
        Blanks.Find(playing.transform, "tips_BackpackWasFull").GetComponent<UILabel>().text = "背包已满";
        Blanks.Find(playing.transform, "tips_WeaponWasFull").GetComponent<UILabel>().text = "武器栏已满";
        GameItemButtonCenter buttons = b.Make<GameItemButtonCenter>();
        EquipmentBackpackMenu equipment = b.Make<EquipmentBackpackMenu>();
        Menu(equipment, b, "equipmentBackpackUIs[6]");
        foreach (EquipmentBackpackUI slot in (EquipmentBackpackUI[])Blanks.Get(equipment, "equipmentBackpackUIs"))
            b.Layout(slot, "-root", "root/equipmentTexture_UISprite", "root/equipmentName_UILabel", "root/equipmentProperty_UILabel");
        b.Layout(buttons, "humanJoystickController", "humanItemButtons", "-carController", "-carWeaponButton", "-getOnCarButton",
            "-getOffCarButton", "-carWasFullButton", "-pickItemButton", "-rescueButton", "-trash_Button", "-reload_Button");
        GameObject sticks = (GameObject)Blanks.Get(buttons, "humanJoystickController"), row = (GameObject)Blanks.Get(buttons, "humanItemButtons");
        MobileController mobile = b.Make<MobileController>();
        b.Layout(mobile, "joystick");
        Joystick stick = (Joystick)Blanks.Get(mobile, "joystick");
        stick.transform.parent = sticks.transform;
        stick.gameObject.SetActive(!waittingRoom);
        sticks.SetActive(waittingRoom);
        row.SetActive(waittingRoom);
        buttons.gameItemButtons = new GameItemButton[7];
        for (int i = 0; i < 7; i++)
        {
            GameItemButton button = Blanks.Child(row, "GameItemButton" + i + (i < 4 ? "_Weapon" : "_Heal")).AddComponent<GameItemButton>();
            button.itemButtonIndex = i;
            button.gameObject.tag = "Button";
            button.gameObject.layer = 8;
            b.Layout(button, "=boxCollider", "item_UISprite", "itemCount_UILabel");
            if (i < 4) b.Layout(button, "-joystick"); else b.None(button, "joystick");
            // The heal buttons show only while their kind is held.
            if (i >= 4) Blanks.Set(button, "isNothingCloseButton", true);
            if (i >= 4) button.gameObject.SetActive(false);
            buttons.gameItemButtons[i] = button;
            HudButton(button.gameObject, new Vector3(1.5f + i, -4, 1));
        }
        // Dragging a held item button onto these drops or reloads it (the touch's ray finds them by name).
        HudButton((GameObject)Blanks.Get(buttons, "trash_Button"), new Vector3(4, 2.5f, 1)).name = "GameItemButton_Trash";
        HudButton((GameObject)Blanks.Get(buttons, "reload_Button"), new Vector3(6, 2.5f, 1)).name = "GameItemButton_Reload";
        foreach (Component c in new Component[] { mobile, buttons, stick })
            Blanks.Set(c, "nguiCamera", ngui);

        b.Make<ChatSystem>();
        b.Layout(b.Make<ChatMenu>(), "uiInput");
        b.Make<ChatWindow>();
        b.Make<GameBGM>();
        Menu(b.Make<RateWindow>(), b);
    }

    // A HUD button the NGUI camera's touch rays hit (layer 8, tag Button): a unit box in front of the camera, bottom-right
    // row for the item buttons (screen x 748 + 72 i, y 72 at 1280x720), trash and reload above them (928 / 1072, 540).
    static GameObject HudButton(GameObject go, Vector3 position)
    {
        go.tag = "Button";
        go.layer = 8;
        go.transform.position = position;
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.size = new Vector3(0.9f, 0.9f, 0.1f);
        return go;
    }

    // The weapons and items the depot hands out: virtualGameItems in GameItemName order (medical, weapons, equipment).
    static void Depot(WeaponsAndItemsDepot depot)
    {
        depot.pistolWeapon = Prefab("PistolWeapon");
        depot.shotgunWeapon = Prefab("ShotgunWeapon");
        depot.machineGunWeapon = Prefab("GatlingGunWeapon");
        depot.rpgWeapon = Prefab("RPGWeapon");
        depot.grenadeWeapon = Prefab("GrenadeWeapon");
        depot.ak47Weapon = Prefab("AK47Weapon");
        depot.sniperRifleWeapon = Prefab("SniperRifleWeapon");
        depot.virtualGameItems = new GameItem[GameItemName.Telescope - GameItemName.EnergyDrink + 1];
        for (int i = 0; i < depot.virtualGameItems.Length; i++)
            depot.virtualGameItems[i] = Prefab((GameItemName.EnergyDrink + i).ToString()).GetComponent<GameItem>();
    }
}
