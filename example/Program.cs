// The start: builds the scene and plays it as a player would, the forward key held with the run
// toggle on for the first seconds, then prints one line a second of what stands.
using System;
using System.Linq;
using UnityEngine;

GameScene scene = GameScene.Build();
scene.hud.toggleRunWalk.isOn = true;
Input.axes["Vertical"] = 1;
for (int second = 1; second <= 25; second++)
{
    if (second == 17)
        Input.axes["Vertical"] = 0;
    Engine.Play(1);
    LocalPlayerMove player = LocalPlayerMove.Instance;
    string animals = string.Join(" ", Wildlife.AllAnimalsById.Values.GroupBy(a => a.Type).OrderBy(g => g.Key)
        .Select(g => g.Key + ":" + string.Join(",", g.Select(a => a.gameObject.activeSelf ? a.CurrentState.ToString() : "hidden"))));
    string zombies = string.Join(" ", scene.zombieManager.zombies.Select(z => z.name + z.transform.position));
    Console.WriteLine($"{second,2}s game {GameManager.instance.state} | player {player.playerState} at {player.transform.position} energy {PlayerManager.instance.energy:F2} | {animals} | {zombies}");
}
