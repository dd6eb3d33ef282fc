/*
 * Sets up the waiting-room scene on wake. It sets the game state and stores the room name as the
 * chat channel, then joins that channel. It clears the shared floor-collider list and seeds the
 * ambient light from the room name. It then initializes items and cars and picks a random spawn
 * guess. The spawn seed is the team ID when the player has one, or the player's network ID
 * otherwise. The guess is drawn across the full configured map range without snapping to a tile.
 * The player creater searches near the guess for a usable point and calls back with it. The local
 * player is then instantiated there, the camera moves to it, and the tutorial check runs.
 */
using System;
using UnityEngine;

public class InstantiateScene_WaittingRoom : Photon.PunBehaviour
{
    public GameObject bornPointRoot;
    public CreateManager createManager;

    [SerializeField]
    private PlayerCreater playerCreater;

    [SerializeField]
    private MapsManager mapsManager;

    [SerializeField]
    private PlantAndStoneCreater plantAndStoneCreater;

    [SerializeField]
    private GameManager gameManager;

    [SerializeField]
    private GameCamera gameCamera;

    [SerializeField]
    private PoisonGas poisonGas;

    [SerializeField]
    private GameTutorial gameTutorial;

    [SerializeField]
    private AmbientSystem ambientSystem;

    [SerializeField]
    private Vector3 centerPosition;

    [SerializeField]
    private Vector3 randomPosition;

    [SerializeField]
    private Vector2 mapSizeX = new Vector2(0, 4000);

    [SerializeField]
    private Vector2 mapSizeZ = new Vector2(0, 4000);

    private void Awake()
    {
        GameManager.gameState = GameState.OnWaittingRoom;

        // Using the room name as the channel puts every player in this room on the same chat
        // channel.
        PlayerInformation.MyRoomChannel = PhotonNetwork.room.Name;
        ChatHandler.Instance.JoinRoomChannel(PlayerInformation.MyRoomChannel);

        // goCollider is a static list, so this clears colliders recorded in an earlier scene.
        PlayerFloorManager.goCollider.Clear();

        RandomAmbient();
        CreateItemsAndCars();
        RandomMapAndShow();
    }

    public void RandomAmbient()
    {
        UnityEngine.Random.InitState(PhotonNetwork.room.Name.GetHashCode());
        ambientSystem.RandomAmbientlLight();
    }

    public void RandomMapAndShow()
    {
        // Teammates share a seed, so they get the same spot. A solo player's seed comes from their
        // own network ID, so their spot is usually unique to them.
        if (PlayerInformation.MyTeamID != string.Empty)
        {
            Debug.Log("有队伍，同步队伍位置");
            UnityEngine.Random.InitState((PlayerInformation.MyTeamID + PhotonNetwork.room.Name).GetHashCode());
        }
        else
        {
            Debug.Log("没有队伍，随机位置");
            UnityEngine.Random.InitState((PlayerInformation.GetPlayerNetworkID() + PhotonNetwork.room.Name).GetHashCode());
        }

        Debug.Log("随机地图板块");

        // Unlike the big-world scene, both ends of each mapSize range are used here. The camera is
        // moved to this raw guess before a valid spawn point is known.
        randomPosition = new Vector3(UnityEngine.Random.Range(mapSizeX.x, mapSizeX.y), 0, UnityEngine.Random.Range(mapSizeZ.x, mapSizeZ.y));

        gameCamera.SetPosition(randomPosition);

        FindInstantiatePoint();
    }

    private void FindInstantiatePoint()
    {
        Debug.Log("找出可玩家可生成点   " + randomPosition);
        // The chosen point arrives through MoveCameraAndInstantiatePlayer. That point may differ
        // from randomPosition.
        playerCreater.FindInstantiatePoint(randomPosition, 50, MoveCameraAndInstantiatePlayer);
    }

    private void MoveCameraAndInstantiatePlayer(Vector3 _randomPosition)
    {
        Debug.Log("生成玩家   " + _randomPosition);
        GameObject go = PhotonNetwork.Instantiate("Human", _randomPosition, Quaternion.identity, 0);
        go.GetComponent<Human>().Initialized(true, false);
        // The camera moves a second time, from the first guess to the final spawn point.
        gameCamera.SetPosition(_randomPosition);

        gameTutorial.CheckTutorialWasFinished();
    }

    private void CreateItemsAndCars()
    {
        createManager.Initialized();
    }

    void CloseLogo()
    {
        gameManager.DestroyLogo();
        gameManager.StartGameButtonOpen();
    }
}
