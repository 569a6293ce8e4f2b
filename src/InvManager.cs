using UnityEngine;

/// <summary>
/// Drops items into the world for every client.
/// </summary>
public class InvManager : MonoBehaviour
{
    private static InvManager s_Instance = null;
    public static InvManager instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(InvManager)) as InvManager); }
    }

    /// <summary>
    /// A scene object, as the zones spawn animals, so the meat stays when the master changes.
    /// </summary>
    public void SpawnSmallMeat(Vector3 position)
    {
        PhotonNetwork.InstantiateSceneObject("SmallMeat", position, Quaternion.identity, 0, null);
    }
}
