// Stand-in for Photon Unity Networking (PUN): one local client in a room. RPCs to All, and to the
// MasterClient while this client is master, run at once; Others reach no one. The host side
// (AddPlayer, SetMasterClient, Deliver, prefabs, Reset) plays the network's and the scene's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon { }

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

public enum PhotonTargets { All, Others, MasterClient }

public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public int ID;
    public static PhotonPlayer Find(int ID) => PhotonNetwork.players.Find(p => p.ID == ID);
}

public class PhotonStream
{
    public bool isWriting;
    internal Queue<object> values = new Queue<object>();

    public void Serialize(ref Vector3 value)
    {
        if (isWriting)
            values.Enqueue(value);
        else
            value = (Vector3)values.Dequeue();
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;
    public object[] instantiationData;

    /// <summary>Owned by this client, or a scene object (owner 0) while this client is master.</summary>
    public bool isMine => ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)
            foreach (UnityEngine.MonoBehaviour m in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
            {
                MethodInfo method = Engine.Find(m.GetType(), methodName);
                if (method != null && method.IsDefined(typeof(PunRPC)))
                    Engine.Invoke(m, method, parameters);
            }
    }
}

public static class PhotonNetwork
{
    public static PhotonPlayer player;
    internal static List<PhotonPlayer> players;
    static PhotonPlayer master;
    static int lastViewID;
    public static bool offlineMode;
    /// <summary>Host side: builds each prefab by name, in place of Unity's prefab assets.</summary>
    public static Dictionary<string, Func<GameObject>> prefabs;

    static PhotonNetwork() => Reset();

    public static bool isMasterClient => master == player;
    public static double time => Time.time;

    public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);

    /// <summary>A scene object: owned by the room (owner 0), so by whoever is master.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        GameObject go = prefabs[prefabName]();
        go.transform.position = position;
        go.transform.rotation = rotation;
        PhotonView view = go.GetComponent<PhotonView>();
        view.viewID = ++lastViewID;
        view.ownerId = 0;
        view.instantiationData = data;
        return go;
    }

    /// <summary>Host side: this client alone in a new room, as its master, player 1.</summary>
    public static void Reset()
    {
        player = master = new PhotonPlayer { ID = 1 };
        players = new List<PhotonPlayer> { player };
        lastViewID = 1000;
        offlineMode = false;
        prefabs = new Dictionary<string, Func<GameObject>>();
    }

    /// <summary>Host side: another player joins the room.</summary>
    public static PhotonPlayer AddPlayer(int id)
    {
        PhotonPlayer p = new PhotonPlayer { ID = id };
        players.Add(p);
        Engine.Each(m => m.Call("OnPhotonPlayerConnected", p));
        return p;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        master = masterClientPlayer;
        return true;
    }

    /// <summary>Host side: an update serialized by the view's owner reaches this client.</summary>
    public static void Deliver(PhotonView view, params object[] values)
    {
        PhotonStream stream = new PhotonStream { values = new Queue<object>(values) };
        foreach (UnityEngine.MonoBehaviour m in view.gameObject.components.OfType<UnityEngine.MonoBehaviour>())
            m.Call("OnPhotonSerializeView", stream, new PhotonMessageInfo());
    }
}
