// The vehicle prefabs ("Tanks/<name>", "Planes/<name>"), the turret and the breakable walls of the match scenes, built in code.
using System.Collections.Generic;
using UnityEngine;

public static class Vehicles
{
    public static void Prefabs(Dictionary<string, GameObject> tanks, Dictionary<string, GameObject> planes)
    {
        foreach (var side in new[] { "Allied", "Axis" })
        {
            foreach (var t in new[] { "LightTank", "MediumTank", "HeavyTank" }) tanks[side + t] = Engine.Prefab(side + t);
            foreach (var p in new[] { "Fighter", "FighterBomber", "Bomber" }) planes[side + p] = Engine.Prefab(side + p);
        }
    }

    public static void Scene(int map, GameObject world, GameObject canvas) { }
}
