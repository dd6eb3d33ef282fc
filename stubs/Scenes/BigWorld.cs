// Placeholder scene "BigWorld" (stand-in for the scene file, not written here): the battle's scripts, what they look up, the gas steps and the plane.
using UnityEngine;

public static partial class PlaceholderScenes
{
    static void BigWorld(Blanks b)
    {
        World(b, false);
        // Up to 10 clouds around the camera; the camera's own cloud shows only while the player parachutes through it.
        Blanks.Set(b.Make<CloudSystem>(), "maxCount", 10);
        b.Make<Cloud>().gameObject.SetActive(false);
        // The map: 4x4 tiles of 1000 (map2DArray[x].maps[z]); what a tile instantiates when the camera comes near: a
        // barrel (hidden when far) and a lake.
        MapsManager maps = b.Make<MapsManager>();
        GameObject barrel = Prefab("Barrel"), lake = Prefab("hu");
        maps.map2DArray = new Map2DArray[4];
        for (int x = 0; x < 4; x++)
        {
            maps.map2DArray[x] = new Map2DArray { maps = new Map[4] };
            for (int z = 0; z < 4; z++)
            {
                Map tile = maps.map2DArray[x].maps[z] = Blanks.Child(maps.gameObject, "Map" + x + z).AddComponent<Map>();
                tile.transform.position = new Vector3(x * 1000 + 500, 0, z * 1000 + 500);
                tile.prefabInstantiaInfos = new[] {
                    new PrefabInstantiaInfo { prefab = barrel, parent = tile.gameObject, localPosition = new Vector3(100, 0, 100), localSize = Vector3.one },
                    new PrefabInstantiaInfo { prefab = lake, parent = tile.gameObject, localPosition = new Vector3(200, 0, 200), localSize = Vector3.one } };
            }
        }
        b.Make<MapCreater>().map2DArray = maps.map2DArray;
        b.Make<TeammateManager>();
        MiniMapSystem map = b.Make<MiniMapSystem>();
        Blanks.Set(map, "miniMap_Sign_Player_Prefab", Prefab("MiniMapSign"));
        Blanks.Set(map, "miniMap_Sign_Teammate_Prefab", Prefab("MiniMapSign"));
        b.Make<BackgroundManager>();
        b.Make<FlagUIManager>();
        b.Make<SafePoint>();

        // The item points scattered over the map (CreateManager puts a random item on each at start): one every 400 m.
        CreateManager items = b.Make<CreateManager>();
        items.randomItemsCreatePoints = new RandomItemsCreatePoint[10 * 10];
        for (int i = 0; i < items.randomItemsCreatePoints.Length; i++)
        {
            items.randomItemsCreatePoints[i] = b.Other("RandomItemsCreatePoint", typeof(RandomItemsCreatePoint)).GetComponent<RandomItemsCreatePoint>();
            items.randomItemsCreatePoints[i].transform.position = new Vector3(200 + 400 * (i % 10), 1, 200 + 400 * (i / 10));
        }

        PoisonGas gas = b.Make<PoisonGas>();
        Blanks.Set(gas, "centerPosition", new Vector3(2000, 0, 2000));
        Blanks.Set(gas, "moveRangeX", new Vector2(1000, 1000));
        gas.toMinimumSizeUsedTime_Minute = 10;
        Blanks.Set(gas, "startTime", 120);
        Blanks.Set(gas, "textureScale", 40f);
        Blanks.Set(gas, "maxSize", 40f);
        gas.sizeOfStep = new[] { 24f, 16f, 10f, 6f, 3f, 1f };
        Blanks.Set(gas, "damagePercentOfStep", new[] { 0.01f, 0.02f, 0.03f, 0.05f, 0.08f, 0.1f });
        gas.pauseTimeOfStep = new[] { 60f, 60f, 45f, 45f, 30f, 30f };
        b.Layout(gas, "-poisonGas_SafeTexture", "poisonGasTextures_Poison", "poisonGasTextures_Safe", "-poisonGasTimeRemainingMessageUI_CN",
            "-poisonGasTimeRemainingMessageUI_EN", "wuRenderer", "wu2Renderer");
        Blanks.Set(Blanks.Get(gas, "poisonGasTimeRemainingMessageUI_CN"), "isCN", true);
        // The leave-the-gas warning: hidden until the player is in the gas, its label's text as the scene has it.
        GamePlayingMenu playing = b.Make<GamePlayingMenu>();
        UILabelOutLineColor warning = (UILabelOutLineColor)Blanks.Get(playing, "warning_LeaveThePoisonGas_UILabelOutLineColor");
        b.Layout(warning, ":UILabel");
        warning.GetComponent<UILabel>().text = "你在毒雾中，请尽快离开";
        warning.gameObject.SetActive(true);
        ((Component)Blanks.Get(playing, "warning_LeaveThePoisonGas_TweenAlpha")).gameObject.SetActive(false);

        AirDropSystem drops = b.Make<AirDropSystem>();
        Blanks.Set(drops, "mapCenterPoint", new Vector3(2000, 0, 2000));
        drops.airDropZones = new[] { new AirDropZone { rangeX = new Vector2(0, 4000), rangeZ = new Vector2(0, 4000) } };
        Blanks.Set(drops, "airDrop_Prefab", Prefab("AirDrop").GetComponent<AirDrop>());
        Blanks.Set(b.Make<BombingSystem>(), "bombing_Prefab", Prefab("Bombing").GetComponent<Bombing>());

        // The cars' places on the ground, every 1000 m across the map (each gets a car or none, as RandomCarsCreatePoint draws).
        RandomCarsCreatePoint[] carPoints = new RandomCarsCreatePoint[16];
        for (int i = 0; i < carPoints.Length; i++)
        {
            carPoints[i] = b.Other("RandomCarsCreatePoint", typeof(RandomCarsCreatePoint)).GetComponent<RandomCarsCreatePoint>();
            carPoints[i].transform.position = new Vector3(500 + 1000 * (i % 4), 0, 500 + 1000 * (i / 4));
        }
        b.Make<CreateManager>().randomCarsCreatePoints = carPoints;

        // The result menu: the rank inside "survivor", which a win or a lost connection swaps for its own line.
        GameOverMenu over = b.Make<GameOverMenu>();
        Menu(over, b, "survivor/survivor_UILabel:TweenScale", "kill_UILabel:TweenScale", "getMoney_UILabel:TweenScale",
            "playerMoney_UILabel:TweenScale", "newScore:TweenScale:TweenAlpha:TweenRotation", "getNextFreeGiftLeftTime_UILabel:UILocalize",
            "-win:UILabel", "-disconnect:UILabel", "-openWhenScreenshot");
        ((GameObject)Blanks.Get(over, "win")).GetComponent<UILabel>().text = "幸存成功";
        ((GameObject)Blanks.Get(over, "disconnect")).GetComponent<UILabel>().text = "网络已断开";
        b.Layout(over, "getNextFreeGiftLeftTime_WaitForTime/getNextFreeGiftLeftTime_UILabel", "getNextFreeGiftLeftTime_GetGift:UILabel");
        ((GameObject)Blanks.Get(over, "getNextFreeGiftLeftTime_GetGift")).GetComponent<UILabel>().text = "Get gift";
        GameWinMenu win = b.Make<GameWinMenu>();
        Menu(win, b, "-particleCamera", "buttons", "-win:TweenAlpha:TweenScale", "-win/win_cn_UILabel:UILabel", "-win/win_en_UILabel:UILabel",
            "playerMoney_UILabel:TweenScale", "add_playerMoney_UILabel:TweenScale");
        ((GameObject)Blanks.Get(win, "win_cn_UILabel")).GetComponent<UILabel>().text = "幸存成功";
        ((GameObject)Blanks.Get(win, "win_en_UILabel")).GetComponent<UILabel>().text = "WIN";
        b.Make<WinLabel>().transform.parent = win.transform;
        Menu(b.Make<GameObserverMenu>(), b);
        Menu(b.Make<Helicopter>(), b);
        b.Make<ShareSystem>();
        b.Make<FreeGiftTimer>();
        b.Make<CloseRoom>();

        Airplane plane = b.Make<Airplane>();
        plane.mapCenterPoint = new Vector3(2000, 300, 2000);
        plane.moveSpeed = 80;
        Blanks.Set(plane, "chatBubble_Prefab", Prefab("ChatBubble").GetComponent<ChatBubble>());
        b.Layout(plane, "-parachutingButton", "chatBubbleRoot");
        b.Make<ProgressBarUI>();
        b.Make<InstantiateScene_BigWorld>();
        b.Make<GameManager>();
    }
}
