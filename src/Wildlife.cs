/*
 * Runs one networked animal that reacts to nearby players, wanders inside its zone, takes damage,
 * dies and sinks before removal. The owning client (PView.isMine) makes the decisions: Logic
 * checks player distances every half second, Update counts down currentStateTimer to step the
 * state down or pick a walk target, and each choice is broadcast as an RPC (ChangeAnimalState,
 * SetMovementTarget, Die) so all clients set the same state, animation and target. Each client
 * then moves its own copy with the CharacterController, and non-owners also ease toward the owner
 * position received in OnPhotonSerializeView. Start needs instantiation data whose first item is a
 * WildlifeManager view ID; that manager's transform becomes the parent used for later target
 * picks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PhotonView), typeof(CharacterController), typeof(Animator))]
public class Wildlife : MonoBehaviour
{
    /// <summary>
    /// Keyed by PhotonView view ID; Start adds with Dictionary.Add, which throws on a duplicate ID,
    /// and OnDestroy removes.
    /// </summary>
    public static Dictionary<int, Wildlife> AllAnimalsById = new Dictionary<int, Wildlife>();

    /// <summary>
    /// The integer values index WildlifeManager.MaxAnimals and its per-type counts, so their order
    /// must match that array.
    /// </summary>
    public enum AnimalType
    {
        Rabbit,
        Stag
    }

    /// <summary>
    /// Sent over RPC as an int, so every client must share this numeric order.
    /// </summary>
    public enum MentalState
    {
        Calm,
        Nervous,
        Fleeing,
        Dying
    }

    public MentalState CurrentState;
    /// <summary>
    /// Compared as squares in Logic; the fleeing radius is tested first, so a player inside both
    /// radii counts as fleeing.
    /// </summary>
    public int NervousDistance;
    public int FleeingDistance;
    /// <summary>
    /// Health is the maximum; currentHealth is the owner's running value, which regenerates back
    /// toward it in Update.
    /// </summary>
    public int Health;
    float currentHealth;
    /// <summary>
    /// Seconds a state is held before Update steps it down; reset on each state change and on each
    /// pass a player stays in range.
    /// </summary>
    public float StateRetainTimer;

    [HideInInspector]
    public PhotonView PView;
    [HideInInspector]
    public int ParentWildlifeZone;

    private CharacterController Controller;
    private Animator Anim;
    public float RunSpeed;
    public float WalkSpeed;

    private float currentStateTimer;
    /// <summary>
    /// Null means no walk target; a calm animal picks a new one only while this is null.
    /// </summary>
    private Vector3? TargetPosition = null;

    private float fallVelocity;
    /// <summary>
    /// clientPositionDelta is a non-owner's remaining correction; lastMasterPosition is written by
    /// the owner in Logic and carried by OnPhotonSerializeView.
    /// </summary>
    private Vector3 clientPositionDelta = Vector3.zero;
    private Vector3 lastMasterPosition = Vector3.zero;

    public AnimalType Type;

    // Use this for initialization
    void Awake()
    {
        PView = GetComponent<PhotonView>();
        Controller = GetComponent<CharacterController>();
        Anim = GetComponent<Animator>();
    }

    void Start()
    {
        AllAnimalsById.Add(PView.viewID, this);

        // wildlife spawned as part of zone, so work out who parent zone is
        object[] data = PView.instantiationData;
        // Must be the view ID of a registered WildlifeManager; WildlifeManager.MasterLogic passes
        // its own PView.viewID here.
        ParentWildlifeZone = System.Convert.ToInt32(data[0]);

        WildlifeManager manager = null;
        if (!WildlifeManager.AllWildlifeManagersById.TryGetValue(ParentWildlifeZone, out manager))
        {
            Debug.LogError("Unable to find parent zone associated with newly spanwed animal");
            // The registry entry added above is removed again by OnDestroy.
            PhotonNetwork.Destroy(gameObject);
            return;
        }

        transform.SetParent(manager.transform);
        currentHealth = Health;
    }

    void OnEnable()
    {
        // Runs on each enable, so Logic restarts whenever WildlifeManager reactivates the animal
        // after a player comes near.
        StartCoroutine("Logic");
    }

    void OnDestroy()
    {
        AllAnimalsById.Remove(PView.viewID);
    }

    IEnumerator Logic()
    {
        // OnEnable runs before Start, so the first check is pushed past the current frame.
        yield return new WaitForEndOfFrame();
        // Squares avoid square roots; e.g. FleeingDistance 10 gives 100, compared with each
        // player's sqrMagnitude.
        float nervousSquare = NervousDistance * NervousDistance;
        float fleeingSquare = FleeingDistance * FleeingDistance;
        // Find all players within a certain distance
        // React based on agro (based on distance)
        while (gameObject != null && gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(0.5f);
            // Non-owners keep looping but make no decisions.
            if (!PView.isMine)
                continue;

            if(CurrentState == MentalState.Dying)
                yield break;


            // Refreshed every half second; this is the position the owner sends to other clients.
            lastMasterPosition = transform.position;

            foreach (NetworkPlayerMove player in NetworkPlayerMove.AllPlayersByViewId.Values)
            {
                Vector3 deltaDistance = player.transform.position - transform.position;
                if (deltaDistance.sqrMagnitude < fleeingSquare)
                {
                    if (CurrentState != MentalState.Fleeing)
                        PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Fleeing);

                    // Refreshed for every player in range, so the state holds as long as anyone
                    // stays close.
                    currentStateTimer = StateRetainTimer;
                }
                // A fleeing animal is left fleeing by a player who is only within nervous range; the
                // timer in Update steps it back to nervous.
                else if (deltaDistance.sqrMagnitude < nervousSquare && CurrentState != MentalState.Fleeing)
                {
                    if (CurrentState != MentalState.Nervous)
                        PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Nervous);

                    currentStateTimer = StateRetainTimer;
                }
            }
        }
    }

    [PunRPC]
    public void RegisterHit(int damage)
    {
        // Only the owner tracks health; other clients receiving this RPC ignore it.
        if (PView.isMine)
        {
            currentHealth -= damage;
            // Health must drop below zero, so a hit leaving exactly 0 does not kill; a dying animal
            // is not killed again.
            if(currentHealth < 0 && CurrentState != MentalState.Dying)
                PView.RPC("Die", PhotonTargets.All);
        }
    }

    [PunRPC]
    void Die()
    {
        // Runs on every client through the Die RPC, so all copies play the same death.
        StartCoroutine("DeathSequence");
    }

    IEnumerator DeathSequence()
    {


        // Dying stops Update and Logic and blocks further kills in RegisterHit.
        CurrentState = MentalState.Dying;
        Anim.CrossFade("Death",0.1f);
        // With the controller off, the body no longer collides or moves through SimpleMove, so the
        // sink below sets the transform directly.
        Controller.enabled = false;
        // Waits until the current layer-0 animation is nearly finished.
        while (Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(5);

        float decayStart = Time.time;
        float last = decayStart;
        float delta = 0;
        // Only the master client drops meat, so one drop appears per death.
        if (PhotonNetwork.isMasterClient)
        {
            InvManager.instance.SpawnSmallMeat(transform.position);
        }
        // Moves down by elapsed time each frame, so it sinks one unit per second, about five units
        // over five seconds.
        while (Time.time - decayStart < 5)
        {
            delta = Time.time - last;
            transform.position = new Vector3(transform.position.x,transform.position.y - delta,transform.position.z);
            last = Time.time;
            yield return new WaitForEndOfFrame();
        }

        // Only the owner destroys the network object, which removes it on every client.
        if (PView.isMine)
            PhotonNetwork.Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (CurrentState == MentalState.Dying)
            return;

        if (PView.isMine)
        {
            // Only the owner counts the timer down; other clients change state only through RPCs.
            currentStateTimer -= Time.deltaTime;
            if (currentHealth < Health)
                currentHealth += Time.deltaTime * 0.25f; //0.25hp per second regen naturally
        }

        if (!Controller.isGrounded)
        {
            fallVelocity += (Time.deltaTime * -9.8f);
            if (fallVelocity <= -10)
            {
                fallVelocity = 10;
            }
        }
        else
        {
            // Landing clears any accumulated fall speed.
            fallVelocity = 0;
        }

        // Expiry steps Fleeing to Nervous and Nervous to Calm; a calm animal then gets its next
        // walk.
        if (PView.isMine && currentStateTimer <= 0)
        {
            // state has ended, find a new target
            if (CurrentState == MentalState.Fleeing)
            {
                // back to nervous
                PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Nervous);
            }
            else if (CurrentState == MentalState.Nervous)
            {
                // back to calm
                PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Calm);
            }
            else if(CurrentState == MentalState.Calm)
            {
                if (!TargetPosition.HasValue)
                {
                    // Will be at terminus of walk, so get new target
                    WildlifeManager manager = transform.parent.GetComponent<WildlifeManager>();
                    // A point 5 to 20 units away inside the zone; if GetPointWithin falls back to
                    // the current position, the arrival check below clears the target at once.
                    PView.RPC("SetMovementTarget", PhotonTargets.All, manager.GetPointWithin(transform.position, 5, 20));
                }
                else
                {
                    // haven't reached terminus, so continue as calm, extend timer
                    currentStateTimer = StateRetainTimer;
                }
            }
        }

        Vector3 movementDirection = Vector3.zero;
        if (TargetPosition.HasValue)
        {
            // A unit direction scaled to a speed; a target with no matching state leaves the
            // unscaled direction.
            movementDirection = (TargetPosition.Value - transform.position).normalized;
            if (CurrentState == MentalState.Calm || CurrentState == MentalState.Nervous)
                movementDirection *= WalkSpeed;
            else if (CurrentState == MentalState.Fleeing)
                movementDirection *= RunSpeed;
        }

        if (!PView.isMine)
        {
            // Applies the remaining correction toward the master position as a fraction deltaTime
            // of it each frame, so the gap shrinks smoothly instead of snapping. SimpleMove takes a
            // speed, so the step goes in divided by deltaTime.
            Vector3 delta = (clientPositionDelta * Time.deltaTime);
            // E.g. a gap of (1,0,0) at deltaTime 0.02 gives a step of 0.02, leaves 0.98, and adds
            // 1 unit per second to the move.
            clientPositionDelta -= delta;
            movementDirection += delta / Time.deltaTime;
        }

        if (!Controller.isGrounded || movementDirection.sqrMagnitude > 0)
        {
            movementDirection.y = fallVelocity;

            Controller.SimpleMove(movementDirection);
        }
        else
        {
            // An idle grounded animal gets world-aligned facing and a zero move each frame.
            transform.rotation = Quaternion.identity;
            Controller.SimpleMove(Vector3.zero);
        }

        // Below -100 the animal is treated as having fallen through the ground.
        if (PView.isMine && transform.position.y < -100f)
        {
            // Fell through ground, just kill it; the owner's destroy removes it everywhere
            PhotonNetwork.Destroy(gameObject);
            Debug.LogError("Animal " + name + " fell through ground");
        }
        else if (PView.isMine)
        {
            // Within 2 units counts as arrived; a calm animal then pauses 50 to 100 percent of
            // StateRetainTimer, e.g. 5 to 10 s for 10, before its next walk.
            if (TargetPosition.HasValue && (TargetPosition.Value - transform.position).magnitude < 2)
            {
                if (CurrentState == MentalState.Calm)
                    currentStateTimer = Random.Range(StateRetainTimer * 0.5f, StateRetainTimer);

                PView.RPC("SetMovementTarget", PhotonTargets.All, (Vector3?)null);
            }
        }
    }

    [PunRPC]
    void SetMovementTarget(Vector3? position)
    {
        // Runs on all clients; a null target clears movement and picks the resting animation by
        // state.
        TargetPosition = position;
        if(TargetPosition == null)
        {
            if (CurrentState == MentalState.Fleeing)
            {
                WildlifeManager manager = transform.parent.GetComponent<WildlifeManager>();
                // On reaching a flee point the animal picks a further one 30 to 150 units away and
                // keeps running until the timer drops it to nervous. Only the owner picks it.
                if (PView.isMine)
                    PView.RPC("SetMovementTarget", PhotonTargets.All, manager.GetPointWithin(transform.position, 30, 150));
            }
            else if(CurrentState == MentalState.Nervous)
            {
                Anim.CrossFade("Nervous", 0.2f);
            }
            else
            {
                Anim.CrossFade("Idle", 0.2f);
            }
        }
        else if (CurrentState == MentalState.Calm)
        {
            Anim.CrossFade("Walk", 0.2f);
            // Minus (position minus target) points at the target, so the animal faces it, tilted
            // by any height difference.
            transform.rotation = Quaternion.LookRotation(-(transform.position - position.Value).normalized, Vector3.up);
        }
        else if (CurrentState == MentalState.Nervous)
        {
            Anim.CrossFade("Walk", 0.2f);
            transform.rotation = Quaternion.LookRotation(-(transform.position - position.Value).normalized, Vector3.up);
        }
        else if (CurrentState == MentalState.Fleeing)
        {
            Anim.CrossFade("Run", 0.2f);
            transform.rotation = Quaternion.LookRotation(-(transform.position - position.Value).normalized, Vector3.up);
        }
    }

    [PunRPC]
    void ChangeAnimalState(int param)
    {
        // Every state change, on every client, restarts the hold timer.
        currentStateTimer = StateRetainTimer;
        CurrentState = (MentalState)param;
        Debug.Log(gameObject.name + " to state -> " +CurrentState.ToString());
        // Fleeing gets a distant target from the owner, and SetMovementTarget then plays Run; Calm
        // changes nothing here until the owner's timer next expires.
        if (CurrentState == MentalState.Fleeing)
        {
            WildlifeManager manager = transform.parent.GetComponent<WildlifeManager>();
            if (PView.isMine)
            {
                PView.RPC("SetMovementTarget", PhotonTargets.All, manager.GetPointWithin(transform.position, 30, 150));
            }
        }
        else if (CurrentState == MentalState.Nervous)
        {
            Anim.CrossFade("Nervous", 0.2f);
            // A nervous animal stops where it is; the owner's clearing of the target plays the
            // Nervous idle.
            if (PView.isMine)
                PView.RPC("SetMovementTarget", PhotonTargets.All, (Vector3?)null);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The owner writes lastMasterPosition and other clients read it, then recompute their
        // correction from their own current position.
        stream.Serialize(ref lastMasterPosition);

        if (!PView.isMine)
        {
            clientPositionDelta = lastMasterPosition - transform.position;
        }
    }
}
