/*
 * Checks the Wildlife spawner and animal behaviour by building a scene, advancing time, and
 * reading the animals through the static Wildlife.AllAnimalsById. Only the master client spawns,
 * up to a maximum per type, inside the zone's box collider. Animals switch on and off by how far
 * away players are, move through calm, nervous, fleeing and dying states, and on a client that is
 * not master they follow sent positions. A rabbit is the subject of most tests, and the waits are
 * sized to just pass the timers the assertions show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WildlifeTests
{
    /// <summary>
    /// Filters the shared registry each time it is called, so it reflects spawns and destructions
    /// up to the latest frame.
    /// </summary>
    static Wildlife[] Animals(Wildlife.AnimalType type) => Wildlife.AllAnimalsById.Values.Where(a => a.Type == type).ToArray();

    [Fact]
    public void MasterSpawnsEachTypeOneAtATimeUpToMaxOnTerrainInsideTheZone()
    {
        GameScene scene = GameScene.Build();
        // By 1.5 s exactly one animal of each type exists, which shows spawning adds one at a
        // time.
        Engine.Play(1.5f);
        Assert.Single(Animals(Wildlife.AnimalType.Rabbit));
        Assert.Single(Animals(Wildlife.AnimalType.Stag));

        Engine.Play(12);
        // After 13.5 s the counts stop at 3 rabbits and 2 stags, each placed at ground height
        // within the zone's x and z bounds and parented to it.
        Assert.Equal(3, Animals(Wildlife.AnimalType.Rabbit).Length);
        Assert.Equal(2, Animals(Wildlife.AnimalType.Stag).Length);
        Bounds box = scene.zone.GetComponent<BoxCollider>().bounds;
        Assert.All(Wildlife.AllAnimalsById.Values, a =>
        {
            Assert.True(a.transform.parent == scene.zone.transform);
            Assert.InRange(a.transform.position.x, box.min.x, box.max.x);
            Assert.InRange(a.transform.position.z, box.min.z, box.max.z);
            Assert.Equal(0, a.transform.position.y, 3);
        });
    }

    [Fact]
    public void AClientThatIsNotMasterSpawnsNothing()
    {
        GameScene.Build(master: false);
        Engine.Play(6);
        // A client that is not master spawns nothing, even after 6 s.
        Assert.Empty(Wildlife.AllAnimalsById);
    }

    [Fact]
    public void AnimalsAreActiveOnlyWhileAPlayerIsWithin500Units()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(3);
        scene.player.transform.position = new Vector3(0, 0, 660);
        // The 1.1 s waits give the range check time to run after each move. Between z 660 and z
        // 640 the animals cross the activation distance.
        Engine.Play(1.1f);
        Assert.All(Wildlife.AllAnimalsById.Values, a => Assert.False(a.gameObject.activeSelf));

        scene.player.transform.position = new Vector3(0, 0, 640);
        Engine.Play(1.1f);
        Assert.All(Wildlife.AllAnimalsById.Values, a => Assert.True(a.gameObject.activeSelf));
    }

    [Fact]
    public void ACalmAnimalWandersAndIdlesAndOneThatFallsIsDestroyed()
    {
        GameScene.Build();
        Engine.Play(1.5f);
        Wildlife rabbit = Animals(Wildlife.AnimalType.Rabbit)[0];
        Vector3 start = rabbit.transform.position, last = start;
        float farthest = 0;
        int stillFrames = 0;
        // A thousand single frames let a calm rabbit wander at least 4 but no more than 60 units,
        // with over 50 frames standing still.
        for (int i = 0; i < 1000; i++)
        {
            Engine.Frame();
            farthest = System.Math.Max(farthest, Vector3.Distance(start, rabbit.transform.position));
            stillFrames += Vector3.Distance(last, rabbit.transform.position) == 0 ? 1 : 0;
            last = rabbit.transform.position;
        }
        Assert.Equal(Wildlife.MentalState.Calm, rabbit.CurrentState);
        Assert.InRange(farthest, 4, 60);
        Assert.True(stillFrames > 50);

        // Moved far outside the zone, the rabbit is destroyed within 6 s. Unity's overloaded ==
        // reports a destroyed object as null.
        rabbit.transform.position = new Vector3(3000, 0, 0);
        Engine.Play(6);
        Assert.True(rabbit == null);
    }

    [Fact]
    public void APlayerCloseByMakesItNervousThenFleeAndItCalmsAfterTheRetainTime()
    {
        GameScene scene = GameScene.Build();
        Engine.Play(1.5f);
        Wildlife rabbit = Animals(Wildlife.AnimalType.Rabbit)[0];
        scene.player.transform.position = rabbit.transform.position + new Vector3(30, 0, 0);
        // At 30 units the rabbit turns nervous and stands still.
        Engine.Play(0.6f);
        Assert.Equal(Wildlife.MentalState.Nervous, rabbit.CurrentState);
        Vector3 stopped = rabbit.transform.position;
        Engine.Play(1);
        Assert.Equal(stopped, rabbit.transform.position);

        scene.player.transform.position = rabbit.transform.position + new Vector3(5, 0, 0);
        // At 5 units it flees. Even after the player leaves, it covers 7 to 8.5 units in the next
        // second.
        Engine.Play(0.6f);
        Assert.Equal(Wildlife.MentalState.Fleeing, rabbit.CurrentState);
        Vector3 from = rabbit.transform.position;
        scene.player.transform.position = new Vector3(0, 0, -300);
        Engine.Play(1);
        Assert.InRange(Vector3.Distance(from, rabbit.transform.position), 7, 8.5f);

        // Fear fades in steps. It is nervous again after about 3 s and calm after about 3 more.
        Engine.Play(2.1f);
        Assert.Equal(Wildlife.MentalState.Nervous, rabbit.CurrentState);
        Engine.Play(3.1f);
        Assert.Equal(Wildlife.MentalState.Calm, rabbit.CurrentState);

        // A second, networked player at nervous range does not stop the closer local player from
        // causing the rabbit to flee.
        GameObject other = new GameObject("OtherPlayer");
        PhotonView view = other.AddComponent<PhotonView>();
        view.viewID = 50;
        view.ownerId = 2;
        other.AddComponent<NetworkPlayerMove>();
        scene.player.transform.position = rabbit.transform.position + new Vector3(5, 0, 0);
        other.transform.position = rabbit.transform.position + new Vector3(30, 0, 0);
        Engine.Play(0.6f);
        Assert.Equal(Wildlife.MentalState.Fleeing, rabbit.CurrentState);
    }

    [Fact]
    public void HitsBelowZeroHealthKillItAndItDropsMeatThenSinksAway()
    {
        GameScene.Build();
        Engine.Play(1.5f);
        Wildlife rabbit = Animals(Wildlife.AnimalType.Rabbit)[0];
        // A hit equal to the whole health, followed 4.1 s later by a hit of 1, still leaves the
        // rabbit out of Dying. The next hit of 1 kills it.
        rabbit.RegisterHit(rabbit.Health);
        Engine.Play(4.1f);
        rabbit.RegisterHit(1);
        Assert.NotEqual(Wildlife.MentalState.Dying, rabbit.CurrentState);

        int meats = 0;
        System.Func<GameObject> meat = PhotonNetwork.prefabs["SmallMeat"];
        // Wraps the meat prefab factory to count spawns while still making the real object.
        PhotonNetwork.prefabs["SmallMeat"] = () => { meats++; return meat(); };
        rabbit.RegisterHit(1);
        Assert.Equal(Wildlife.MentalState.Dying, rabbit.CurrentState);
        // A hit while already dying adds nothing, so exactly one meat is made.
        rabbit.RegisterHit(1);
        // Meat appears between 5.5 and 6.5 s after death, and the body is gone by 12 s.
        Engine.Play(5.5f);
        Assert.Null(Object.FindObjectOfType(typeof(ItemProps)));
        Engine.Play(1);
        Assert.NotNull(Object.FindObjectOfType(typeof(ItemProps)));
        Assert.Equal(1, meats);
        Assert.False(rabbit == null);
        Engine.Play(5.5f);
        Assert.True(rabbit == null);
    }

    [Fact]
    public void WhereAnotherClientIsMasterTheAnimalEasesTowardTheSentPosition()
    {
        GameScene.Build();
        Engine.Play(1.5f);
        Wildlife rabbit = Animals(Wildlife.AnimalType.Rabbit)[0];
        // After mastership moves to player 2, state and target RPCs no longer move the rabbit
        // locally.
        PhotonNetwork.SetMasterClient(PhotonNetwork.AddPlayer(2));
        Vector3 stood = rabbit.transform.position;
        rabbit.PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)Wildlife.MentalState.Fleeing);
        rabbit.PView.RPC("SetMovementTarget", PhotonTargets.All, (Vector3?)null);
        Engine.Play(1);
        Assert.Equal(stood, rabbit.transform.position);

        Vector3 sent = rabbit.transform.position + new Vector3(30, 0, 0);
        // A delivered position is eased toward, and the rabbit ends up within 10 units of it after
        // 2 s.
        PhotonNetwork.Deliver(rabbit.PView, sent);
        Engine.Play(2);
        Assert.InRange(Vector3.Distance(sent, rabbit.transform.position), 0, 10);
    }
}
