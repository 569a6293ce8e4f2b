/*
 * Runs a single scene-wide manager for a Photon-synced set of zombies and a recycled pool of
 * ragdoll bodies, kept as separate male and female sets. The master client rolls one texture
 * number per zombie into the comma-separated ztex string, and every client then applies it and
 * starts the agents. Late joiners receive ztex, ragdoll poses and speeds through sendZombieInfo.
 * Hits go from any client to the master through hitZombie, which applies damage and, on a kill,
 * broadcasts killZombie so every client swaps the zombie for the least recently used ragdoll. Once
 * state is "active", Update periodically turns each area's zombie group on or off by player
 * proximity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class ZombieManager : Photon.MonoBehaviour
{
    #region fields

	/// <summary>
	/// Zombies are looked up by GameObject name and the first match wins. initZombieTextures pairs
	/// the n-th non-null entry with the n-th ztex number, so every client needs the same order.
	/// </summary>
	public GameObject[] zombies;
	/// <summary>
	/// Filled in Start; the numbered names given there are the keys that killZombie and
	/// rpc_sendZombieRagDoll exchange between clients.
	/// </summary>
	private GameObject[] zombiesRDmale;
	private GameObject[] zombiesRDfemale;
	/// <summary>
	/// Indexed by texture number minus one in setTexture, so number 1 reads element 0.
	/// </summary>
	public Texture[] zombieTextures;
    public Transform[] waypoints_ztown;
    public Transform[] waypoints_cleo;
    public Transform[] waypoints_cabin1;
    public Transform[] waypoints_farm;
    public Transform[] waypoints_base;

    public float checkProxTime = 5.0f;
    /// <summary>
    /// Time.time at which the next proximity check is due; it starts at 0, so the first check runs
    /// on the first frame after state becomes "active".
    /// </summary>
    private float checkProxTimeCount;
	/// <summary>
	/// Area roots that checkProximity switches on or off as a whole.
	/// </summary>
	public GameObject zombies_ztown;
	public GameObject zombies_cleo;
	public GameObject zombies_cabin1;
	public GameObject zombies_farm;
	public GameObject zombies_base;
	/// <summary>
	/// Area centres compared against player positions: 250 units for most areas, 350 for the base.
	/// </summary>
	public Transform center_ztown;
	public Transform center_cleo;
	public Transform center_cabin1;
	public Transform center_farm;
	public Transform center_base;
	public GameObject[] deadzombieMarkers;
    public GameObject spawnbox1;

    /// <summary>
    /// Stays "init" until initZombieAgents sets "active"; Update does nothing before that.
    /// </summary>
    private string state = "init";
    private static ZombieManager s_Instance = null;
    /// <summary>
    /// One texture number per zombie followed by a comma. Three zombies could give "2,1,3,". The
    /// trailing comma leaves an empty last element after Split, and initZombieTextures never
    /// reaches it because it reads one element per non-null zombie.
    /// </summary>
    public string ztex = string.Empty;
	private int ccc;
    #endregion
    /// <summary>
    /// Returns the cached manager, otherwise the first one found in the scene, otherwise a newly
    /// created GameObject carrying a fresh ZombieManager.
    /// </summary>
    public static ZombieManager instance
	{
	    get
	    {
	        if(s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof (ZombieManager)) as ZombieManager;
			}       

			if (s_Instance == null)
			{
				GameObject go = new GameObject("ZombieManager");
				s_Instance = go.AddComponent(typeof (ZombieManager)) as ZombieManager;
				Debug.Log("Could not locate an ZombieManager object.  AManager was Generated Automaticly.");
			}
			
			return s_Instance;
		}
	}
    #region Mono
    private void Start()
    {
		debugLog("zzzzzzzzz zombiemanager.start...");
		// FindGameObjectsWithTag returns only active objects, so the ragdolls must still be active
		// here; the loops below then hide them.
		zombiesRDmale = GameObject.FindGameObjectsWithTag("zombieRDmale");
		zombiesRDfemale = GameObject.FindGameObjectsWithTag("zombieRDfemale");
		// Numbering restarts at 1 for each set. A ragdoll named R becomes R1, the next R2, and so
		// on, in the order the find returned them.
		int number = 1;
		foreach(var z in zombiesRDmale)
		{
				z.name = z.name + number.ToString();
				debugLog("zombie ragdoll name=" + z.name);
				// The ragdoll and its attack target start hidden until makeRagDoll shows them.
				z.GetComponent<ZombieRD>().attackTarget.active = false;
				z.active = false;
				number++;
		}		
		number = 1;
		foreach(var z in zombiesRDfemale)
		{
				z.name = z.name + number.ToString();				
				debugLog("zombie ragdoll name=" + z.name);
				z.GetComponent<ZombieRD>().attackTarget.active = false;
				z.active = false;
				number++;
		}
   }

	/// <summary>
	/// Master-side setup. It appends to ztex rather than replacing it, so ztex must start empty. It
	/// then runs the same texture, agent and GameManager steps that rpc_sendZombieInfo runs on a
	/// joining client.
	/// </summary>
	public void initZombiesMaster()
	{
			debugLog("zzzzzz zombiemanager.initZombiesMaster...");
			foreach(var z in zombies)
			{
				// Integer Random.Range excludes the maximum, so the result is 1, 2 or 3, and
				// setTexture reads zombieTextures elements 0 to 2.
				int tex = Random.Range(1,4);
				ztex = ztex + tex.ToString() + ",";
			}						
			debugLog("zzzzzzzzz tex numbers=" + ztex);					
			initZombieTextures();
			initZombieAgents();
			GameManager.instance.OnGotZombies();
	}
	/// <summary>
	/// Asks each non-null zombie's nav component to broadcast its speeds; sendZombieInfo also calls
	/// this for new players.
	/// </summary>
	public void setSpeeds()
	{
		debugLog("zzzzzzzzzzzzz  sending zombie speeds from master");
		foreach(var z in zombies)
		{
			if(z == null)
				continue;
			z.GetComponent<zombieNav>().sendSpeeds();
		}
	}
	public void shotZombie(GameObject thezombie)
	{
		bool doit = false;
		foreach(var z in zombies)
		{
			if(z == null)
				continue;	
			if(z == thezombie)
			{
				doit = true;
				break;
			}			
		}		

	}
	/// <summary>
	/// No distance check is made here; every non-null zombie receives the shooter.
	/// </summary>
	public void gunfireReact(Transform shooter)
	{
		foreach(var z in zombies)
		{
			if(z == null)
				continue;	
			z.GetComponent<zombieNav>().ReactToGunshot(shooter);
		}		
	}
	/// <summary>
	/// Any client may call this. Damage is not applied locally but sent to the master, so health
	/// has one authority, and the zombie is identified only by name.
	/// </summary>
	public void registerHit(string hitType, string hitModel, int hitPower,  int ownerID, string ownerType, string zombiename, float mag)
	{
		debugLog("zombieman.registerHit ================");
		debugLog("zombie got hit:" + zombiename);
		debugLog("hit type=" + hitType);
		debugLog("hit by player :playerID" + ownerID);		
		photonView.RPC("hitZombie", PhotonTargets.MasterClient, hitType, hitModel, hitPower,  ownerID, ownerType, zombiename, mag);
	}		
		
    /// <summary>
    /// Runs on the master only. An unknown name is ignored, and health changes only here.
    /// </summary>
    [PunRPC]
    private void hitZombie(string hitType, string hitModel, int hitPower,  int ownerID, string ownerType, string zombiename, float mag)
    {
		debugLog(">>>>>>>>>>>>>>> RPC hitZombie zombie " + zombiename + " hittype=" + hitType + " ownerID " + ownerID + " ownerType=" + ownerType);
		bool foundz = false;
		GameObject thezombie = null;
		foreach(var z in zombies)
		{
			if(z == null)
				continue;
			if(z.name == zombiename)
			{
				foundz = true;
				thezombie = z;
				break;
			}			
		}
		if(foundz)
		{
			thezombie.GetComponent<ZombieProps>().takeHit(hitPower);
			debugLog("masterclient...zombie health now =" + thezombie.GetComponent<ZombieProps>().health);
			if(thezombie.GetComponent<ZombieProps>().health <= 0)
			{
				 //killed it; the killer's own client pays it in killZombie
				Transform attacker = GameManager.instance.player.transform;
				foreach (NetworkPlayerMove p in NetworkPlayerMove.AllPlayersByViewId.Values)
					if (p.PView.ownerId == ownerID)
						attacker = p.transform;
					
				// Force by hit type. Gun gives 5 along forward plus 10–89 up. Car hit gives
				// forward times mag times 5–20, plus 60–120 up. Melee gives 80 forward plus 10–89
				// up. Any other type gives zero. For example, carHit with mag 2 and a roll of 10
				// gives 20 along forward.
				Vector3 tforce = Vector3.zero;
				if(hitType == "gun")
				{
					tforce = attacker.forward * 5f;
					tforce.y += Random.Range(10,90);
				}
				else if(hitType == "carHit")
				{
					tforce = attacker.forward * (mag * Random.Range(5f,20f));
					tforce.y += Random.Range(60f,120f);
				}
				else if(hitType == "meleeHit")
				{
					tforce = attacker.forward * 80f;
					tforce.y += Random.Range(10,90);				
				}
				
				// The ragdoll is chosen once on the master so every client reuses the same body by
				// name.
				string ragdollname = getNextRagdoll(zombiename);
				// Sent to All, the master included, so the kill also runs locally here.
				photonView.RPC("killZombie",PhotonTargets.All, thezombie.transform.position, thezombie.transform.rotation, zombiename, hitType, mag, tforce, ragdollname, ownerID, ownerType);
			}	
			else
			{
				 //hit but still alive
				PhotonPlayer player = PhotonPlayer.Find(ownerID);
				// The zombie reacts only if ownerID maps to a known Photon player; otherwise the
				// damage stands with no reaction.
				if(player != null)
					thezombie.GetComponent<zombieNav>().ReactToHit(player);
			}	

		}
		
    }
	/// <summary>
	/// Runs on every client. Only the client whose player matches ownerID adds the kill and coin,
	/// so each reward is counted once. The zombie object is then reset to full health and handed to
	/// zombieNav.kill for reuse.
	/// </summary>
	[PunRPC]
	private void killZombie(Vector3 pos, Quaternion rot, string zombiename, string hitType, float mag,  Vector3 force, string rdname, int ownerID, string ownerType)
	{
		debugLog("RPC killZombie=" + zombiename);
		if(ownerType == "player")
		{
			PhotonPlayer player = PhotonPlayer.Find(ownerID);
			if(PhotonNetwork.player == player)
			{
				SavedPlayerData.instance.ppzkills++;
				SavedPlayerData.instance.ppzcoins++;	
				hud.instance.showzcoins();				
			}
		}
		bool foundz = false;
		GameObject thezombie = null;
		foreach(var z in zombies)
		{
			if(z == null)
				continue;
			if(z.name == zombiename)
			{
				foundz = true;
				thezombie = z;
				break;
			}			
		}
		if(foundz)
		{
				makeRagDoll(pos,rot, thezombie, hitType, mag, force, rdname);
				
				thezombie.GetComponent<ZombieProps>().reset();	
				thezombie.GetComponent<zombieNav>().kill();
		}	
	}
	/// <summary>
	/// Chooses the female or male set by whether the zombie name contains "Female" and finds rdname
	/// in it. The ragdoll takes the zombie's pose and texture, and activateTime is stamped so
	/// getNextRagdoll treats it as the newest. Gun hits get an explosion of 5000 with radius 3 and
	/// upward modifier 1. Car hits get the passed force as an impulse, and other types get no force
	/// here.
	/// </summary>
	private void makeRagDoll(Vector3 pos, Quaternion rot, GameObject thez, string hitType, float mag,  Vector3 force, string rdname)
	{
		            
		 GameObject therd = null;	
		debugLog("makeragdoll for zombie name=" + thez.name);
		if(thez.name.Contains("Female"))
		{
						foreach (var zrd in zombiesRDfemale)
						{
								if (zrd.name == rdname)
								{
										therd = zrd;
										break;
								}
						}				
		}
		else
		{
						foreach (var zrd in zombiesRDmale)
						{
								if (zrd.name == rdname)
								{
										therd = zrd;
										break;
								}
						}		
		}				
			therd.active = true;
			therd.transform.position = pos;
			therd.transform.rotation = rot;
			therd.GetComponent<ZombieRD>().setTexture(thez.GetComponent<ZombieProps>().texno);
			therd.GetComponent<ZombieRD>().activateTime = Time.time;
			therd.active = true;
			therd.GetComponent<ZombieRD>().attackTarget.active = true;

        if(hitType == "gun")
            therd.transform.Find("Armature").GetComponent<Rigidbody>().AddExplosionForce(5000,therd.transform.position, 3,1);
		if(hitType == "carHit")
            therd.transform.Find("Armature").GetComponent<Rigidbody>().AddForce(force, ForceMode.Impulse);		
			
		debugLog("made zombie ragdoll, hittype=" + hitType);
	}
	
	
	IEnumerator waitOneFrame()
	{
		yield return 0;
	}	 	
		
	IEnumerator waitForSecs(float secs)
	{
		 yield return new WaitForSeconds(secs);
	}

	/// <summary>
	/// texno is 1-based, so 0 or a value beyond the array length throws an index error.
	/// </summary>
	public void setTexture(SkinnedMeshRenderer skin, int texno)
	{
			skin.material.mainTexture = zombieTextures[texno-1];
	}

    /// <summary>
    /// Applies the push locally, then sends it to Others only, so the caller does not apply it
    /// twice.
    /// </summary>
    public void hitRagDoll(string hitType, string hitModel, int hitPower, Vector3 contactPoint,  string zombiename)
    {
		debugLog("zombiemanager.hitRagDoll ================");
 		hitRagDollRB(hitType, hitModel, hitPower, contactPoint, zombiename);
        photonView.RPC("rpc_hitRagDoll", PhotonTargets.Others, hitType, hitModel, hitPower, contactPoint, zombiename);
    }

    [PunRPC]
    private void rpc_hitRagDoll(string hitType, string hitModel, int hitPower, Vector3 contactPoint,  string zombiename)
    {
      hitRagDollRB(hitType, hitModel, hitPower, contactPoint, zombiename);
    }
	/// <summary>
	/// zombiename here is a ragdoll name, and its set is chosen by "Female". A match gets an
	/// explosion force of 2500–4199 with radius 5 and upward modifier 2 on its Armature rigidbody;
	/// unknown names are ignored.
	/// </summary>
	private void hitRagDollRB(string hitType, string hitModel, int hitPower, Vector3 contactPoint,  string zombiename)
	{
		GameObject therd = null;
		bool foundz = false;
		debugLog("zombiename=" + zombiename);
		if(zombiename.Contains("Female"))
		{
				foreach(var z in zombiesRDfemale)
				{
						if(z.name == zombiename)
						{
								therd = z;
								foundz = true;
								break;
						}
				}
		}
		else
		{
				foreach(var z in zombiesRDmale)
				{
						if(z.name == zombiename)
						{
								therd = z;
								foundz = true;
								break;
						}
				}
		}
		if(foundz)
		{
				debugLog("ZZZZZZZZ move rigidbody");
				Vector3 tforce = GameManager.instance.player.transform.forward * 1000;
				tforce.y += Random.Range(-2,15);
				therd.transform.Find("Armature").GetComponent<Rigidbody>().AddExplosionForce(Random.Range(2500,4200),therd.transform.position, 5f, 2f);
		}	
	}
	/// <summary>
	/// Master-side handling of a join: it pushes every ragdoll state and zombie speed, then
	/// broadcasts ztex tagged with the joiner's id.
	/// </summary>
	public void sendZombieInfo(int pid)
	{
		debugLog("zzzzz new player, sending zombie info to playerID" + pid);
		sendZombieRagdollInfo();
		setSpeeds();
		photonView.RPC("rpc_sendZombieInfo",PhotonTargets.All,pid,ztex);
	}
	/// <summary>
	/// Sent to All. Only the client whose id equals pid adopts ztex and initialises, while the
	/// master makes each zombie resend its target so the newcomer sees current destinations.
	/// </summary>
	[PunRPC]
	private void rpc_sendZombieInfo(int pid, string ztexture)
	{
			if(PhotonNetwork.player.ID == pid)
			{
					ztex = ztexture;
					debugLog("zzzzzzzzzzz remote player me got ztex=" + ztex);
					initZombieTextures();
					initZombieAgents();
					GameManager.instance.OnGotZombies();			
			}
			if(PhotonNetwork.isMasterClient == true)
			{
				foreach(var z in zombies)
				{
						if(z == null)
							continue;	
						z.GetComponent<zombieNav>().sendNewTarget();
				}
			}
	}
	/// <summary>
	/// Parses one entry per non-null zombie in array order. A non-numeric entry, or fewer entries
	/// than zombies, throws.
	/// </summary>
	private void initZombieTextures()
	{
		debugLog("init zombie textures..." + ztex);
			string[] split = null;
			split = ztex.Split(new char[] {','});
			int cc = 0;
			foreach(var z in zombies)
			{
				if(z == null)
					continue;
				debugLog("init zombie texture name=" + z.name + " =" + split[cc]);
				int tno = System.Int32.Parse(split[cc]);
				z.GetComponent<ZombieProps>().setTexture(tno);
				cc++;
			}
			debugLog("zzzz finished zombie textures..." + ztex);
	}
	/// <summary>
	/// Starts every agent, then sets state to "active", which lets Update begin proximity checks.
	/// </summary>
	private void initZombieAgents()
	{
		debugLog("zzzz initzombieagents");
		foreach(var z in zombies)
		{
			if(z == null)
				continue;
			debugLog("init zombie.agent name=" + z.name);
				z.GetComponent<zombieNav>().StartUp();
		}	
		state = "active";
	}
	private void debugLog(string msg)
	{
	}
	/// <summary>
	/// Returns a random waypoint of the named area, or Vector3.zero for an unknown area. Integer
	/// Random.Range excludes Length, so the index is valid unless the array is empty.
	/// </summary>
	public Vector3 getSpawnPoint(string zarea)
	{
		Vector3 retp = Vector3.zero;
		int index = 0;
		if(zarea == "ztown")
		{
			index = Random.Range (0,waypoints_ztown.Length);
			retp =  (waypoints_ztown[index].position);
		}
		if(zarea == "cleo")
		{
			index = Random.Range (0,waypoints_cleo.Length);
			retp =  (waypoints_cleo[index].position);
		}
		if(zarea == "cabin1")
		{
			index = Random.Range (0,waypoints_cabin1.Length);
			retp =  (waypoints_cabin1[index].position);
		}
		if(zarea == "farm")
		{
			index = Random.Range (0,waypoints_farm.Length);
			retp =  (waypoints_farm[index].position);
		}
		if(zarea == "base")
		{
			index = Random.Range (0,waypoints_base.Length);
			retp =  (waypoints_base[index].position);
		}

		return retp;
	}
    /// <summary>
    /// Runs checkProximity at most once every checkProxTime seconds.
    /// </summary>
    private void Update()
    {
	    if(state == "active" && Time.time > checkProxTimeCount)
	    {
		    checkProxTimeCount = Time.time + checkProxTime;
	        checkProximity();
	    }
	}
    #endregion
    /// <summary>
    /// Skipped while the local GameManager state is "dead", which leaves groups as they were. A
    /// group is on if any Player-tagged object lies within range. A player 300 units from both the
    /// farm and base centres keeps base on but farm off.
    /// </summary>
    private void checkProximity()
    {
		if(GameManager.instance.state == "dead")
			return;
	
		var players = GameObject.FindGameObjectsWithTag("Player");
		bool near_ztown = false;
		bool near_cleo = false;
		bool near_cabin1 = false;
		bool near_farm = false;
		bool near_base = false;
		foreach(var player in players)
		{
			if (Vector3.Distance( player.transform.position, center_ztown.position) < 250)
				near_ztown = true;
			if (Vector3.Distance( player.transform.position, center_cleo.position) < 250)
				near_cleo = true;
			if (Vector3.Distance( player.transform.position, center_cabin1.position) < 250)
				near_cabin1 = true;
			if (Vector3.Distance( player.transform.position, center_farm.position) < 250)
				near_farm = true;
			if (Vector3.Distance( player.transform.position, center_base.position) < 350)
				near_base = true;
		}
		zombies_ztown.active = near_ztown;
		zombies_cleo.active = near_cleo;
		zombies_cabin1.active = near_cabin1;
		zombies_farm.active = near_farm;
		zombies_base.active = near_base;

    }

	private void makeMarker(GameObject theragdoll)
	{
		theragdoll.GetComponent<ZombieRD>().attackTarget.active = true;
	}

	/// <summary>
	/// Sends one RPC per ragdoll to Others, carrying set, name, pose, active flag and attack-target
	/// flag.
	/// </summary>
	public void sendZombieRagdollInfo()
	{
		foreach(var z in zombiesRDmale)
		{
			debugLog("send zombie ragdoll name=" + z.name);
			bool targetactive = z.GetComponent<ZombieRD>().attackTarget.active;
            photonView.RPC("rpc_sendZombieRagDoll", PhotonTargets.Others,"male", z.name, z.transform.position, z.transform.rotation, z.active, targetactive);
		}
		foreach(var z in zombiesRDfemale)
		{
			debugLog("send zombie ragdoll name=" + z.name);
			bool targetactive = z.GetComponent<ZombieRD>().attackTarget.active;
            photonView.RPC("rpc_sendZombieRagDoll", PhotonTargets.Others,"female", z.name, z.transform.position, z.transform.rotation, z.active, targetactive);
		}		
	}

	/// <summary>
	/// Matches by name, so it relies on Start numbering ragdolls identically on every client.
	/// </summary>
	[PunRPC]
	private void rpc_sendZombieRagDoll(string zdtype, string zdname, Vector3 pos, Quaternion rot, bool isActive, bool targactive)
	{
		if (zdtype == "male")
		{
				foreach(var z in zombiesRDmale)
				{
					debugLog("RPC sync MALE zombie ragdoll " + zdname + "==" + z.name + "?");
					if(z.name == zdname)
					{
						z.transform.position = pos;
						z.transform.rotation = rot;
						z.active = isActive;
						z.GetComponent<ZombieRD>().attackTarget.active = targactive;
						debugLog("...yes");
						break;
					}	
					debugLog("...no");
				}
		}
		else
		{
				foreach(var z in zombiesRDfemale)
				{
					debugLog("RPC get FEMALE zombie ragdoll info " + zdname + "==" + z.name + "?");
					if(z.name == zdname)
					{
						z.transform.position = pos;
						z.transform.rotation = rot;
						z.active = isActive;
						z.GetComponent<ZombieRD>().attackTarget.active = targactive;
						debugLog("...yes");
						break;
					}	
					debugLog("...no");
				}		
		}
	}

	/// <summary>
	/// Returns the ragdoll with the smallest activateTime, so unused ones (0) go first and the
	/// oldest is recycled. Because the comparison is strict, ties go to the earlier entry. Times 0,
	/// 12.5 and 8 pick the first.
	/// </summary>
	private string getNextRagdoll(string zname)
	{
		GameObject therd = null;	
		float closesttime = 11111111;
		if(zname.Contains("Female"))
		{
			foreach(var zrd in zombiesRDfemale)
			{
				debugLog("zombieRD=" + zrd);
				float ct = zrd.GetComponent<ZombieRD>().activateTime;
				if(ct < closesttime)
                {
                	closesttime = ct;
                	therd = zrd;		
                }
            }
		}
		else
		{
				foreach(var zrd in zombiesRDmale)
				{
					float ct = zrd.GetComponent<ZombieRD>().activateTime;
					if(ct < closesttime)
                    {
                    	closesttime = ct;
                    	therd = zrd;		
                    }
	            }		
		}
		return therd.name;
	}
}
