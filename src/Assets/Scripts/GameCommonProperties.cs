/*
 * Copies inspector-set room and team limits into static fields in Awake, so any code can read them
 * without a reference; reads made before this Awake see 0.
 */
using UnityEngine;

public class GameCommonProperties : MonoBehaviour
{
    [SerializeField]
    int _maxPlayersOfTeam;

    [SerializeField]
    int _startGamePlayerCount;

    [SerializeField]
    int _maxPlayersPerRoom;

    [SerializeField]
    int _unlockRoomFriendsCount;

    public static int MaxPlayersOfTeam;
    public static int StartGamePlayerCount;
    public static int MaxPlayersPerRoom;
    public static int UnlockRoomFriendsCount;

    void Awake()
    {
        MaxPlayersOfTeam = _maxPlayersOfTeam;
        StartGamePlayerCount = _startGamePlayerCount;
        MaxPlayersPerRoom = _maxPlayersPerRoom;
        UnlockRoomFriendsCount = _unlockRoomFriendsCount;
    }
}
