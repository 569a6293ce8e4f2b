/*
 * Checks ZombieManager through a built scene. It covers how textures are dealt and synced to
 * joining clients, how kill and hit reports become ragdolls, rewards, respawns and chase targets,
 * and how zombie groups switch on and off by player distance. Zombies are looked up by name in the
 * manager's list, and their zombieNav gives the target and speed. Ragdolls are matched by name and
 * judged by their Armature rigidbody velocity. Most calls act at once, so results are asserted
 * without advancing time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieTests
{
    static zombieNav Nav(GameScene scene, string name) => scene.zombieManager.zombies.First(z => z.name == name).GetComponent<zombieNav>();
    static Texture Skin(GameObject z) => z.GetComponent<ZombieProps>().skinMesh.material.mainTexture;
    static Vector3 Push(GameScene scene, string ragdoll) => scene.ragdolls.First(r => r.name == ragdoll).transform.Find("Armature").GetComponent<Rigidbody>().velocity;

    [Fact]
    public void SetupHidesTheNamedRagdollsDealsTexturesAndPlays()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        // The ragdolls are kept in this order, and the kill test relies on index 0 and 1 being the
        // two male ones.
        Assert.Equal(new[] { "ZombieRDMale1", "ZombieRDMale2", "ZombieRDFemale1", "ZombieRDFemale2" }, scene.ragdolls.Select(r => r.name));
        Assert.All(scene.ragdolls, r => Assert.False(r.activeSelf || r.GetComponent<ZombieRD>().attackTarget.activeSelf));
        Assert.All(scene.zombieManager.zombies, z => Assert.Contains(Skin(z), scene.zombieManager.zombieTextures));
        Assert.All(scene.zombieManager.zombies, z => Assert.NotNull(z.GetComponent<zombieNav>().target));
        Assert.Equal("playing", GameManager.instance.state);
    }

    [Fact]
    public void AJoiningPlayerGetsTheZombiesAndTheMasterResendsTargets()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        zombieNav nav = Nav(scene, "ZombieMale1");
        nav.target = null;
        // When a player joins, the master sends the targets again at once, so a cleared target is
        // set again without any frame running.
        PhotonNetwork.AddPlayer(2);
        Assert.NotNull(nav.target);

        scene = GameScene.Build(master: false);
        Engine.Play(0.1f);
        Assert.Equal("init", GameManager.instance.state);
        // The client stays in init until the master's zombie info arrives. Each number in the
        // comma list picks the texture named zombie plus that number, in list order.
        scene.zombieManager.photonView.RPC("rpc_sendZombieInfo", PhotonTargets.All, 1, "3,2,1,");
        Assert.Equal("playing", GameManager.instance.state);
        Assert.Equal(new[] { "zombie3", "zombie2", "zombie1" }, scene.zombieManager.zombies.Select(z => Skin(z).name));
        // On a client that is not master, no targets are set from the zombie info.
        Assert.Null(Nav(scene, "ZombieMale1").target);
    }

    [Fact]
    public void AKillingHitLaysTheOldestRagdollOfItsSexAndPaysTheKillerAndALighterHitTurnsIt()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        GameObject zombie = scene.zombieManager.zombies[0];
        Vector3 stood = zombie.transform.position;
        // A killing hit brings up a free male ragdoll where the zombie stood, with the zombie's
        // texture and a push, credits the kill and a zcoin, and respawns the zombie at full health
        // on a ztown waypoint.
        ZombieManager.instance.registerHit("gun", "ak47", 1000, 1, "player", "ZombieMale1", 0);
        GameObject ragdoll = scene.ragdolls[0];
        Assert.True(ragdoll.activeSelf && ragdoll.GetComponent<ZombieRD>().attackTarget.activeSelf);
        Assert.Equal(stood, ragdoll.transform.position);
        Assert.Same(Skin(zombie), ragdoll.GetComponent<ZombieRD>().skinMesh.material.mainTexture);
        Assert.NotEqual(Vector3.zero, Push(scene, "ZombieRDMale1"));
        Assert.Equal(1, SavedPlayerData.instance.ppzkills);
        Assert.Equal("1", scene.hud.zcoinsText.text);
        Assert.Equal(1000, zombie.GetComponent<ZombieProps>().health);
        Assert.Contains(zombie.transform.position, scene.zombieManager.waypoints_ztown.Select(w => w.position));

        Engine.Play(0.1f);
        ZombieManager.instance.registerHit("gun", "ak47", 1000, 1, "player", "ZombieMale1", 0);
        // A second male kill uses the other male ragdoll, since the first is still in use.
        Assert.True(scene.ragdolls[1].activeSelf);

        // A non-lethal melee hit of 100 leaves 900 health and sends the zombie running at the
        // hitter's position.
        ZombieManager.instance.registerHit("meleeHit", "pipe", 100, 1, "player", "ZombieFemale1", 0);
        zombieNav nav = Nav(scene, "ZombieFemale1");
        Assert.Equal(900, nav.GetComponent<ZombieProps>().health);
        Assert.Equal(scene.player.transform.position, nav.target);
        Assert.Equal(nav.runSpeed, nav.speed);

        scene = GameScene.Build(master: false);
        Engine.Play(0.1f);
        // The killZombie RPC also credits a client that is not master, when the killer named is
        // its own player.
        scene.zombieManager.photonView.RPC("killZombie", PhotonTargets.All, Vector3.zero, Quaternion.identity, "ZombieMale1", "gun", 0f, Vector3.zero, "ZombieRDMale1", 1, "player");
        Assert.Equal(1, SavedPlayerData.instance.ppzkills);
        Assert.Equal("1", scene.hud.zcoinsText.text);
    }

    [Fact]
    public void HittingARagdollPushesThatOne()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        // Only the named ragdoll is pushed. The other female ragdoll keeps zero velocity.
        ZombieManager.instance.hitRagDoll("meleeHit", "pipe", 10, Vector3.zero, "ZombieRDFemale2");
        Assert.NotEqual(Vector3.zero, Push(scene, "ZombieRDFemale2"));
        Assert.Equal(Vector3.zero, Push(scene, "ZombieRDFemale1"));
    }

    [Fact]
    public void GunfireSendsZombiesInEarshotRunningToTheShooter()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        scene.player.transform.position = new Vector3(0, 0, -100);
        // From z -100, ZombieMale1 is within hearing range and runs to the shooter, while
        // ZombieMale2 is not and keeps its target.
        ZombieManager.instance.gunfireReact(scene.player.transform);
        Assert.Equal(scene.player.transform.position, Nav(scene, "ZombieMale1").target);
        Assert.Equal(Nav(scene, "ZombieMale1").runSpeed, Nav(scene, "ZombieMale1").speed);
        Assert.NotEqual(scene.player.transform.position, Nav(scene, "ZombieMale2").target);
    }

    [Fact]
    public void ZombieGroupsAreActiveOnlyNearAPlayerWhileThePlayerLives()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        Assert.True(scene.zombieManager.zombies_ztown.activeSelf);
        Assert.False(scene.zombieManager.zombies_cleo.activeSelf);

        scene.player.transform.position = new Vector3(1000, 0, 200);
        // After 5 s near (1000, 0, 200), the cleo group is active and ztown is off.
        Engine.Play(5);
        Assert.False(scene.zombieManager.zombies_ztown.activeSelf);
        Assert.True(scene.zombieManager.zombies_cleo.activeSelf);

        // While the player is dead, group switching stops, so cleo stays active after the move
        // back to the origin.
        GameManager.instance.die("ZOMBIE", 0);
        scene.player.transform.position = Vector3.zero;
        Engine.Play(5);
        Assert.True(scene.zombieManager.zombies_cleo.activeSelf);
    }

    [Fact]
    public void AZombieWalksToAWaypointOfItsAreaAndThenToAnother()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        zombieNav nav = Nav(scene, "ZombieMale1");
        Vector3[] waypoints = scene.zombieManager.waypoints_ztown.Select(w => w.position).ToArray();
        Vector3 first = nav.target.Value;
        Assert.Contains(first, waypoints);
        Assert.Equal(nav.walkSpeed, nav.speed);
        Engine.Play(3.5f);
        Assert.True(Vector3.Distance(first, nav.transform.position) > 0);
        bool reached = false;
        // The waypoint must be reached exactly within 50 frames, and a new target from the same
        // area's waypoints is then set.
        for (int i = 0; i < 50 && !reached; i++)
        {
            Engine.Frame();
            reached = first.Equals(nav.transform.position);
        }
        Assert.True(reached);
        Assert.Contains(nav.target.Value, waypoints);
    }
}
