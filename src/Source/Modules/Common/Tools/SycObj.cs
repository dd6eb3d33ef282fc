/*
 * A per-object proxy that SycManager positions and finds by viewID. On the sending side it is
 * moved to the position being sent; on the receiving side it is moved and the data is forwarded to
 * its NetworkHuman or NetworkCar.
 */
using UnityEngine;

/// <summary>
/// 用于同步位置和动作的物体
/// </summary>
public class SycObj : MonoBehaviour
{
    public int viewID;
    public int createrID;
    public bool isHuman;
    public bool isMine;
    public NetworkHuman networkHuman;
    public NetworkCar networkCar;

    private int replyIsOnlineFailedCount = 0;       //回复在线多少次没得到答复

    /// <summary>
    /// Position recorded at the last set or sync and read by NeedSync; it is the transform's
    /// resulting position, which differs from the argument when the proxy is parented.
    /// </summary>
    private Vector3 lastSycPosition;

    public void Initialized(int _viewID, int _createrID, NetworkHuman _networkHuman, bool _isMine)
    {
        isHuman = true;
        viewID = _viewID;
        isMine = _isMine;
        createrID = _createrID;
        networkHuman = _networkHuman;
    }

    public void Initialized(int _viewID, NetworkCar _networkCar)
    {
        isHuman = false;
        viewID = _viewID;
        networkCar = _networkCar;
    }

    public void SetSycObjPosition(Vector3 position)
    {
        // A parented proxy keeps its place and only records where it already is.
        if (transform.parent == null)
        {
            transform.position = position;
        }
        lastSycPosition = transform.position;
    }

    public void Sync_Human(Vector3 position, Vector3 lookDirection, Vector3 moveDirection)
    {
        if (transform.parent == null)
        {
            transform.position = position;
        }
        lastSycPosition = transform.position;
        if (networkHuman != null)
        {
            networkHuman.Sync(position, lookDirection, moveDirection);
        }
    }

    public void Sync_Human(Vector3 position)
    {
        if (transform.parent == null)
        {
            transform.position = position;
        }
        lastSycPosition = transform.position;
        if (networkHuman != null)
        {
            networkHuman.Sync(position);
        }
    }

    public void Sync_Car(Vector3 position, Quaternion rotation, Vector3 velocity)
    {
        if (transform.parent == null)
        {
            transform.position = position;
        }
        lastSycPosition = transform.position;
        if (networkCar != null)
        {
            networkCar.Sync(position, rotation, velocity);
        }
    }

    /// <summary>
    /// Position-only car updates go to Sync2, not Sync.
    /// </summary>
    public void Sync_Car(Vector3 position)
    {
        if (transform.parent == null)
        {
            transform.position = position;
        }
        lastSycPosition = transform.position;
        if (networkCar != null)
        {
            networkCar.Sync2(position);
        }
    }

    /// <summary>
    /// True when any axis differs by more than 0.001 from lastSycPosition; for example, a move from
    /// x 1.0000 to 1.0005 alone returns false.
    /// </summary>
    public bool NeedSync(Vector3 _position)
    {
        if (Mathf.Abs(_position.x - lastSycPosition.x) > 0.001f
            || Mathf.Abs(_position.y - lastSycPosition.y) > 0.001f
            || Mathf.Abs(_position.z - lastSycPosition.z) > 0.001f)
        {
            return true;
        }

        return false;
    }
}
