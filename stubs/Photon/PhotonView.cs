// Stand-in for PUN 1's PhotonView, PunRPC and PhotonMessageInfo (Photon is not available here): view IDs, owner, RPCs.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a static registry from view ID to PhotonView: a view registers in Awake if it already has
/// an ID, or when its ID is first set after Awake, and leaves in OnDestroy. Find looks views up
/// there, ClearRegistry (run by PhotonServer.Reset) empties it, and RPC and TransferOwnership hand
/// the view to PhotonNetwork.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public readonly double timestamp;

    internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
    {
        this.sender = sender;
        this.timestamp = timestamp;
        photonView = view;
    }

    public override string ToString()
    {
        return string.Format("[PhotonMessageInfo: Sender='{0}' Senttime={1}]", sender, timestamp);
    }
}

public static class Extensions
{
    public static PhotonView GetPhotonView(this GameObject go)
    {
        return go.GetComponent<PhotonView>();
    }
}

public class PhotonView : MonoBehaviour
{
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    static PhotonView()
    {
        PhotonNetwork.Touch();
    }

    public int ownerId;
    [SerializeField]
    private int viewIdField;
    private bool didAwake;

    // The owner comes from the ID (ID / 1000, 0 for scene views); the view is registered once it is awake.
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            bool register = didAwake && viewIdField == 0;
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            viewIdField = value;
            if (register) Register(this);
        }
    }

    public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (!IsOwnerActive && PhotonNetwork.isMasterClient); }
    }

    bool IsOwnerActive { get { return ownerId != 0 && PhotonNetwork.FindPlayer(ownerId) != null; } }

    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        return views.TryGetValue(viewID, out view) && view != null ? view : null;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, null, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
    }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        PhotonNetwork.TransferOwnership(this, newOwner);
    }

    void Awake()
    {
        if (viewIdField != 0) Register(this);
        didAwake = true;
    }

    void OnDestroy()
    {
        Unregister(this);
    }

    // Sets the ID and owner without registering (a prefab's views before it is cloned).
    internal void Preset(int id, int owner)
    {
        viewIdField = id;
        ownerId = owner;
    }

    // As PUN: another live view with the same ID is destroyed, with an error.
    internal static void Register(PhotonView view)
    {
        PhotonView listed;
        if (views.TryGetValue(view.viewID, out listed) && listed != null)
        {
            if (listed == view) return;
            Debug.LogError(string.Format("PhotonView ID duplicate found: {0}. New: {1} old: {2}. Maybe one wasn't destroyed on scene load?! Check for 'DontDestroyOnLoad'. Destroying old entry, adding new.", view.viewID, view, listed));
            Destroy(listed.gameObject);
        }
        views[view.viewID] = view;
    }

    internal static void Unregister(PhotonView view)
    {
        PhotonView listed;
        if (views.TryGetValue(view.viewIdField, out listed) && (object)listed == view) views.Remove(view.viewIdField);
    }

    internal static void ClearRegistry()
    {
        views.Clear();
    }
}
