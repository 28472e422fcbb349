// The start: does Unity's part and no more. It builds the bare scene the game's scene would hold,
// adds OS_GameManager to OSGame, and runs the stand-in player on the commands from stdin.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static void Main()
    {
        var game = new GameObject("OSGame");
        Child(Child(game, "GameCanvas"), "GameWindow");
        Child(Child(Child(game, "GameCannon"), "Canvas"), "EnergyBar").AddComponent<Image>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var light = new GameObject("Light");
        light.AddComponent<Light>();
        light.AddComponent<OnFPS>();
        game.AddComponent<OS_GameManager>();
        Player.Run(Console.In, "OSGame/GameCanvas/GameWindow");
    }
}
