using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on every player object, so the wildlife and the zombies can find the players near them.
/// </summary>
[RequireComponent(typeof(PhotonView))]
public class NetworkPlayerMove : MonoBehaviour
{
    /// <summary>
    /// Keyed by PhotonView id; filled in Start and emptied in OnDestroy, so a player is only
    /// listed while its object exists.
    /// </summary>
    public static Dictionary<int, NetworkPlayerMove> AllPlayersByViewId = new Dictionary<int, NetworkPlayerMove>();

    [HideInInspector]
    public PhotonView PView;

    void Awake()
    {
        PView = GetComponent<PhotonView>();
    }

    void Start()
    {
        AllPlayersByViewId.Add(PView.viewID, this);
    }

    void OnDestroy()
    {
        AllPlayersByViewId.Remove(PView.viewID);
    }
}
