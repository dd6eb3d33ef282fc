// Placeholder scenes (stand-ins for the scene files MainMenu, WaittingRoom and BigWorld, not written here): which scene holds which script, the tags looked up, and the entry the host and tests call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class PlaceholderScenes
{
    // Builds the placeholder scenes for SceneManager.LoadScene and the prefabs for Resources.Load / PhotonNetwork.Instantiate.
    public static void Install()
    {
        SceneManager.sceneBuilder = Build;
        Resources.prefabProvider = Prefab;
        // The project's layer collision matrix: the fire control's enemy sphere (layer 12) meets only human (11) and car (23) cores.
        for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(12, layer, layer != 11 && layer != 23);
        // Shots (9) fly through the cores, the enemy spheres and the action triggers (2): they stop only at what they hit.
        foreach (int layer in new[] { 2, 11, 12, 23 }) Physics.IgnoreLayerCollision(9, layer);
    }

    static void Build(string scene)
    {
        Blanks b = new Blanks(scene);
        switch (scene)
        {
            case "MainMenu": MainMenu(b); break;
            case "WaittingRoom": WaittingRoom(b); break;
            case "BigWorld": BigWorld(b); break;
            default: throw new ArgumentException("No placeholder scene " + scene);
        }
        b.Done();
    }

    // The scenes a script lives in (M MainMenu, W WaittingRoom, B BigWorld); blanks make a scene's one object of such a type.
    static readonly Dictionary<Type, string> homes = new Dictionary<Type, string>();

    static void Home(string scenes, params Type[] types) { foreach (Type t in types) homes[t] = scenes; }

    public static bool Lives(Type t, string scene)
    {
        string s;
        return homes.TryGetValue(t, out s) && (scene == null || s.IndexOf(scene[0]) >= 0);
    }

    // The tags the scripts look objects up by (FindWithTag).
    public static readonly Dictionary<Type, string> tags = new Dictionary<Type, string>();

    static PlaceholderScenes()
    {
        Home("M", typeof(ChatHandler), typeof(DataEncryption), typeof(GameCommonProperties), typeof(ChooseSystemLanguage),
            typeof(MainMenuSceneInitialied), typeof(GameInitialize), typeof(GameMainMenu), typeof(GameNetworkInitialized),
            typeof(LoginMenu), typeof(GameOptionsMenu), typeof(GameFrameSetting), typeof(GameResolutionSetting),
            typeof(MessageWindow), typeof(FriendsListMenu), typeof(LastTeammateMenu), typeof(TeammateInfoUI),
            typeof(GamePartyMenu), typeof(CharactersManager), typeof(RequestsWindowsManager), typeof(UICullContent),
            typeof(MatchModeListMenu), typeof(CreateRoomMenu), typeof(CarsStoreMenu), typeof(LDrag), typeof(LDragController),
            typeof(GameGiftMenu), typeof(GameLeaderboardMenu), typeof(Leaderboard), typeof(LeaderboardPlayerInfo),
            typeof(GameTips), typeof(GameExitMenu), typeof(Live), typeof(UnfoldButtonEffect));
        Home("MWB", typeof(ChatSystem), typeof(ChatMenu), typeof(ChatWindow), typeof(GameBGM), typeof(ProgressBarUI),
            typeof(UIButtonEffect));
        Home("MB", typeof(GameNetwork), typeof(FreeGiftTimer));
        Home("W", typeof(InstantiateScene_WaittingRoom), typeof(GameStartCountdown), typeof(IDManager), typeof(PublicRoomButtons),
            typeof(GameTeamMatchSystem), typeof(GameTutorial));
        Home("WB", typeof(GameManager), typeof(GameCamera), typeof(Cloud), typeof(CloudSystem), typeof(CreateManager),
            typeof(BroadcastSystem), typeof(UpdateSystem), typeof(SycManager), typeof(MobileController), typeof(Joystick),
            typeof(GameItemButtonCenter), typeof(EquipmentBackpackMenu), typeof(GamePlayingMenu), typeof(ProgressBarUI),
            typeof(ReloadingUI), typeof(UILabelOutLineColor), typeof(HpUIManager), typeof(GamePool), typeof(WeaponsAndItemsDepot),
            typeof(PhotonVoiceManager), typeof(CarsManager), typeof(PersonSpeak), typeof(PlayerCreater), typeof(MapsManager),
            typeof(PlantAndStoneCreater), typeof(AmbientSystem), typeof(GameSyncTimer), typeof(RateWindow));
        Home("B", typeof(InstantiateScene_BigWorld), typeof(Airplane), typeof(PoisonGas), typeof(PoisonGasTextures),
            typeof(PoisonGasTimeRemainingMessageUI), typeof(SafePoint), typeof(AirDropSystem), typeof(BombingSystem),
            typeof(TeammateManager), typeof(MiniMapSystem), typeof(BackgroundManager), typeof(FlagUIManager), typeof(GameOverMenu),
            typeof(GameWinMenu), typeof(WinLabel), typeof(GameObserverMenu), typeof(Helicopter), typeof(ShareSystem), typeof(CloseRoom));

        foreach (Type t in new[] { typeof(GameManager), typeof(GameCamera), typeof(CreateManager), typeof(GameTeamMatchSystem),
            typeof(BroadcastSystem), typeof(UpdateSystem), typeof(TeammateManager), typeof(SycManager), typeof(MiniMapSystem),
            typeof(BackgroundManager), typeof(PoisonGas), typeof(GamePlayingMenu), typeof(Airplane), typeof(HpUIManager),
            typeof(WeaponsAndItemsDepot), typeof(PhotonVoiceManager), typeof(MobileController), typeof(CarsManager),
            typeof(GameSyncTimer), typeof(PersonSpeak), typeof(GameNetwork), typeof(MessageWindow), typeof(GamePartyMenu),
            typeof(FlagUIManager) })
            tags[t] = t.Name;
        tags[typeof(GameItemButtonCenter)] = "GameButtonCenter";
    }
}
