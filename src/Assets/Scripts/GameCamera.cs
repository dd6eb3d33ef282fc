/*
 * Moves an orthographic camera after a player target each physics step, in one of three modes.
 * Airplane mode pins the camera over the player at y = 0. Parachuting mode does the same and also
 * raises a second camera node above the player, sizing that camera from the player's height,
 * showing clouds once on the way down and hiding the airplane minimap near the ground. Ground mode
 * leads the camera ahead of the player in proportion to speed. It sizes the view from the player's
 * viewPercent, plus a sniper zoom that LateUpdate grows over time, or, in a car, plus an offset
 * that grows with speed.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    [HideInInspector]
    public Transform player;

    public Camera myCamera;

    public float size = 18;

    [SerializeField]
    private int minSize = 18;

    [SerializeField]
    private int maxSize = 36;

    [SerializeField]
    float followSpeed = 1f;

    public const int airplaneMode = 1;
    /// <summary>
    /// 空降摄像机
    /// </summary>
    public const int parachutingMode = 2;
    public const int groundMode = 3;
    public int CameraMode = GameCamera.groundMode;

    /// <summary>
    /// Set only by SetTarget in ground or parachuting mode; ground mode reads it, so SetTarget must
    /// run while one of those modes is active.
    /// </summary>
    HumanProperty humanProperty;
    Vector3 oldPosition;

    [SerializeField]
    Transform groundCameraNode;

    [SerializeField]
    Transform parachutingCameraNode;
    [SerializeField]
    Camera parachutingCamera;

    [SerializeField]
    GameObject miniMapTexture_Aireplane;

    [SerializeField]
    Cloud cloud;

    [SerializeField]
    CloudSystem cloudSystem;

    /// <summary>
    /// Set when clouds first appear and not reset anywhere in this class, so clouds show at most
    /// once.
    /// </summary>
    bool isShowingCloud;

    public void Reset()
    {
        myCamera.orthographicSize = 18;
    }

    public void SetTarget(Transform target)
    {
        player = target;
        if (CameraMode == groundMode || CameraMode == parachutingMode)
        {
            // The target must carry a Human component in these modes.
            humanProperty = player.GetComponent<Human>().humanProperty;
            oldPosition = player.position;
        }
    }

    Rigidbody playerRig;
    int kmh;

    Vector3 targetPosition;

    bool blurStart = false;
    public bool oldEffect = false;

    private void FollowPlayer()
    {
        switch (CameraMode)
        {
            case groundMode:

                if (!oldEffect)
                {
                    // Leads ahead of the player along its facing: at 50 km/h the target sits 15.5
                    // units in front.
                    targetPosition = player.position + player.forward * kmh * 0.31f;
                    transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * followSpeed);
                }
                else
                {
                    targetPosition = player.position;
                    transform.position = targetPosition;
                }

                if (!isSnipeMode)
                {
                    //移动时加送视野
                    if (getOnCar)
                    {
                        CalculateSpeed();
                    }
                    else
                    {
                        kmh = 0;
                        oldPosition = player.position;
                        // viewPercent scales minSize and the result is clamped to [minSize,
                        // maxSize]; for example 150 gives 18 × 1.5 = 27.
                        float extraSize = minSize * (int)humanProperty.viewPercent * 0.01f;
                        size = extraSize < minSize ? minSize : extraSize > maxSize ? maxSize : extraSize;
                        myCamera.orthographicSize = size;
                    }
                }
                else
                {
                    //移动时加送视野
                    if (getOnCar)
                    {
                        CalculateSpeed();
                    }
                    else
                    {
                        kmh = 0;
                        oldPosition = player.position;
                        // Sniper zoom is added before clamping: 27 + 20 = 47, which clamps to 36.
                        float extraSize = minSize * (int)humanProperty.viewPercent * 0.01f + snipeSize;
                        size = extraSize < minSize ? minSize : extraSize > maxSize ? maxSize : extraSize;
                        myCamera.orthographicSize = size;
                    }
                }
                break;

            case airplaneMode:
                targetPosition = player.position;
                targetPosition.y = 0f;
                transform.position = targetPosition;
                break;

            case parachutingMode:
                targetPosition = player.position;
                targetPosition.y = 0f;
                transform.position = targetPosition;

                targetPosition = player.position;
                targetPosition.y += 200;
                targetPosition.x = parachutingCameraNode.position.x;
                targetPosition.z = parachutingCameraNode.position.z;
                parachutingCameraNode.position = targetPosition;
                // Size grows linearly with height, with heights below 0 treated as 0; y = 0 gives
                // 43 and y = 300 gives about 300.
                parachutingCamera.orthographicSize = ((0.8566667f) * (player.position.y < 0 ? 0 : player.position.y) + 43f);

                // Clouds appear at 220 and are removed at 200; hiding the minimap makes that
                // removal happen only once.
                if (player.position.y <= 220 && !isShowingCloud)
                {
                    ShowCloud();
                }

                if (player.position.y <= 200 && miniMapTexture_Aireplane.gameObject.activeSelf)
                {
                    HideMiniMapTexture_Aireplane();
                    HideCloud();
                }
                break;
        }
    }

    private void ShowCloud()
    {
        isShowingCloud = true;

        cloud.transform.position = new Vector3(player.position.x, 255, player.position.z);

        cloud.FadeIn(1.5f);

        cloud.FillOut(100, 350, 6f);
    }

    private void HideCloud()
    {
        cloudSystem.DestroyAllCloud();
        cloud.FadeOut(1.5f);
    }

    private void HideMiniMapTexture_Aireplane()
    {
        miniMapTexture_Aireplane.gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        if (player != null)
        {
            FollowPlayer();
        }
    }

    private void LateUpdate()
    {
        if (blurStart)
        {
        }
        CalculateSnipeSize();
    }

    private void CalculateSpeed()
    {
        // Base size is found as in the on-foot case, then a speed term is added.
        float extraSize = minSize * (int)humanProperty.viewPercent * 0.01f;
        size = extraSize < minSize ? minSize : extraSize > maxSize ? maxSize : extraSize;

        float fixedStepsPerSecond = 1 / Time.fixedDeltaTime;
        // Distance moved since the last physics step times steps per second gives units per
        // second; × 3.6 gives km/h, so 0.2 units at a 0.02 s step gives 10 u/s, which becomes 36
        // km/h.
        float newSpeed = ((oldPosition - player.position).magnitude) * fixedStepsPerSecond;
        kmh = (int)(newSpeed * 3.6f);

        oldPosition = player.position;
        float offsetSize = (0.1f) * kmh;

        // Offset is 0.1 per km/h and is capped at 12, which is reached at 120 km/h; the total is
        // then clamped to [minSize, maxSize].
        offsetSize = offsetSize > 12 ? 12 : offsetSize;
        extraSize = (size + offsetSize > maxSize ? maxSize : (size + offsetSize < minSize ? minSize : size + offsetSize));

        // Eases toward the target size instead of jumping, which smooths speed noise between
        // steps.
        myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, extraSize, Time.fixedDeltaTime);
    }

    public bool addSnipeSize;
    float snipeSize;

    public void CalculateSnipeSize()
    {
        if (addSnipeSize)
        {
            // Grows by 6 per second up to 20, so full zoom takes about 3.3 seconds; pausing keeps
            // the value reached, and closing resets it.
            snipeSize += Time.deltaTime * 6;
            snipeSize = snipeSize >= 20 ? 20 : snipeSize;
        }
    }

    public void OpenBlur()
    {
    }

    public void CloseBlur()
    {
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void AirplaneMode()
    {
        CameraMode = airplaneMode;
    }

    public void ParachutingMode()
    {
        CameraMode = parachutingMode;
    }

    public void GroundMode()
    {
        CameraMode = groundMode;
        // Only ground mode switches between the two camera nodes; the other mode setters change
        // only CameraMode.
        groundCameraNode.gameObject.SetActive(true);
        parachutingCameraNode.gameObject.SetActive(false);
    }

    public bool getOnCar;//上車視野變動
    public bool isSnipeMode;//開啟狙擊鏡

    public void SniperRifleMode_Open()
    {
        isSnipeMode = true;
        addSnipeSize = true;
        snipeSize = 0;
    }

    public void SniperRifleMode_PauseAddSize()
    {
        addSnipeSize = false;
    }

    public void SniperRifleMode_Close()
    {
        isSnipeMode = false;
        addSnipeSize = false;
        snipeSize = 0;
    }
}
