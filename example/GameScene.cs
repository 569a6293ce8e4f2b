// The scene, as Unity's editor would hold it: every part of the game with its Inspector values,
// built on the stand-ins of stubs/, with the prefabs registered for PhotonNetwork. The example and
// the tests share it. Art is blank: textures, clips and sounds have a name and a length only.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    public GameObject player, firstPersonCamera, car, zone;
    public LocalPlayerMove move;
    public hud hud;
    public ZombieManager zombieManager;
    public GameObject[] ragdolls;

    /// <summary>
    /// A new world. With master false this client joins a room whose master is player 2.
    /// </summary>
    public static GameScene Build(bool master = true)
    {
        Engine.Reset();
        PhotonNetwork.Reset();
        if (!master)
            PhotonNetwork.SetMasterClient(PhotonNetwork.AddPlayer(2));
        GameScene s = new GameScene();

        GameObject terrain = Make("Terrain", Vector3.zero, null);
        terrain.layer = LayerMask.NameToLayer("terrain");
        BoxCollider ground = terrain.AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -5, 0);
        ground.size = new Vector3(4000, 10, 4000);

        s.zone = Make("WildlifeZone", new Vector3(0, 0, 150), null);
        WildlifeManager wildlife = s.zone.AddComponent<WildlifeManager>();
        s.zone.GetComponent<PhotonView>().viewID = 2;
        BoxCollider area = s.zone.GetComponent<BoxCollider>();
        area.isTrigger = true;
        area.center = new Vector3(0, 40, 0);
        area.size = new Vector3(60, 100, 200);
        wildlife.MaxAnimals = new[] { 3, 2 };
        wildlife.MinRespawnTime = 1;
        wildlife.MaxRespawnTime = 2;
        PhotonNetwork.prefabs["Rabbit"] = () => Animal(Wildlife.AnimalType.Rabbit, 10, 2, 8);
        PhotonNetwork.prefabs["Stag"] = () => Animal(Wildlife.AnimalType.Stag, 30, 1.5f, 10);
        PhotonNetwork.prefabs["SmallMeat"] = () =>
        {
            GameObject meat = Make("SmallMeat", Vector3.zero, null);
            meat.AddComponent<PhotonView>();
            meat.AddComponent<ItemProps>().itemType = "food";
            return meat;
        };

        s.player = Make("Player", Vector3.zero, null);
        s.player.tag = "Player";
        PhotonView view = s.player.AddComponent<PhotonView>();
        view.viewID = 1;
        view.ownerId = PhotonNetwork.player.ID;
        s.player.AddComponent<CharacterController>();
        s.player.AddComponent<NetworkPlayerMove>();
        PlayerAnimations anims = s.player.AddComponent<PlayerAnimations>();
        anims.playerAnimations = s.player.AddComponent<Animation>();
        foreach (string loop in "idle walk run walkback strafeleft straferight turnleft turnright drivecar passenger holdRifle holdRifleLow upperBodyIdle".Split(' '))
            Clip(anims, loop, 1, WrapMode.Loop);
        Clip(anims, "jump", 0.8f, WrapMode.Once);
        anims.punchLeftAnimation = Clip(anims, "punchLeft", 0.4f, WrapMode.Once);
        anims.punchRightAnimation = Clip(anims, "punchRight", 0.4f, WrapMode.Once);
        anims.hitAnimation = Clip(anims, "hit", 0.6f, WrapMode.Once);
        anims.recoilAnimation = Clip(anims, "recoil", 0.3f, WrapMode.Once);
        s.move = s.player.AddComponent<LocalPlayerMove>();
        s.move.spineRotateBone = Make("Spine", new Vector3(0, 1.2f, 0), s.player.transform);
        s.move.spineCameraHolderThird = Make("CameraHolderThird", new Vector3(0, 1.6f, -4), s.player.transform);
        s.move.spineCameraHolderFirst = Make("CameraHolderFirst", new Vector3(0, 1.6f, 0.2f), s.player.transform);
        s.firstPersonCamera = Make("FirstPersonCamera", new Vector3(0, 0.1f, 0), s.move.spineCameraHolderFirst.transform);
        s.move.fpsCamJumpReturn = s.firstPersonCamera.transform.localPosition;
        s.move.walkSpeed = 15;
        s.move.walkBackSpeed = s.move.strafeSpeed = 5;
        s.move.turnSpeed = 90;
        s.move.jumpSpeed = 8;
        s.move.lookSpeed = 60;

        GameObject managers = Make("GameManager", Vector3.zero, null);
        GameManager game = managers.AddComponent<GameManager>();
        game.player = s.player;
        game.playerCameraFirstPerson = s.firstPersonCamera;
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<SavedPlayerData>().ppfuel = 5;
        managers.AddComponent<InvManager>();
        managers.AddComponent<SoundManager>().clips = new[] { new AudioClip { name = "meleeSwing", length = 0.5f }, new AudioClip { name = "nofuel", length = 1 } };
        s.car = Make("Car", new Vector3(10, 0, 0), null);
        managers.AddComponent<VehicleMan>().cars = new[] { s.car };
        s.hud = managers.AddComponent<hud>();
        s.hud.toggleRunWalk = Make("RunToggle", Vector3.zero, managers.transform).AddComponent<Toggle>();
        s.hud.healthText = Make("HealthText", Vector3.zero, managers.transform).AddComponent<Text>();
        s.hud.gasText = Make("GasText", Vector3.zero, managers.transform).AddComponent<Text>();
        s.hud.zcoinsText = Make("ZcoinsText", Vector3.zero, managers.transform).AddComponent<Text>();
        s.hud.notEnoughEnergyText = Make("NotEnoughEnergy", Vector3.zero, managers.transform).AddComponent<Text>();
        s.hud.notEnoughEnergyText.gameObject.SetActive(false);

        GameObject zm = Make("ZombieManager", Vector3.zero, null);
        zm.AddComponent<PhotonView>().viewID = 3;
        s.zombieManager = zm.AddComponent<ZombieManager>();
        s.zombieManager.zombieTextures = new[] { 1, 2, 3 }.Select(i => new Texture { name = "zombie" + i }).ToArray();
        string[] areas = { "ztown", "cleo", "cabin1", "farm", "base" };
        Vector3[] centers = { new Vector3(0, 0, -150), new Vector3(1000, 0, 0), new Vector3(-1000, 0, 0), new Vector3(0, 0, 1000), new Vector3(1000, 0, 1000) };
        for (int i = 0; i < areas.Length; i++)
        {
            Transform center = Make("center_" + areas[i], centers[i], null).transform;
            Set("center_" + areas[i], center);
            Set("zombies_" + areas[i], Make("zombies_" + areas[i], centers[i], null));
            Set("waypoints_" + areas[i], new[] { -6, 6 }.Select(x => Make("waypoint", new Vector3(x, 0, 0), center).transform).ToArray());
        }
        s.zombieManager.zombies = new[] { s.Zombie("ZombieMale1", "ztown", 11), s.Zombie("ZombieFemale1", "ztown", 12), s.Zombie("ZombieMale2", "cleo", 13) };
        s.ragdolls = new[] { "Male", "Male", "Female", "Female" }.Select(sex =>
        {
            GameObject rd = Make("ZombieRD" + sex, new Vector3(0, 0, -500), null);
            rd.tag = "zombieRD" + sex.ToLower();
            ZombieRD ragdoll = rd.AddComponent<ZombieRD>();
            ragdoll.skinMesh = rd.AddComponent<SkinnedMeshRenderer>();
            ragdoll.attackTarget = Make("AttackTarget", Vector3.zero, rd.transform);
            Make("Armature", Vector3.zero, rd.transform).AddComponent<Rigidbody>();
            return rd;
        }).ToArray();
        return s;

        void Set(string field, object value) => typeof(ZombieManager).GetField(field).SetValue(s.zombieManager, value);
    }

    static GameObject Make(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    static AnimationClip Clip(PlayerAnimations anims, string name, float length, WrapMode wrapMode)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        anims.playerAnimations.AddClip(clip, name);
        return clip;
    }

    static GameObject Animal(Wildlife.AnimalType type, int health, float walkSpeed, float runSpeed)
    {
        Wildlife animal = Make(type.ToString(), Vector3.zero, null).AddComponent<Wildlife>();
        animal.Type = type;
        animal.Health = health;
        animal.NervousDistance = 40;
        animal.FleeingDistance = 20;
        animal.WalkSpeed = walkSpeed;
        animal.RunSpeed = runSpeed;
        animal.StateRetainTimer = 3;
        return animal.gameObject;
    }

    /// <summary>
    /// A zombie of the area's group, standing at its center.
    /// </summary>
    GameObject Zombie(string name, string zombieArea, int viewID)
    {
        GameObject group = (GameObject)typeof(ZombieManager).GetField("zombies_" + zombieArea).GetValue(zombieManager);
        GameObject z = Make(name, Vector3.zero, group.transform);
        z.AddComponent<PhotonView>().viewID = viewID;
        ZombieProps props = z.AddComponent<ZombieProps>();
        props.skinMesh = z.AddComponent<SkinnedMeshRenderer>();
        props.zombieArea = zombieArea;
        z.AddComponent<zombieNav>();
        return z;
    }
}
