/*
 * Drives the local player's per-frame behaviour as a state machine keyed on the playerState
 * string: walking, driving, passenger, flying, init and dead. Each Update first syncs the
 * CharacterController's enabled state, drains energy and converts food into energy and health on
 * the shared PlayerManager, mirrors energy and food into SavedPlayerData, then runs the branch for
 * the current state. In walking, getInputs reads and shapes the stick values held on GameManager,
 * and moveplayer turns them into animation, energy cost, jumping and CharacterController movement,
 * while LateUpdate applies the accumulated look pitch to the spine and camera bones. Other scripts
 * switch states and actions by calling getincar, getoutcar, setHoldItem, clickAttackButton,
 * clickJumpButton and recoil, which mostly set flags that moveplayer consumes on later frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LocalPlayerMove : MonoBehaviour
{

    /// <summary>
    /// Minimum seconds between two jumps; moveplayer stores Time.time plus this in
    /// bunnyHopDelayCount when a jump starts.
    /// </summary>
    public float bunnyHopDelay = 1;
    public GameObject campivot;

    public GameObject spineRotateBone;
    /// <summary>
    /// Lower and upper bounds, in degrees, for the accumulated look pitch xRotation.
    /// </summary>
    public float spineRotateLowerLimit = -70f;
    public float spineRotateUpperLimit = 70f;


    public GameObject spineCameraHolderThird;
    public GameObject spineCameraHolderFirst;

    /// <summary>
    /// Fuel units used per second of full throttle while driving: fueluse gains abs(throttle) times
    /// deltaTime times this value, and one fuel unit is removed each time it reaches 1.
    /// </summary>
    private float defuelRate = 0.1f;
    public float bunnyHopDelayCount;
    /// <summary>
    /// Time before which the walking branch of Update returns early; clearStart sets it 0.1 seconds
    /// ahead.
    /// </summary>
    private float delayTime;
    private bool isRunning;

    /// <summary>
    /// Points at the instance owned by this client: set in Start only offline or when the
    /// PhotonView owner matches the local player, and cleared in OnDestroy only if it still points
    /// here.
    /// </summary>
    public static LocalPlayerMove Instance { get; private set; }

    public bool holdingRifle;
    public bool punchingLeft;
    public bool punchingRight;
    public bool meleeAttack;
    public int carNumber = -1;

    public string holdItemName = string.Empty;
    public string holdItemGroup = string.Empty;
    public string holdItemType = string.Empty;
    public string holdItemGO = string.Empty;
    public string attackType = "punch";
    public float timeRecoil = 1f;

    public Vector3 mypos;
    public Quaternion myrot;

    public float myleftvert;
    public float mylefthorz;
    public float myrighthorz;
    public float myrightvert;

    public bool startJump;
    public bool underground;
    public Vector3 fpsCamJumpReturn;
    public bool startedPunchingLeft;
    public bool startedPunchingRight;
    public bool startedMeleeAttack;
    public GameObject leftHandTrigger;
    public GameObject rightHandTrigger;

    private bool jumping;
    public bool attacking;
    private bool playRecoil;
    private bool playingRecoil ;

    /// <summary>
    /// Numeric mirror of playerState: 0 walking, 1 driving, 2 passenger, set in Update, getincar
    /// and getoutcar.
    /// </summary>
    public int pstate;

    private float timeRecoilCount;
    RaycastHit hitInfo;

    private float moveforwardreverse;
    private float turnleftright;
    private float lookupdown;
    private float strafeleftright;
    private bool crouching;
    private float crouchDeltaHeight = 1f;
    public float gravity = 1.0f;
    public float speed = 10.0f;
    public float walkSpeed = 100.0f;
    public float walkBackSpeed = 100f;
    public float runSpeed = 100f;
    public float strafeSpeed = 50f;
    public float turnSpeed = 100;
    public float jumpSpeed = 100f;
    public float crouchSpeed = 50;
    public string playerState = string.Empty;
    public float lookSmoothDamp = 0.001f;
    public float lookupdownDampen = 0.8f;
    public float lookSpeed = 100f;

    
    public string animlayer1 = "idle";
    public string animlayer2 = string.Empty;
    private CharacterController cc;

    
    /// <summary>
    /// Velocity handed to CharacterController.Move; x and z are rebuilt every frame, while y
    /// carries over between frames so jump speed and gravity can accumulate.
    /// </summary>
    private Vector3 moveDirection;

    private Vector3 xgravity = Vector3.zero;

    private Vector3 move = Vector3.zero;
    /// <summary>
    /// Requested CharacterController state; Update applies it to cc.enabled at the start of the
    /// next frame, so getincar and getoutcar take effect one frame later.
    /// </summary>
    bool disableCC;

    private PlayerAnimations pa;
    private Transform mTransform;
    private float fueluse;
    /// <summary>
    /// Multiplier on turn and look input in the walking state, reset to 1 each frame and lowered
    /// while a scope is in use.
    /// </summary>
    private float slowdown = 1f;
    public string nname = "unknown player";

    void Start()
    {
        nname = gameObject.name;
        mTransform = transform;
        cc = GetComponent<CharacterController>();
        pa = GetComponent<PlayerAnimations>();
        playerState = "init";
        animlayer2 = string.Empty;
        pstate = 0;// walking

        // Offline every instance claims Instance; online only the one whose PhotonView is owned by
        // the local Photon player does, so remote player copies never become Instance.
        if (PhotonNetwork.offlineMode == true)
        {
            Instance = this;
        }
        else
        {
            if (PhotonNetwork.player.ID == GetComponent<PhotonView>().ownerId)
            {
                Instance = this;
            }

        }



      

    }

    void OnDestroy()
    {
            if (Instance == this)
            {
                Instance = null;
            }
        
    }


    void Update()
    {
        // The enabled flag is written only when it differs from disableCC, so the controller is
        // toggled once per change rather than set every frame.
        if( disableCC)
        {
            if(cc.enabled)
            {
              cc.enabled = false;
            }
        }
        else
        {
            if( !cc.enabled)
            {
              cc.enabled = true;

            }
        }

        //-----all player pselections deduct from energy

        if (playerState != "dead")
        {
            // Energy drains by 0.05 per second in every state except dead, on top of the costs
            // charged for running, strafing, attacking and jumping.
            PlayerManager.instance.energy -= 0.05f * Time.deltaTime;

            //---------------- transfer food to energy

            if (PlayerManager.instance.food > 0)
            {
                if (PlayerManager.instance.energy < 50)
                {
                    // The gap to 50 is capped at 0.5 per second of frame time; at deltaTime 0.02
                    // and energy 40, deltaFood is min(10, 0.01) = 0.01, so energy rises by 0.01
                    // and food falls by 0.0025.
                    float deltaFood = 50 - PlayerManager.instance.energy;
                    deltaFood = Mathf.Clamp(deltaFood, 0, 0.5f * Time.deltaTime);
                    PlayerManager.instance.energy += deltaFood;
                    PlayerManager.instance.food -= deltaFood * 0.25f;
                }
            }

            //--------------------transfer food to life

            if (PlayerManager.instance.food > 0)
            {
                if (PlayerManager.instance.health < 1000)
                {
                    // The gap to 1000 is capped at 0.1 per second of frame time and then
                    // multiplied by 10 into health: at deltaTime 0.02, deltaFood is 0.002, health
                    // gains 0.02 and food loses 0.001.
                    float deltaFood = 1000 - PlayerManager.instance.health;
                    deltaFood = Mathf.Clamp(deltaFood, 0, 0.1f * Time.deltaTime);
                    PlayerManager.instance.health += 10*deltaFood;
                    PlayerManager.instance.food -= deltaFood * 0.5f;

                }
            }

            //---------- starving

            if (PlayerManager.instance.food <= 0)
            {
                // Food is pinned at 0 while starving, and health falls by 5 per second until it
                // reaches 0, at which point the death is reported to GameManager with cause HUNGER
                // and PlayerManager kills the player.
                PlayerManager.instance.food = 0;
                PlayerManager.instance.health -= 5 * Time.deltaTime;

                if (PlayerManager.instance.health <= 0f)
                {

                    GameManager.instance.die("HUNGER", 0);
                    PlayerManager.instance.killPlayer();
                }

            }


            // Runs only while not dead, so the HUD health display stops refreshing after death.
            PlayerManager.instance.showHudHealth();
        }



        //---------- update player data

        SavedPlayerData.instance.ppgoenergy = PlayerManager.instance.energy;
        // These saved values are written every frame, including after death, so SavedPlayerData
        // holds the live energy and food.
        SavedPlayerData.instance.ppgofood = PlayerManager.instance.food;


        if (playerState == "walking")
        {
            // Returning here skips the rest of Update for up to 0.1 seconds after clearStart, so
            // stale stick values from before the reset are not applied as movement.
            if (Time.time < delayTime)
            {
                return;
            }


            getInputs();
            moveplayer();
            mypos = mTransform.position;
            myrot = mTransform.rotation;
            myleftvert = 0f;
            myrighthorz = 0f;
            // pstate and carNumber are reset on every walking frame, so leaving a car through any
            // path that ends in walking also clears the car index.
            pstate = 0;
            carNumber = -1;
        }
        else if (playerState == "driving")
        {
            // The raw GameManager stick values are read directly below, so the driving branch of
            // getInputs only updates the private fields.
            getInputs();

            myleftvert = GameManager.instance.leftvert;
            mylefthorz = GameManager.instance.lefthorz;
            myrightvert = GameManager.instance.rightvert;
            myrighthorz = GameManager.instance.righthorz;
            // With an empty tank the throttle is zeroed before it reaches the vehicle, and the
            // no-fuel sound plays on every such frame the throttle is held.
            if ((SavedPlayerData.instance.ppfuel <= 0.0) && (myleftvert != 0.0))
            {
                myleftvert = 0.0f;
                VehicleMan.instance.nofuelSound(carNumber);
            }
            VehicleMan.instance.setInputs(myleftvert, mylefthorz, myrightvert, myrighthorz, carNumber);


            // carNumber is not set by getincar, so it has to hold a valid index into
            // VehicleMan.instance.cars before this state runs.
            mypos = VehicleMan.instance.cars[carNumber].transform.position;
            myrot = VehicleMan.instance.cars[carNumber].transform.rotation;

            if ((myleftvert != 0.0) && (SavedPlayerData.instance.ppfuel > 0.0))
            {
                // At full throttle 1.0 and defuelRate 0.1, fueluse reaches 1 after 10 seconds; it
                // then resets to 0, one fuel unit is removed, prefs are saved and the HUD gas
                // gauge refreshed.
                fueluse += Mathf.Abs(myleftvert) * Time.deltaTime * defuelRate;
                if (fueluse >= 1f)
                {
                    fueluse = 0.0f;
                    --SavedPlayerData.instance.ppfuel;
                    if (SavedPlayerData.instance.ppfuel <= 0.0)
                        SavedPlayerData.instance.ppfuel = 0;

                    SavedPlayerData.instance.savePlayerPrefs();
                    hud.instance.showgas();
                }
            }




        }
        else if (playerState == "passenger")
        {
            // A passenger sends no inputs, and position and rotation are reported as zero and
            // identity instead of a car's transform.
            myleftvert = 0f;
            mylefthorz = 0f;
            myrighthorz = 0f;
            myrightvert = 0f;
            mypos = Vector3.zero;
            myrot = Quaternion.identity;
        }
        else if (playerState == "flying")
        {
            getInputs();
            movePlane();
        }
        else if (playerState == "init")
        {


            debugLog("lmove.update playerState=" + playerState + " GameManaer.state=" + GameManager.instance.state);
            // The player stays in init until GameManager reports playing; inputs are cleared first
            // so no movement carries over into the first walking frame.
            if (GameManager.instance.state == "playing")
            {
                resetInputs();
             
                playerState = "walking";
            }
        }
    }

    void resetInputs()
    {
        moveforwardreverse = 0f;
        strafeleftright = 0f;
        lookupdown = 0f;
        turnleftright = 0f;
    }

    public void startGame()
    {
        debugLog("LocalPlayerMove.startGame()");
        playerState = "walking";
    }

    void stopMovement()
    {
        debugLog("stop movement");
        // Clears movement input, velocity and both pitch fields; the next LateUpdate in walking
        // state then writes a level spine and camera rotation.
        moveforwardreverse = strafeleftright = lookupdown = turnleftright = 0f;

        moveDirection = Vector3.zero;

        xRotation = 0f;
        currentXRotation = 0f;
    }

    /// <summary>
    /// Rotates this transform from startRot to endRot over rotateTime seconds with eased SmoothStep
    /// timing; with rotateTime 0.5 the rate is 2, so i passes 1 after about half a second.
    /// </summary>
    IEnumerator RotateObject(Quaternion startRot, Quaternion endRot, float rotateTime)
    {
        float i = 0.0f;
        float rate = 1.0f / rotateTime;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // SmoothStep clamps its input to the 0 to 1 range, so the final frame, where i has
            // passed 1, lands exactly on endRot.
            mTransform.rotation = Quaternion.Lerp(startRot, endRot, Mathf.SmoothStep(0.0f, 1.0f, i));

            yield return null;
        }
    }


    /// <summary>
    /// Pitch in degrees accumulated by moveplayer from look input and clamped to the spine limits;
    /// currentXRotation receives the same value and is what LateUpdate applies.
    /// </summary>
    public float xRotation = 0f;
    public float currentXRotation = 0f;

    void LateUpdate()
    {
        // LateUpdate runs after Unity's animation update, so these rotations are laid over the
        // animated pose each frame; the spine bone turns about its local Y axis while both camera
        // holders turn about their local X axis by the same angle.
        if( playerState == "walking")
            { 
        spineRotateBone.transform.localRotation =
            Quaternion.Euler(0f, currentXRotation, 0f);


        spineCameraHolderThird.transform.localRotation =
    Quaternion.Euler(currentXRotation, 0f, 0f);

        spineCameraHolderFirst.transform.localRotation =
        Quaternion.Euler(currentXRotation, 0f, 0f);

         }


    }
    void animate(string theanimation)
    {
        // Upper-body clips go to the second layer and every other name replaces the base layer;
        // both layer names are then passed to PlayerAnimations together, so the current upper-body
        // clip is sent again with every base-layer change.
        if (theanimation == "holdRifle" || theanimation == "upperBodyIdle" || theanimation == "punchLeft" || theanimation == "punchRight" || theanimation == "hit" || theanimation == "recoil" || theanimation == "holdRifleLow")
        {
            animlayer2 = theanimation;

        }
        else
        {
            animlayer1 = theanimation;
        }

        pa.setAnimState(animlayer1, animlayer2);
    }

    private void getInputs()
    {
        if (playerState == "walking")
        {
            //------------- using the scope reduces sensitivity

            slowdown = 1f;
            // While the scope is in use the slowdown factor ends at 0.1, so a full right-stick
            // deflection turns and looks at a tenth of the normal rate.
            if (GameManager.instance.usingScope)
            {
                slowdown = 0.05f;
                slowdown = 0.1f;
            }

            strafeleftright = GameManager.instance.lefthorz;
            moveforwardreverse = GameManager.instance.leftvert;

            // A mostly sideways stick becomes pure strafe: lefthorz 0.8 with leftvert 0.3 zeroes
            // forward movement, while leftvert 0.6 keeps both.
            if (Mathf.Abs(strafeleftright) > 0.5f && Mathf.Abs(moveforwardreverse) < 0.5f)
            {
                moveforwardreverse = 0f;
            }



            turnleftright = GameManager.instance.righthorz * slowdown;




            // Vertical look is inverted here and, unlike the other three inputs, is not clamped to
            // the range -1 to 1.
            lookupdown = -GameManager.instance.rightvert * slowdown;

            // Forward, strafe and turn values are clamped to the range -1 to 1, so larger stick
            // values cannot raise speed beyond the configured rates.
            if (moveforwardreverse > 1f)
            {
                moveforwardreverse = 1f;
            }

            if (moveforwardreverse < -1f)
            {
                moveforwardreverse = -1f;
            }

            if (strafeleftright > 1f)
            {
                strafeleftright = 1f;
            }

            if (strafeleftright < -1f)
            {
                strafeleftright = -1f;
            }

            if (turnleftright > 1f)
            {
                turnleftright = 1f;
            }

            if (turnleftright < -1f)
            {
                turnleftright = -1f;
            }
        }
        else if (playerState == "driving")
        {
            // In driving the values are copied without the strafe rule or clamping; Update passes
            // GameManager's raw values to the vehicle anyway.
            slowdown = 1f;
            strafeleftright = GameManager.instance.lefthorz;
            moveforwardreverse = GameManager.instance.leftvert;

            turnleftright = GameManager.instance.righthorz * slowdown;




            lookupdown = -GameManager.instance.rightvert * slowdown;

        }


    }

    void scrouch()
    {
        if (!crouching)
        {
            debugLog("started crouch");
            crouching = true;
            speed = crouchSpeed;
            // Shrinking height by crouchDeltaHeight and lowering center by half of it keeps the
            // capsule's bottom in place: with height 2 and center y 1, the bottom stays at 1 minus
            // 1 = 0 before and 0.5 minus 0.5 = 0 after.
            cc.height = cc.height - crouchDeltaHeight;
            cc.center = cc.center - new Vector3(0, crouchDeltaHeight / 2, 0);
        }
    }

    /// <summary>
    /// The crouching flag guards both methods, so repeated calls to scrouch or ecrouch do not
    /// shrink or grow the capsule more than once.
    /// </summary>
    void ecrouch()
    {
        if (crouching)
        {
            debugLog("ended crouch");

            crouching = false;
            speed = crouchSpeed;
            cc.height = cc.height + crouchDeltaHeight;
            cc.center = cc.center + new Vector3(0, crouchDeltaHeight / 2, 0);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
    }
    void stopanimate(string theanimation)
    {
        pa.stopanimate(theanimation);
    }
    /// <summary>
    /// Only raises the flag; moveplayer starts the punch animation on a later frame and clears the
    /// flag when it finishes.
    /// </summary>
    public void startPunchLeft()
    {
        if (!punchingLeft)
        {
            punchingLeft = true;

          
            
        }
        else
        {
          
        }

    }


    public void startPunchRight()
    {
        if (!punchingRight)
        {
            punchingRight = true;
        }
    }



    /// <summary>
    /// The attacking flag gates new attacks until moveplayer finishes the current one; a refused
    /// attack clears it at once and shows the not-enough-energy message.
    /// </summary>
    public void clickAttackButton()
    {
        debugLog("lmove...clickattackbutton, attacking is " + attacking);

        if (!attacking)
        {
            attacking = true;
            if (attackType == "punch")
            {
                //--------------- punching

                if (PlayerManager.instance.energy < 2f || hud.instance.isRecovering)
                {
                    
                    attacking = false;
                    hud.instance.StartCoroutine("ShowNotEnoughEnergy");
                }
                else
                {
                    // A punch needs at least 2 energy and costs 1.25 up front.
                    PlayerManager.instance.energy -= 1.25f;

                    // The int overload excludes the max, so roll is 1 to 99: 41 to 99 (59 values)
                    // punch left, 1 to 40 (40 values) punch right.
                    int roll = Random.Range(1, 100);
                    if (roll > 40)
                    {
                        startPunchLeft();
                    }
                    else
                    {
                        startPunchRight();
                    }
                }

            }

            // Separate if rather than else-if, but attackType holds one value, so at most one
            // branch runs; for gun only the attacking flag is set here.
            if (attackType == "melee")
            {
                //-------------------- swinging melee weapon such as machete, pipe, wrench, hatchet, rolling pin
                if (PlayerManager.instance.energy < 3f || hud.instance.isRecovering)
                {
                    attacking = false;
                    hud.instance.StartCoroutine("ShowNotEnoughEnergy");
                }
                else
                {
                    // A swing needs at least 3 energy and costs 2 here, and moveplayer takes one
                    // more when the hit animation starts, so a full swing costs 3.
                    PlayerManager.instance.energy -= 2f;
                        debugLog("mmmmmmmmm melee attack");
                        meleeAttack = true;

                        // Swing sound volume and pitch are randomised between the given ranges for
                        // variety between swings.
                        SoundManager.instance.playSound("meleeSwing", transform.position, Random.Range(0.7f, 1.1f), Random.Range(0.3f, 0.6f), false,null);

                }
            }
        }
        else
        {
            
        }
    }

    /// <summary>
    /// Its body is empty, so every debugLog call in this class has no effect.
    /// </summary>
    void debugLog(string msg)
    {
    }

    public void setHoldItem(string itemName, string itemGroup, string itemType)
    {
        holdItemName = itemName;
        holdItemGroup = itemGroup;
        holdItemType = itemType;
        // Changing the held item clears any attack in progress.
        attacking = false;

        // Any group starting with hand-gun is handled here and returns early with attackType gun
        // and the rifle pose on.
        if(!string.IsNullOrEmpty(holdItemGroup) && holdItemGroup.StartsWith("hand-gun"))
        {
            attackType = "gun";
            setHoldRifleOn();
            GameManager.instance.setHoldItem(itemName, itemGroup);
            return;

        }

        // Empty or none selects bare-hand punching, and the listed tool groups select melee; a
        // group matching no case keeps the previous attackType and rifle pose.
        switch (holdItemGroup)
        {

            case "":
                attackType = "punch";
                setHoldRifleOff();
                break;

            case "none":
                attackType = "punch";
                setHoldRifleOff();
                break;

            case "hand-gunm24":
                attackType = "gun";
                setHoldRifleOn();
                break;

            case "hand-gunm24nskull":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-gunm24electrovibe":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-gunm24sweetleaf":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-guncarbine":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-guncarbinemg":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-gunautosniper":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-gunnew":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-gunak47":
                attackType = "gun";
                setHoldRifleOn();
                break;
            case "hand-hatchet":
                attackType = "melee";
                setHoldRifleOff();

                break;

            case "hand-pipe":
                attackType = "melee";
                setHoldRifleOff();

                break;

            case "hand-wrench":
                attackType = "melee";
                setHoldRifleOff();

                break;

            case "hand-crowbar":
                attackType = "melee";
                setHoldRifleOff();

                break;
            case "hand-machete":
                attackType = "melee";
                setHoldRifleOff();

                break;
            case "hand-rollingpin":
                attackType = "melee";
                setHoldRifleOff();
                break;
        }

        // GameManager is told about the new item on both paths, once each.
        GameManager.instance.setHoldItem(itemName, itemGroup);

        debugLog("setholditem=" + holdItemName + ", group=" + holdItemGroup + " , type=" + holdItemType + " attacktype=" + attackType);



    }

    public void setHoldRifleOn()
    {
        holdingRifle = true;
    }

    public void setHoldRifleOff()
    {
        debugLog("localplayermove.setHoldRifleOff() ");
        holdingRifle = false;
        // Clearing the upper-body layer stops the rifle hold pose from being sent with the next
        // animate call.
        animlayer2 = string.Empty;
    }

    public void recoil()
    {
        // moveplayer plays the recoil clip while holding a rifle and stops it once Time.time
        // passes timeRecoilCount, which is timeRecoil seconds (1 by default) from now.
        playRecoil = true;
        playingRecoil = false;
        timeRecoilCount = Time.time + timeRecoil;
    }

    void moveVehicle()
    {

        if (playerState != "driving")
        {
            debugLog("playerstate=" + playerState );
            return;
        }

    }

    void movePlane()
    {


    }

    public void die()
    {
        playerState = "dead";

    }

    /// <summary>
    /// Reports whether the punch-left state in PlayerAnimations is enabled; without a
    /// PlayerAnimations component it returns false.
    /// </summary>
    public bool isPlayingPunchLeft()
    {
        if (pa)
        {
            if (pa.playerAnimations[pa.punchLeftAnimation.name].enabled == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same check for the right punch, also returning false when playerAnimations is null.
    /// </summary>
    public bool isPlayingPunchRight()
    {
        if (pa)
        {
            if (pa.playerAnimations != null)
			{
			if (pa.playerAnimations[pa.punchRightAnimation.name].enabled == true)
			{
				return true;
			}
			else
			{
				return false;
			}
			}
			else
			{
				return false;
			}
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// driving maps to pstate 1 and any other string to pstate 2, which is treated as passenger.
    /// </summary>
    public void getincar(string thestate)
    {
        debugLog("getincar thestate=" + thestate);

        playerState = thestate;
        if (playerState == "driving")
        {
            pstate = 1;
        }
        else
        {
            pstate = 2;
        }
        debugLog("Localplayermove, getincar pstate=" + pstate);

        // The CharacterController is switched off on the next Update so it does not collide while
        // the player rides in the vehicle.
        disableCC = true;

        if (pstate == 1)
        {

            // An empty item group falls into the punch case, so entering a car always drops any
            // held weapon pose.
            setHoldItem(string.Empty, string.Empty, string.Empty);
            setHoldRifleOff();
            stopanimate("holdRifle");
            stopanimate("holdRifleLow");
            animate("drivecar");

        }
        else
        {
            setHoldItem(string.Empty, string.Empty, string.Empty);
            animate("passenger");

        }

    }

    /// <summary>
    /// Returns to walking and asks Update to re-enable the CharacterController next frame;
    /// idlenofade is routed to the base layer by animate.
    /// </summary>
    public void getoutcar()
    {
        playerState = "walking";
        pstate = 0;

        carNumber = -1;

            disableCC = false;

        animate("idlenofade");

    }

   
    public void clickJumpButton()
    {
        // A jump needs at least 1 energy and no recovery in progress; otherwise only the warning
        // is shown.
        if (PlayerManager.instance.energy < 1f || hud.instance.isRecovering)
        {
            hud.instance.StartCoroutine("ShowNotEnoughEnergy");
            return;
        }

        // The 0.75 energy cost is taken only when no jump is already running or queued, so
        // repeated taps before landing do not charge twice.
        if (!jumping && !startJump)
        {
            PlayerManager.instance.energy -= 0.75f;
        }

        // The request is consumed by moveplayer on the next grounded frame, whether or not the
        // bunny-hop delay lets the jump happen.
        startJump = true;
        
    }

    private void moveplayer()
    {
        // The base-layer name is cleared each frame so whichever movement animation is chosen
        // below is the one sent to PlayerAnimations.
        animlayer1 = string.Empty;

        if (playerState != "walking")
        {
            return;
        }

       

        //if the animations and configured(on title screen and first started play)
        if (pa.animationsReady == false)
        {
            return;
        }

      

        if (attacking)
        {
            if (attackType == "punch")
            {
                if (punchingLeft)
                {
                    // Two-phase punch: while the clip is not playing and the punch has not
                    // started, it is started and flagged; once the clip has stopped again with the
                    // flag set, the punch is finished and attacking is cleared. The swing sound
                    // plays at both phases.
                    if (pa.playerAnimations[pa.punchLeftAnimation.name].enabled == false)
                    {
                        if (startedPunchingLeft)
                        {
                            //----------punch left impact on hitting, sound effect

                            SoundManager.instance.playSound("meleeSwing", transform.position, 1f, 1f, false,null);
                            
                                startedPunchingLeft = false;
                            punchingLeft = false;
                            stopanimate("punchLeft");
                            attacking = false;
                           
                        }
                        else
                        {
                            SoundManager.instance.playSound("meleeSwing", transform.position, 1f, 1f, false,null);
                            startedPunchingLeft = true;
                            animate("punchLeft");
                        }
                    }
                    else
                    {
                    }

                    if (pa.isAnimPlaying("punchLeft"))
                    {

                    }

                }


                if (punchingRight)
                {

                    if (pa.playerAnimations[pa.punchRightAnimation.name].enabled == false)
                    {
                        if (startedPunchingRight)
                        {
                            //punch right impact

                            SoundManager.instance.playSound("meleeSwing", transform.position, 1f, 1f, false,null);
                            
                            startedPunchingRight = false;
                            punchingRight = false;
                            stopanimate("punchRight");
                            attacking = false;
                        }
                        else
                        {
                            //-------------whoosht sound as you start punching
                            SoundManager.instance.playSound("meleeSwing", transform.position, 1f, 1f, false,null);
                            animate("punchRight");
                            startedPunchingRight = true;
                        }
                    }

                }
            }


            if (attackType == "melee" && meleeAttack)
            {

                // Melee uses the same start-then-finish pattern on the hit animation, charging one
                // extra energy when the swing starts.
                if (pa.playerAnimations[pa.hitAnimation.name].enabled == false)
                {
                    if (startedMeleeAttack)
                    {
                        startedMeleeAttack = false;
                        meleeAttack = false;
                        attacking = false;
                        stopanimate("hit");
                    }
                    else
                    {

                        animate("hit");
                        startedMeleeAttack = true;
                        Debug.Log("Melee attack");
                        PlayerManager.instance.energy -= 1f;
                    }

                }


            }

            if (attackType == "gun")
            {
            }
        }
        else
        {
            if (holdingRifle == false)
            {
                animlayer2 = string.Empty;
            }
            else
            {

            }
        }


        //-------- determine which way player goes

        //-------------- running or walking?  when you are running you are getting tired fast

        if (true)
        {
            isRunning = false;
            // The run toggle sets the base speed: with walkSpeed 100 it is 100 when on and 33.3
            // when off; later branches override it for walking back, strafing and airborne forward
            // motion.
            if (hud.instance.toggleRunWalk.isOn)
            {
                speed = walkSpeed;
            }
            else
            {
                speed = walkSpeed * 0.333f;
            }
        }

        // Turning in place, with no move or strafe input, plays a turn animation; a positive value
        // selects the turnleft clip.
        if (moveforwardreverse == 0f && strafeleftright == 0f && turnleftright != 0f)
        {
            if (turnleftright > 0)
            {
                if (!jumping)
                    animate("turnleft");
            }
            else
            {
                if (!jumping)
                    animate("turnright");
            }
        }
        //if pressing forward or reverse
        else if (moveforwardreverse > 0.0f)
        {
            if (!jumping)
            {
                if (hud.instance.toggleRunWalk.isOn)
                {
                    // Running with under 2 energy or during recovery drops to a walk: the toggle
                    // is switched off, speed becomes one third of walkSpeed and the walking cost
                    // of 0.1 per second applies.
                    if (PlayerManager.instance.energy < 2f || hud.instance.isRecovering)
                    {
                        hud.instance.StartCoroutine("ShowNotEnoughEnergy");
                        PlayerManager.instance.energy -= Time.deltaTime * 0.1f;
                        if (holdingRifle)
                        {
                            PlayerManager.instance.energy -= Time.deltaTime * 0.05f;
                        }
                        animate("walk");
                        playerState = "walking";
                        speed = walkSpeed * 0.333f;
                        hud.instance.toggleRunWalk.isOn = false;
                    }
                    else
                    {
                        animate("run");
                        isRunning = true;

                        // Running costs 0.75 energy per second, plus 0.35 while holding a rifle,
                        // compared with 0.1 and 0.05 for walking.
                        PlayerManager.instance.energy -= Time.deltaTime * 0.75f;
                        if (holdingRifle)
                        {
                            PlayerManager.instance.energy -= Time.deltaTime * 0.35f;
                        }

                        
                    }

                }
                else
                {
                    PlayerManager.instance.energy -= Time.deltaTime * 0.1f;
                    if (holdingRifle)
                    {
                        PlayerManager.instance.energy -= Time.deltaTime * 0.05f;
                    }
                    animate("walk");
                }
            }
            else
            {
                // Forward movement while in the air uses full walkSpeed regardless of the run
                // toggle.
                speed = walkSpeed;
            }


        }
        else
        {
            if (moveforwardreverse < 0.0f)
            {
                speed = walkBackSpeed;
                if (!jumping)
                {
                    animate("walkback");
                    // Walking backwards and strafing each cost 0.15 energy per second, charged
                    // only while on the ground.
                    PlayerManager.instance.energy -= Time.deltaTime * 0.15f;
                }
            }
            else
            {
                if (strafeleftright > 0.0f)
                {
                    speed = strafeSpeed;
                    if (!jumping)
                    {
                        animate("straferight");
                        PlayerManager.instance.energy -= Time.deltaTime * 0.15f;
                    }

                }
                else
                {
                    if (strafeleftright < 0.0f)
                    {
                        speed = strafeSpeed;
                        if (!jumping)
                        {
                            animate("strafeleft");
                            PlayerManager.instance.energy -= Time.deltaTime * 0.15f;
                        }
                    }
                    else
                    {
                        if (!jumping )
                        {
                            animate("idle");
                        }
                        else
                        {

                        }
                    }
                }
            }
        }



        //if holding a gun or any item, 
        if (holdingRifle == true)
        {
            if (playRecoil)
            {
                // When the recoil clip is not playing, the first pass starts it and the next pass,
                // after it has ended, stops it; while it is still playing, it is cut off once
                // Time.time passes the time set by recoil.
                if (pa.playerAnimations[pa.recoilAnimation.name].enabled == false)
                {
                    //=============== playing recoil right now ?

                    if (playingRecoil)
                    {
                        playingRecoil = false;
                        playRecoil = false;
                        stopanimate("recoil");

                    }
                    else
                    {
                        animate("recoil");
                        playingRecoil = true;
                    }
                }
                else
                {
                    if (Time.time > timeRecoilCount)
                    {
                        playingRecoil = false;
                        playRecoil = false;
                        stopanimate("recoil");

                        // The low rifle pose is used while running and the normal hold pose
                        // otherwise.
                        if (isRunning == true)
                        {
                            animate("holdRifleLow");
                        }
                        else
                        {
                            animate("holdRifle");
                        }
                    }
                }
            }
            else//-------holding rifle normal 
            {
                stopanimate("recoil");


                if (isRunning == true)
                {
                    animate("holdRifleLow");
                }
                else
                {
                    animate("holdRifle");
                }
            }
        }


        //----------look up or down 
        xRotation += lookupdown * Time.deltaTime * lookSpeed;
        // With lookupdown 1, lookSpeed 100 and deltaTime 0.02, pitch moves 2 degrees per frame and
        // stops at 70 or -70.
        xRotation = Mathf.Clamp(xRotation, spineRotateLowerLimit, spineRotateUpperLimit);

        currentXRotation = xRotation;



        // ------left and right: if pressing left / right, turn in that direction
        mTransform.Rotate(0, turnleftright * turnSpeed * Time.deltaTime, 0);




        // walk forward and backward + strave

        moveDirection = new Vector3(strafeleftright * speed, moveDirection.y, moveforwardreverse * speed);

        // Input is built in the player's local space and rotated into world space, so forward
        // follows the current facing.
        moveDirection = mTransform.TransformDirection(moveDirection);




        if (!cc.isGrounded)
        {
            hitInfo = new RaycastHit();
            // Builds a mask for the terrain layer only, so the ground probe ignores other
            // colliders.
            LayerMask layerMask = 1 << LayerMask.NameToLayer("terrain");
            if (Physics.Raycast(new Ray(mTransform.position, Vector3.down), out hitInfo, 3500f, layerMask))
            {
                float distToGround = Vector3.Distance(mTransform.position, hitInfo.point);
                debugLog("ray cast hit dist to ground=" + distToGround + " name=" + hitInfo.collider.gameObject.name);

                // More than 2 units above the terrain shows the jump animation; more than 10
                // units, or any height above 200, snaps the player to 1 unit above the hit point.
                if (distToGround > 2f)
                {
                    animate("jump");

                    if (distToGround > 10f || mTransform.position.y > 200f)
                    {
                        mTransform.position = new Vector3(mTransform.position.x, hitInfo.point.y + 1f, mTransform.position.z);
                    }
                }
            }
            else
            {
                // No terrain below within 3500 units marks the player as underground.
                underground = true;
            }

            // Falling below y -2 puts the player back at y 2.
            if (mTransform.position.y < -2f)
            {
                mTransform.position = new Vector3(mTransform.position.x, 2f, mTransform.position.z);
            }


        }
        else
        {
            // Vertical speed is zeroed on the ground so gravity does not build up between jumps.
            moveDirection.y = 0f;
            jumping = false;
        }

        if (cc.isGrounded)
        {
            if (startJump || Input.GetButton("Jump"))
            {
                // Jumps are rate-limited by bunnyHopDelay; a request during the cooldown is
                // dropped when startJump is cleared below.
                if (Time.time > bunnyHopDelayCount)
                {
                    bunnyHopDelayCount = Time.time + bunnyHopDelay;

                    moveDirection.y = jumpSpeed;
                    float gY = GameManager.instance.playerCameraFirstPerson.transform.position.y;
                    // The first-person camera rises 1.5 units over 0.3 seconds, then moveCamBack
                    // lowers it and moveCamBack2 restores its local position.
                    LeanTween.moveY(GameManager.instance.playerCameraFirstPerson, gY + 1.5f, 0.3f).setEase(LeanTweenType.easeOutQuad).setOnComplete(moveCamBack);
                    animate("jump");
                    jumping = true;
                }
                else
                {

                }

                startJump = false;
            }
        }

        // Gravity is 20 units per second squared: a jumpSpeed of 100 drops to zero upward speed
        // after 5 seconds. Applied after the grounded reset, so grounded frames still push
        // slightly down and keep the controller touching the ground.
        moveDirection.y -= 20.0f * Time.deltaTime;

        // moveDirection is a per-second velocity, so it is scaled by deltaTime for this frame's
        // displacement.
        cc.Move(moveDirection * Time.deltaTime);

    }

    void goToGround()
    {

    }

    void stopFall()
    {
        mTransform.position = new Vector3(mTransform.position.x, mTransform.position.y + 10f, mTransform.position.z);
    }



    void moveCamBack()
    {
        float gY = GameManager.instance.playerCameraFirstPerson.transform.position.y;

        // Lowers the camera 1.6 units over 0.7 seconds, slightly more than the 1.5 it rose, and
        // then chains to moveCamBack2.
        LeanTween.moveY(GameManager.instance.playerCameraFirstPerson, gY - 1.6f, 0.7f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(moveCamBack2);

    }

    void moveCamBack2()
    {
        // Snapping to the stored local position removes any drift left by the two world-space
        // tweens.
        GameManager.instance.playerCameraFirstPerson.transform.localPosition = fpsCamJumpReturn;

    }

    public void clearStart()
    {
        // Clears both this component's inputs and GameManager's shared stick values, so the next
        // getInputs cannot read the old values back.
        moveforwardreverse = 0f;
        strafeleftright = 0f;
        lookupdown = 0f;
        turnleftright = 0f;
        GameManager.instance.lefthorz = 0f;
        GameManager.instance.leftvert = 0f;
        GameManager.instance.righthorz = 0f;
        GameManager.instance.rightvert = 0f;
        moveDirection = Vector3.zero;
        // Makes Update skip the walking branch for 0.1 seconds after the reset.
        delayTime = Time.time + 0.1f;
    }
    bool playerOutBounds()
    {


        // True when the player's height is below -3 or above 250.
        if (mTransform.position.y < -3f || mTransform.position.y > 250f)
        {
            return true;
        }

        return false;
    }
}
