/*
 * Sets up the big-world scene on wake: it sets the game state, shows the loading screen, seeds
 * Unity's random generator from the room name to pick ambient light, initializes items and cars,
 * then reseeds from team ID plus room name to pick one map tile. SetGameCamera is handed to the
 * map manager as a callback. When the map manager calls it, it points the camera at the airplane
 * and spawns the local player at the airplane's position over the network. Progress-bar targets of
 * 0.33, 0.66, 0.9 and 1.0 are set at those steps. The loading screen closes one second after the
 * player is spawned.
 */
using System;
using UnityEngine;

public class InstantiateScene_BigWorld : Photon.PunBehaviour
{
    public GameObject bornPointRoot;
    public CreateManager createManager;

    public ProgressBarUI networkProgressBarUI;
    public GameObject loading;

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
    private AmbientSystem ambientSystem;

    [SerializeField]
    private Airplane airplane;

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
        GameManager.gameState = GameState.OnBigWorld;
        loading.SetActive(true);

        // goCollider is a static list, so entries left over from an earlier scene stay unless they
        // are cleared here.
        PlayerFloorManager.goCollider.Clear();

        networkProgressBarUI.Initialized(0);

        RandomAmbient();
        CreateItemsAndCars();
        RandomMapAndShow();
    }

    public void RandomAmbient()
    {
        // Seeding from the room name's hash means clients that compute the same hash draw the same
        // ambient light values.
        UnityEngine.Random.InitState(PhotonNetwork.room.Name.GetHashCode());
        ambientSystem.RandomAmbientlLight();
    }

    public void RandomMapAndShow()
    {
        // Adding the team ID to the seed gives teammates the same random sequence, and so the same
        // map tile. Other teams can land on a different tile.
        UnityEngine.Random.InitState((PlayerInformation.MyTeamID + PhotonNetwork.room.Name).GetHashCode());

        Debug.Log("随机地图板块");

        // Only the upper ends of mapSizeX and mapSizeZ are used here. The lower ends are ignored,
        // and the range always starts at 0.
        centerPosition = new Vector3(UnityEngine.Random.Range(0, mapSizeX.y), 0, UnityEngine.Random.Range(0, mapSizeZ.y));

        Vector2 mapNum;
        // The map is treated as 1000-unit tiles. For example, x = 2345.6 gives tile column 2, and
        // the snapped centre x becomes 2 * 1000 + 500 = 2500.
        mapNum.x = Mathf.FloorToInt(centerPosition.x / 1000);

        mapNum.y = Mathf.FloorToInt(centerPosition.z / 1000);

        centerPosition.x = mapNum.x * 1000 + 500;
        centerPosition.z = mapNum.y * 1000 + 500;

        randomPosition = centerPosition;

        // The rest of the setup continues in SetGameCamera, which the map manager invokes after it
        // shows tile (x, y).
        mapsManager.ShowMap((int)mapNum.x, (int)mapNum.y, SetGameCamera);
        networkProgressBarUI.SetTargetSliderValue(0.66f);
    }

    private void InstantiatePlayer(Vector3 position)
    {
        Debug.Log("生成玩家   " + position);
        // PhotonNetwork.Instantiate creates the "Human" prefab as a networked object owned by this
        // client, in group 0.
        GameObject go = PhotonNetwork.Instantiate("Human", position, Quaternion.identity, 0);
        go.GetComponent<Human>().Initialized(true, false);
        networkProgressBarUI.SetTargetSliderValue(1.0f);
        // Invoke looks the method up by its string name, so renaming CloseLoadingTexture would
        // silently stop the loading screen from closing.
        Invoke("CloseLoadingTexture", 1);
    }

    private void CreateItemsAndCars()
    {
        createManager.Initialized();
        networkProgressBarUI.SetTargetSliderValue(0.33f);
    }

    private void SetGameCamera()
    {
        // The camera switches to airplane mode and follows the airplane before the player is
        // spawned at the airplane's position.
        gameCamera.AirplaneMode();
        gameCamera.SetTarget(airplane.transform);
        networkProgressBarUI.SetTargetSliderValue(0.9f);
        InstantiatePlayer(airplane.transform.position);
    }

    void CloseLoadingTexture()
    {
        loading.SetActive(false);
        networkProgressBarUI.Close();
    }
}
