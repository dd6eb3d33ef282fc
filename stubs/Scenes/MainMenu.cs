// Placeholder scene "MainMenu" (stand-in for the scene file, not written here): the menu's scripts and what they look up.
using System.Collections.Generic;
using UnityEngine;

public static partial class PlaceholderScenes
{
    // (The Human prefab is built here already: see Human in Prefabs.cs.)
    static void MainMenu(Blanks b)
    {
        Prefab("Human");
        b.Make<ChooseSystemLanguage>();
        DataEncryption codes = b.Make<DataEncryption>();
        codes._dataEncryptionPackages = new List<DataEncryptionPackage> {
            Codes("Money", "Qa7XmLp9Rz4Tb6Nc1Wd8"), Codes("OwnCars", "Ve3Hk5Js0Gu2Fy7Ci4Bo"), Codes("UsingCarNum", "Pe6Dw9Aq3Zr1Sx8Ev5Ol") };
        GameCommonProperties common = b.Make<GameCommonProperties>();
        Blanks.Set(common, "_maxPlayersOfTeam", 4);
        Blanks.Set(common, "_startGamePlayerCount", 2);
        Blanks.Set(common, "_maxPlayersPerRoom", 40);
        Blanks.Set(common, "_unlockRoomFriendsCount", 3);
        b.Make<ChatHandler>();
        b.Make<GameNetwork>();
        b.Make<FreeGiftTimer>();
        b.Make<ProgressBarUI>();

        b.Layout(b.Make<MessageWindow>(), "-uiPanel", "uiPanel/message_UILabel", "uiPanel/tweenAlpha", "uiPanel/tweenPosition");
        b.Layout(b.Make<FriendsListMenu>(), "-uiPanel", "uiPanel/myID_UILabel", "uiPanel/scrollView_UIPanel/friendListRoot");
        Blanks.Set(b.Make<FriendsListMenu>(), "friendInfoUI_Prefab", Prefab("FriendInfoUI").GetComponent<FriendInfoUI>());
        LastTeammateMenu last = b.Make<LastTeammateMenu>();
        Blanks.Set(last, "lastTeammateInfoUI_Prefab", Prefab("LastTeammateInfoUI").GetComponent<LastTeammateInfoUI>());
        last.gameObject.SetActive(false);

        TeammateInfoUI me = b.Make<TeammateInfoUI>();
        b.Layout(me, "-isReady_GO");
        me.gameObject.SetActive(false);
        GamePartyMenu party = b.Make<GamePartyMenu>();
        b.Layout(party, "-leaveParty_Button", "-ready_Button", "-cancelReady_Button", "fastMatch_Single_Button", "-fastMatch_Team_Button",
            "fastMatch_Team2_Button", "roomButtons_Button", "-players[4]", "-teammateInfoUIs[4]");
        ((GameObject[])Blanks.Get(party, "players"))[0].SetActive(true);
        ((TeammateInfoUI[])Blanks.Get(party, "teammateInfoUIs"))[0] = me;
        Blanks.Set(b.Make<CharactersManager>(), "characterPrefabs", new[] { Prefab("Character"), Prefab("Character1"), Prefab("Character2") });
        b.Layout(b.Make<RequestsWindowsManager>(), "-requestsWindow", "requestsWindow/content_UILabel");

        Menu(b.Make<GameOptionsMenu>(), b, "shadow_UIButtonEffect", "bgm_UIButtonEffect", "frameRate_UIButtonEffect");
        foreach (string[] state in new[] { new[] { "shadow", "Shadows on", "Shadows off" }, new[] { "bgm", "BGM on", "BGM off" }, new[] { "frameRate", "30 FPS", "60 FPS" } })
        {
            UIButtonEffect effect = (UIButtonEffect)Blanks.Get(b.Make<GameOptionsMenu>(), state[0] + "_UIButtonEffect");
            Blanks.Set(effect, "uiLabel_On_String", state[1]);
            Blanks.Set(effect, "uiLabel_Off_String", state[2]);
        }
        ((AudioSource)Blanks.Get(b.Make<GameBGM>(), "myAudioSource")).clip = new AudioClip(); // the menu music on its source
        b.Make<GameFrameSetting>();
        b.Make<GameResolutionSetting>();
        Menu(b.Make<CreateRoomMenu>(), b, "roomName_UIInput");
        Menu(b.Make<MatchModeListMenu>(), b);
        ChatMenu chat = b.Make<ChatMenu>();
        b.Layout(chat, "uiInput");
        b.Make<ChatSystem>();
        b.Make<ChatWindow>().transform.parent = chat.transform;

        CarsStore(b);
        Menu(b.Make<GameGiftMenu>(), b, "bigMoney", "-gameMoney_UILabel:TweenScale", "-getMoneyCount_UILabel", "-backButton", "-smallMoney_TweenPositions[5]");
        GameLeaderboardMenu ranks = b.Make<GameLeaderboardMenu>();
        Menu(ranks, b, "listRoot");
        ranks.chiJiPerWeekPlayerInfoUI_Prafab = Prefab("ChiJiPerWeekPlayerInfoUI").GetComponent<ChiJiPerWeekPlayerInfoUI>();
        for (int i = 0; i < 3; i++)
        {
            Leaderboard board = b.Other("Leaderboard" + i, typeof(Leaderboard)).GetComponent<Leaderboard>();
            Blanks.Set(board, "leaderboardNum", i);
            Blanks.Set(board, "leaderboardPlayerInfo_Prefab", Prefab("LeaderboardPlayerInfo"));
            Menu(board, b, "instantiatePoint", "myLeaderboardPlayerInfo", "bgs/connecting_UILabel:UILocalize");
        }
        GameTips tips = b.Make<GameTips>();
        tips.tips = new[] { "Tip 1", "Tip 2", "Tip 3" };
        Menu(b.Make<GameExitMenu>(), b);
        b.Make<Live>();
        b.Layout(b.Make<UnfoldButtonEffect>(), "-button1", "-button2");
        b.Layout(b.Make<LoginMenu>(), "edtNickname", "messages");

        GameMainMenu main = b.Make<GameMainMenu>();
        b.Layout(main, "node/playerName_UILabel", "node/playerName_UIInput", "node/playerCount_UILabel", "node/buttons",
            "-messages", "-waitingMenu", "-warnningMenu");
        UIInput nameInput = (UIInput)Blanks.Get(main, "playerName_UIInput");
        nameInput.label = nameInput.gameObject.AddComponent<UILabel>();
        Blanks.Set(party, "buttons", main.buttons);
        b.Make<MainMenuSceneInitialied>();
        b.Make<GameInitialize>();
        GameNetworkInitialized network = b.Make<GameNetworkInitialized>();
        Blanks.Set(network, "buttons", main.buttons);
        Blanks.Set(network, "chatMenu", chat);
        b.Layout(network, "noticeGO/notice_UILabel", "gameVersion_UILabel", "-idLimitMessage", "-connectToChatServerMessage");
    }

    // A menu its scripts open with SetActive(true): starts hidden.
    static void Menu(Component menu, Blanks b, params string[] layout)
    {
        b.Layout(menu, layout);
        menu.gameObject.SetActive(false);
    }

    // The car store: the cars on its turntable (CarInfo, colours, the buy animation), hp icons, a drag surface.
    static void CarsStore(Blanks b)
    {
        CarsStoreMenu store = b.Make<CarsStoreMenu>();
        Menu(store, b, "carName_UILabel:UILocalize", "carStunt_UILabel:UILocalize", "playerMoney_UILabel:TweenScale",
            "moneyPrice/carNeedMoney_Money_UILabel", "cashPrice/carNeedMoney_Cash_UILabel", "-hps[6]", "hps5/hp_UILabel", "carInfos[3]", "buyCarButton:UILabel", "chooseCarButton:UILabel");
        ((GameObject)Blanks.Get(store, "buyCarButton")).GetComponent<UILabel>().text = "Buy";
        ((GameObject)Blanks.Get(store, "chooseCarButton")).GetComponent<UILabel>().text = "Choose";
        int[] nums = { 2, 18, 24 }, money = { 0, 500, 1000 }, hp = { 3, 4, 6 };
        for (int i = 0; i < store.carInfos.Length; i++)
        {
            CarInfo car = store.carInfos[i];
            car.carName = "Car" + nums[i]; car.carNum = nums[i]; car.hp = hp[i]; car.money = money[i]; car.stunt = string.Empty;
            car.gameObject.AddComponent<TweenRotation>();
            car.transform.localPosition = new Vector3(i * 10, 0, 0);
            Blanks.Set(car.gameObject.AddComponent<CarChangeColor>(), "carColorInfos", new[] {
                new CarColorInfo { carColor = CarColor.Default, material = new Material((Shader)null) },
                new CarColorInfo { carColor = CarColor.Red, material = new Material((Shader)null) } });
        }
        LDrag drag = b.Make<LDrag>();
        b.Layout(drag, "cam", "movementTarget", "dragArea:BoxCollider");
        drag.transform.parent = store.transform;
        drag.indexMax = store.carInfos.Length - 1;
        drag.separationDistance = 10;
        Blanks.Set(drag, "layer", (LayerMask)1);
        Blanks.Set(drag, "reverse", 1);
        Blanks.Set(drag, "slideMultiplier", 1f);
        Transform area = Blanks.Find(drag.transform, "dragArea");
        area.localPosition = new Vector3(0, 0, 10);
        area.GetComponent<BoxCollider>().size = new Vector3(1000, 1000, 1);
    }

    // An encryption table of the saved data (DataEncryption): each digit's two-letter code.
    static DataEncryptionPackage Codes(string name, string codes)
    {
        DataEncryptionPackage p = new DataEncryptionPackage(name, new string[0]);
        for (int i = 0; i < 10; i++)
        {
            p.originals.Add(i.ToString());
            p.encryptions.Add(codes.Substring(i * 2, 2));
        }
        return p;
    }
}
