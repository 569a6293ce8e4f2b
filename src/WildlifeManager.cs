/*
 * Defines a wildlife zone, a box collider area that spawns animals on the master client and
 * toggles them by player proximity. MasterLogic runs once a second: it activates child animals
 * when a player is within 500 units of the zone's origin, counts them per type, and on the master
 * client instantiates a new scene object for a type when its respawn time has passed and the count
 * is below MaxAnimals. Each spawn passes the zone's view ID so the animal can parent itself under
 * the zone. GetPointWithin finds ground points in the box by raycasting down onto the terrain
 * layer, for spawn spots and for the animals' walk and flee targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PhotonView), typeof(BoxCollider))]
public class WildlifeManager : MonoBehaviour
{
    /// <summary>
    /// Wildlife.Start looks up its parent zone here by view ID.
    /// </summary>
    public static Dictionary<int,WildlifeManager> AllWildlifeManagersById = new Dictionary<int,WildlifeManager>();
    PhotonView PView;
    BoxCollider SpawnArea;
    /// <summary>
    /// Indexed by Wildlife.AnimalType value, giving the cap for each type.
    /// </summary>
    public int[] MaxAnimals;
    public float MinRespawnTime;
    public float MaxRespawnTime;

    // Use this for initialization
    void Start()
    {
        SpawnArea = GetComponent<BoxCollider>();
        PView = GetComponent<PhotonView>();

        StartCoroutine("MasterLogic");

        AllWildlifeManagersById.Add(PView.viewID, this);
    }

    void OnDestroy()
    {
        AllWildlifeManagersById.Remove(PView.viewID);
    }

    /// <summary>
    /// Returns the current position when none of the attempts finds terrain.
    /// </summary>
    public Vector3 GetPointWithin(Vector3? currentPosition, float minimumSeparation, float maximumSeparation)
    {
        // Check for valid spots using raycast
        int attempts = 0;
        Vector3 result;
        // Fallback result; replaced by each terrain hit, even a rejected one.
        Vector3 previousPosition = currentPosition.HasValue ? currentPosition.Value : Vector3.zero;
        while (attempts++ < 20)
        {
            if (currentPosition.HasValue)
            {
                // Makes up to 20 attempts; each picks a horizontal offset between the two
                // separations.
                float magnitude = Random.Range(minimumSeparation, maximumSeparation);
                Vector3 offset = Random.onUnitSphere;
                // Flattening and renormalising keeps the offset horizontal at the full chosen
                // length.
                offset.y = 0;
                offset.Normalize();
                offset *= magnitude;
                result.x = currentPosition.Value.x + offset.x;
                result.z = currentPosition.Value.z + offset.z;
                // Casts from the box top, so terrain up to 500 units below it can be hit.
                result.y = SpawnArea.bounds.max.y;
                // Candidates outside the box in x or z are rejected without a raycast.
                if (result.x < SpawnArea.bounds.min.x
                 || result.x > SpawnArea.bounds.max.x
                 || result.z < SpawnArea.bounds.min.z
                 || result.z > SpawnArea.bounds.max.z)
                    continue;
            }
            else
            {
                result.x = Random.Range(SpawnArea.bounds.min.x, SpawnArea.bounds.max.x);
                result.z = Random.Range(SpawnArea.bounds.min.z, SpawnArea.bounds.max.z);
                result.y = SpawnArea.bounds.max.y;
            }

            RaycastHit hitInfo;
            if (Physics.Raycast(result, -Vector3.up, out hitInfo, 500, (1 << LayerMask.NameToLayer("terrain"))))
            {
                result = hitInfo.point;
                previousPosition = result;
                if (currentPosition.HasValue)
                {
                    float mag = (hitInfo.point - currentPosition.Value).magnitude;
                    // Rechecks the distance in 3D from the hit point; e.g. 12 across with 10 of
                    // drop gives about 15.6, still inside 5 to 20.
                    if (currentPosition.HasValue && (mag < minimumSeparation || mag > maximumSeparation))
                        continue;
                }
                return result;
            }
        }
        return previousPosition;
    }

    IEnumerator MasterLogic()
    {
        // Starts at zero, so the master spawns each missing type on its first eligible pass.
        double[] nextAnimalSpawnTime = new double[MaxAnimals.Length];
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(1);

            // Has any player entered this wildlife zone?
            bool enableAnimals = false;

            // First check distances to see if there's anyone nearby
            foreach (NetworkPlayerMove p in NetworkPlayerMove.AllPlayersByViewId.Values)
            {
                Vector3 offset = p.transform.position - transform.position;
                // Measured from the zone's transform, not from the box bounds.
                if (offset.sqrMagnitude < 500 * 500)
                {
                    enableAnimals = true;
                    break;
                }
            }

            int[] liveAnimals = new int[MaxAnimals.Length];
            foreach (Transform t in transform)
            {
                Wildlife life = t.GetComponent<Wildlife>();
                if (life == null)
                    continue;
                // Animals are children because Wildlife.Start parents them here; deactivation also
                // stops their Logic coroutine.
                liveAnimals[(int)life.Type]++;
                life.gameObject.SetActive(enableAnimals);
            }


            if (!PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < MaxAnimals.Length; i++)
                {
                    // Non-masters keep pushing spawn times forward, so a client that becomes
                    // master waits a fresh delay instead of spawning at once.
                    nextAnimalSpawnTime[i] = PhotonNetwork.time + Random.Range(MinRespawnTime, MaxRespawnTime);
                }

                continue;
            }

            for (int i = 0; i < MaxAnimals.Length; i++)
            {
                // At most one animal per type per pass, whether or not a player is nearby.
                if (nextAnimalSpawnTime[i] < PhotonNetwork.time && liveAnimals[i] < MaxAnimals[i])
                {
                    if (i == (int)Wildlife.AnimalType.Rabbit)
                    {
                        nextAnimalSpawnTime[i] = PhotonNetwork.time + Random.Range(MinRespawnTime, MaxRespawnTime);
                        // GetPointWithin with no position ignores the separations and returns a
                        // random terrain point in the box.
                        PhotonNetwork.InstantiateSceneObject("Rabbit", GetPointWithin(null, 0, 10000), Quaternion.identity, 0, new object[] { PView.viewID });
                    }
                    else if (i == (int)Wildlife.AnimalType.Stag)
                    {
                        nextAnimalSpawnTime[i] = PhotonNetwork.time + Random.Range(MinRespawnTime, MaxRespawnTime);
                        PhotonNetwork.InstantiateSceneObject("Stag", GetPointWithin(null, 0, 10000), Quaternion.identity, 0, new object[] { PView.viewID });
                    }
                    else
                    {
                        Debug.LogError("Unsupported animal type for instantiation");
                    }
                }
            }
        }
    }
}
