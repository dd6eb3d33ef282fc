/*
 * Draws a debug label listing the current team members, or a fixed fallback label when
 * PlayerInformation.MyTeamID is empty.
 */
using UnityEngine;

public class DebugTeamInfo : MonoBehaviour
{

    private void OnGUI()
    {
        if (PlayerInformation.MyTeamID != string.Empty)
        {
            GUILayout.Label("现在队伍人员：" + TeamInfosManager.myTeamInfo.DebugList());
        }
        else
        {
            GUILayout.Label("没有队伍");
        }
    }
}
