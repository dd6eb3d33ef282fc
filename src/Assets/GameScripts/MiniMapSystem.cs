/*
 * Runs the minimap. It creates player and teammate marker objects under itself, switches the
 * second minimap camera and its texture on or off, and each frame prints the game camera's x and z
 * position. camera1 and miniMapTextureRoot1 are not changed by these methods.
 */
using UnityEngine;

public class MiniMapSystem : MonoBehaviour
{
    private Transform gameCamera;

    [SerializeField]
    private GameObject camera1;

    [SerializeField]
    private GameObject camera2;

    [SerializeField]
    private GameObject miniMapTextureRoot1;

    [SerializeField]
    private GameObject miniMapTextureRoot2;

    [SerializeField]
    private GameObject miniMap_Sign_Player_Prefab;

    [SerializeField]
    private GameObject miniMap_Sign_Teammate_Prefab;

    [SerializeField]
    private UILabel x_UILabel;

    [SerializeField]
    private UILabel y_UILabel;

    private void Start()
    {
        // The camera is found by tag in Start, so Update needs an object tagged GameCamera to
        // exist when this starts.
        gameCamera = GameObject.FindWithTag("GameCamera").transform;
    }

    public GameObject GetPlayerSign()
    {
        GameObject go = GameObject.Instantiate(miniMap_Sign_Player_Prefab) as GameObject;
        go.transform.parent = transform;
        return go;
    }

    public GameObject GetTeammateSign()
    {
        GameObject go = GameObject.Instantiate(miniMap_Sign_Teammate_Prefab) as GameObject;
        go.transform.parent = transform;
        return go;
    }

    public void OpenMiniMap_1()
    {
        camera2.SetActive(false);
        miniMapTextureRoot2.SetActive(false);
    }

    public void OpenMiniMap_2()
    {
        camera2.SetActive(true);
        miniMapTextureRoot2.SetActive(true);
    }

    private void Update()
    {
        // Casting to int truncates toward zero, so -12.7 shows as -12 and 12.7 as 12; the z
        // coordinate goes into the y label.
        x_UILabel.text = ((int)(gameCamera.position.x)).ToString();
        y_UILabel.text = ((int)(gameCamera.position.z)).ToString();
    }
}
