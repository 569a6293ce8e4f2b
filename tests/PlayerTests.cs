/*
 * Drives a built game scene through simulated seconds with Engine.Play and scripted Input.axes,
 * then checks what the player controller, the PlayerManager stats, the saved data and the HUD show
 * afterwards. Each test starts from GameScene.Build, so every test gets a fresh player, and the
 * asserted numbers pin the per-second rates for energy, food, health, speed and fuel. Several
 * calls, such as clickJumpButton, clickAttackButton and setHoldItem, act at once. Others, such as
 * axes and stat edits, show up only after the next Play.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// This is read again at every use, so it always refers to the stats of whichever scene the
    /// latest Build made.
    /// </summary>
    static PlayerManager Stats => PlayerManager.instance;

    [Fact]
    public void TheOwnedPlayerWaitsInInitUntilTheGamePlaysThenWalks()
    {
        // With master false the player waits for GameManager.OnGotZombies before it can move.
        GameScene scene = GameScene.Build(master: false);
        Input.axes["Vertical"] = 1;
        // The forward axis is held for a full second, but the asserts below show no movement while
        // the state is still "init".
        Engine.Play(1);
        Assert.Same(scene.move, LocalPlayerMove.Instance);
        Assert.Equal("init", scene.move.playerState);
        Assert.Equal(0, scene.player.transform.position.z);

        // Once the zombies arrive the game plays, and the same held axis now moves the player more
        // than 4 units in one second.
        GameManager.instance.OnGotZombies();
        Engine.Play(1);
        Assert.Equal("walking", scene.move.playerState);
        Assert.True(scene.player.transform.position.z > 4);
    }

    [Fact]
    public void FoodRefillsEnergyAndHealthAndStarvingKillsByHunger()
    {
        GameScene scene = GameScene.Build();
        Stats.energy = 40;
        Stats.health = 900;
        // One second from energy 40 and health 900 gives about 40.45 energy and 901 health, so
        // both refill at about 0.45 and 1 per second while food drops below 100.
        Engine.Play(1);
        Assert.Equal(40.45f, Stats.energy, 2);
        Assert.Equal(901, Stats.health, 1);
        Assert.True(Stats.food < 100);
        // The stats are mirrored into SavedPlayerData and the health text each frame, and the text
        // shows the health truncated to an int.
        Assert.Equal(Stats.energy, SavedPlayerData.instance.ppgoenergy);
        Assert.Equal(Stats.food, SavedPlayerData.instance.ppgofood);
        Assert.Equal(((int)Stats.health).ToString(), scene.hud.healthText.text);

        Stats.food = 0;
        Stats.health = 10;
        // With no food and health 10, death falls between 1.9 and 2.1 seconds, so a change to the
        // starvation drain moves this boundary.
        Engine.Play(1.9f);
        Assert.Equal("playing", GameManager.instance.state);
        Engine.Play(0.2f);
        Assert.Equal("dead", GameManager.instance.state);
        Assert.Equal("HUNGER", GameManager.instance.deathCause);
        Assert.Equal("dead", scene.move.playerState);
    }

    [Fact]
    public void TheAxesWalkRunTurnAndPitchAndTooTiredToRunItWalks()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        Input.axes["Vertical"] = 1;
        float energy = Stats.energy;
        Engine.Play(1);
        // The distance walked and the energy spent in the first second are the baseline for the
        // running checks below.
        float walked = scene.player.transform.position.z, walkCost = energy - Stats.energy;
        scene.hud.toggleRunWalk.isOn = true;
        energy = Stats.energy;
        Engine.Play(1);
        // Running covers three times the walking distance per second, to the nearest unit, and
        // costs more than five times the walking energy.
        Assert.Equal(3 * walked, scene.player.transform.position.z - walked, 0);
        Assert.True(energy - Stats.energy > 5 * walkCost);

        // At 1.5 energy running turns itself off and shows the warning, and the warning hides
        // again within two seconds.
        Stats.energy = 1.5f;
        Engine.Play(0.1f);
        Assert.False(scene.hud.toggleRunWalk.isOn);
        Assert.True(scene.hud.notEnoughEnergyText.gameObject.activeSelf);
        Engine.Play(2);
        Assert.False(scene.hud.notEnoughEnergyText.gameObject.activeSelf);

        Input.axes["Vertical"] = 0;
        Input.axes["Mouse X"] = 1;
        Input.axes["Mouse Y"] = 1;
        Engine.Play(1);
        // One second of Mouse X at 1 turns the player about a quarter turn, so its forward axis
        // points near +x.
        Assert.Equal(1, scene.player.transform.forward.x, 1);
        Assert.InRange(scene.move.currentXRotation, -60, -58);
        Engine.Play(1);
        // The pitch is clamped at -70 degrees, and sin 70° ≈ 0.94 is the upward part of the spine
        // camera holder's forward vector.
        Assert.Equal(-70, scene.move.currentXRotation);
        Assert.Equal(0.94f, scene.move.spineCameraHolderFirst.transform.forward.y, 2);

        Input.axes["Mouse X"] = Input.axes["Mouse Y"] = 0;
        Input.axes["Horizontal"] = 1;
        // clearStart makes a move wait before it starts: the player stays put for 0.08 s and has
        // moved more than 0.2 units by 0.18 s.
        scene.move.clearStart();
        Vector3 held = scene.player.transform.position;
        Engine.Play(0.08f);
        Assert.Equal(held, scene.player.transform.position);
        Engine.Play(0.1f);
        Assert.True(Vector3.Distance(held, scene.player.transform.position) > 0.2f);
    }

    [Fact]
    public void AJumpCostsEnergyLiftsPlayerAndCameraAndWaitsOutTheHopDelay()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.2f);
        float energy = Stats.energy, cameraY = scene.firstPersonCamera.transform.position.y;
        scene.move.clickJumpButton();
        // A jump takes 0.75 energy right away, before any frame runs.
        Assert.Equal(energy - 0.75f, Stats.energy, 4);
        Engine.Play(0.2f);
        Assert.True(scene.player.transform.position.y > 1);
        Assert.True(scene.firstPersonCamera.transform.position.y > cameraY + 1);
        Engine.Play(0.7f);
        // The whole hop, up and back down to y 0, fits inside 0.9 s.
        Assert.Equal(0, scene.player.transform.position.y);

        scene.move.clickJumpButton();
        Engine.Play(0.1f);
        // A click just after landing is held by the hop delay, so the player stays on the ground
        // for the next 0.1 s.
        Assert.Equal(0, scene.player.transform.position.y);
        Engine.Play(0.3f);
        Assert.Equal(scene.move.fpsCamJumpReturn, scene.firstPersonCamera.transform.localPosition);
        // The Jump axis also triggers a jump, not only the button.
        Input.axes["Jump"] = 1;
        Engine.Play(0.3f);
        Assert.True(scene.player.transform.position.y > 1);

        // 0.5 energy is below the 0.75 cost, so the click only shows the warning.
        Stats.energy = 0.5f;
        scene.move.clickJumpButton();
        Assert.True(scene.hud.notEnoughEnergyText.gameObject.activeSelf);
    }

    [Fact]
    public void APunchOrASwingCostsEnergyAndEndsWithItsClip()
    {
        GameScene scene = GameScene.Build();
        PlayerAnimations anims = scene.player.GetComponent<PlayerAnimations>();
        Engine.Play(0.1f);
        float energy = Stats.energy;
        scene.move.clickAttackButton();
        // A bare-hand punch costs 1.25 energy and plays one of the two punch clips, and attacking
        // clears within half a second.
        Assert.Equal(energy - 1.25f, Stats.energy, 4);
        Engine.Play(0.1f);
        Assert.True(anims.isAnimPlaying("punchLeft") || anims.isAnimPlaying("punchRight"));
        Assert.True(scene.move.attacking);
        Engine.Play(0.4f);
        Assert.False(scene.move.attacking);

        scene.move.setHoldItem("pipe", "hand-pipe", "melee");
        energy = Stats.energy;
        scene.move.clickAttackButton();
        Engine.Play(0.1f);
        Assert.True(anims.isAnimPlaying("hit"));
        // A melee item costs 3 energy per swing and plays "hit". At 2.5 energy the swing is
        // refused and attacking never becomes true.
        Assert.Equal(energy - 3, Stats.energy, 1);
        Engine.Play(0.6f);
        Assert.False(scene.move.attacking);

        Stats.energy = 2.5f;
        scene.move.clickAttackButton();
        Assert.False(scene.move.attacking);
        Assert.True(scene.hud.notEnoughEnergyText.gameObject.activeSelf);
    }

    [Fact]
    public void AGunHoldsTheRiflePoseAndRecoilsWhileAMeleeItemDoesNot()
    {
        GameScene scene = GameScene.Build();
        PlayerAnimations anims = scene.player.GetComponent<PlayerAnimations>();
        Engine.Play(0.1f);
        scene.move.setHoldItem("ak47", "hand-gunak47", "gun");
        // setHoldItem takes effect at once and sets both the attack type and GameManager's
        // holdItemGroup.
        Assert.Equal("gun", scene.move.attackType);
        Assert.Equal("hand-gunak47", GameManager.instance.holdItemGroup);
        Engine.Play(0.1f);
        Assert.True(anims.isAnimPlaying("holdRifle"));

        scene.move.recoil();
        Engine.Play(0.1f);
        // recoil replaces the rifle pose for a moment, and the pose comes back within a second.
        Assert.True(anims.isAnimPlaying("recoil"));
        Assert.False(anims.isAnimPlaying("holdRifle"));
        Engine.Play(1);
        Assert.True(anims.isAnimPlaying("holdRifle"));

        scene.move.setHoldItem("pipe", "hand-pipe", "melee");
        Assert.Equal("melee", scene.move.attackType);
        // Switching to a melee item clears holdingRifle, so the rifle pose stops.
        Assert.False(scene.move.holdingRifle);
        Engine.Play(0.1f);
        Assert.False(anims.isAnimPlaying("holdRifle"));
    }

    [Fact]
    public void DrivingMovesTheCarAndBurnsFuelUntilTheTankIsEmpty()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(0.1f);
        scene.move.getincar("driving");
        // carNumber 0 selects the car this scene built, so input now drives the car and not the
        // player.
        scene.move.carNumber = 0;
        Input.axes["Vertical"] = 1;
        Engine.Play(10.1f);
        // About 10 seconds of full throttle covers about 200 units, and the fuel left is written
        // to SavedPlayerData, PlayerPrefs and the gas text.
        Assert.InRange(scene.car.transform.position.z, 195, 205);
        Assert.Equal(4, SavedPlayerData.instance.ppfuel);
        Assert.Equal(4, PlayerPrefs.GetFloat("ppfuel"));
        Assert.Equal("4", scene.hud.gasText.text);

        SavedPlayerData.instance.ppfuel = 0;
        Vector3 parked = scene.car.transform.position;
        // With an empty tank the car stays parked and the "nofuel" clip is loaded on the scene's
        // audio source.
        Engine.Play(0.1f);
        Assert.Equal(parked, scene.car.transform.position);
        Assert.Equal("nofuel", ((AudioSource)Object.FindObjectOfType(typeof(AudioSource))).clip.name);

        scene.move.getincar("passenger");
        Engine.Play(0.1f);
        // As a passenger the forward input is not applied, so the stored vertical input and
        // position stay zero.
        Assert.Equal(0, scene.move.myleftvert);
        Assert.Equal(Vector3.zero, scene.move.mypos);

        scene.move.getoutcar();
        // Getting out returns the player to walking within half a second, and the player is left
        // away from the origin.
        Engine.Play(0.5f);
        Assert.Equal("walking", scene.move.playerState);
        Assert.True(scene.player.transform.position.z > 1);
    }
}
