using UnityEngine;

/// <summary>
/// The game's state ("init", "playing" once the zombies are in, "dead"), the stick values that
/// LocalPlayerMove reads, and the scene's player and first-person camera. The master starts the
/// zombies and hands them to each player who joins.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager s_Instance = null;
    public static GameManager instance
    {
        get { return s_Instance ? s_Instance : (s_Instance = FindObjectOfType(typeof(GameManager)) as GameManager); }
    }

    public string state = "init";
    public string deathCause = string.Empty;
    public float lefthorz;
    public float leftvert;
    public float righthorz;
    public float rightvert;
    public bool usingScope;
    public GameObject player;
    public GameObject playerCameraFirstPerson;
    public string holdItemName = string.Empty;
    public string holdItemGroup = string.Empty;

    void Start()
    {
        if (PhotonNetwork.isMasterClient)
            ZombieManager.instance.initZombiesMaster();
    }

    void Update()
    {
        lefthorz = Input.GetAxis("Horizontal");
        leftvert = Input.GetAxis("Vertical");
        righthorz = Input.GetAxis("Mouse X");
        rightvert = Input.GetAxis("Mouse Y");
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
            ZombieManager.instance.sendZombieInfo(newPlayer.ID);
    }

    public void OnGotZombies()
    {
        state = "playing";
    }

    public void die(string cause, int killerId)
    {
        state = "dead";
        deathCause = cause;
    }

    public void setHoldItem(string itemName, string itemGroup)
    {
        holdItemName = itemName;
        holdItemGroup = itemGroup;
    }
}
