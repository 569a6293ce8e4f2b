using UnityEngine;

/// <summary>
/// Walks a zombie between the spawn points of its zombieArea, and runs it at what it hears or what
/// hit it. Only the master picks targets and speeds; they reach every client by RPC, so every
/// client moves the zombie alike.
/// </summary>
[RequireComponent(typeof(PhotonView), typeof(ZombieProps))]
public class zombieNav : MonoBehaviour
{
    public float walkSpeed = 1.5f;
    public float runSpeed = 4f;
    public float hearingDistance = 80f;
    public float speed;
    public Vector3? target = null;

    private PhotonView PView;
    private ZombieProps props;

    void Awake()
    {
        PView = GetComponent<PhotonView>();
        props = GetComponent<ZombieProps>();
    }

    public void StartUp()
    {
        speed = walkSpeed;
        sendNewTarget();
    }

    public void sendSpeeds()
    {
        if (PhotonNetwork.isMasterClient)
            PView.RPC("rpc_setSpeeds", PhotonTargets.All, walkSpeed, runSpeed);
    }

    [PunRPC]
    void rpc_setSpeeds(float walk, float run)
    {
        walkSpeed = walk;
        runSpeed = run;
    }

    public void sendNewTarget()
    {
        sendTarget(ZombieManager.instance.getSpawnPoint(props.zombieArea), false);
    }

    void sendTarget(Vector3 position, bool running)
    {
        if (PhotonNetwork.isMasterClient)
            PView.RPC("rpc_setTarget", PhotonTargets.All, position, running);
    }

    [PunRPC]
    void rpc_setTarget(Vector3 position, bool running)
    {
        target = position;
        speed = running ? runSpeed : walkSpeed;
    }

    public void ReactToGunshot(Transform shooter)
    {
        if (Vector3.Distance(shooter.position, transform.position) < hearingDistance)
            sendTarget(shooter.position, true);
    }

    /// <summary>
    /// Runs to the object of the player who hit it.
    /// </summary>
    public void ReactToHit(PhotonPlayer player)
    {
        foreach (NetworkPlayerMove p in NetworkPlayerMove.AllPlayersByViewId.Values)
            if (p.PView.ownerId == player.ID)
                sendTarget(p.transform.position, true);
    }

    /// <summary>
    /// The dead zombie comes back at a spawn point of its area and walks on from there.
    /// </summary>
    public void kill()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PView.RPC("rpc_respawn", PhotonTargets.All, ZombieManager.instance.getSpawnPoint(props.zombieArea));
            sendNewTarget();
        }
    }

    [PunRPC]
    void rpc_respawn(Vector3 position)
    {
        transform.position = position;
    }

    void Update()
    {
        if (!target.HasValue)
            return;
        Vector3 toTarget = target.Value - transform.position;
        float step = speed * Time.deltaTime;
        if (toTarget.magnitude > step)
        {
            transform.rotation = Quaternion.LookRotation(toTarget, Vector3.up);
            transform.position += toTarget.normalized * step;
            return;
        }
        // Arrived: the master sends the next target.
        transform.position = target.Value;
        target = null;
        sendNewTarget();
    }
}
