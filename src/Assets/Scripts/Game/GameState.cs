//游戏状态
public enum GameState
{
    //主菜单（MainMenuSceneInitialied 与 GameManager 设 OnMenu，聊天部分按 OnMainMenu 判断，两者同一状态）
    OnMenu,
    OnMainMenu = OnMenu,
    OnWaittingRoom,
    OnBigWorld,
    Pause,
    End
}
