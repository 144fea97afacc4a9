using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, as in the engine: one game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes through the calls that the example makes.</summary>
static class Game
{
    public const string OnEarth = "click 400 340", OffEarth = "click 20 20";
    public static readonly Vector3 Origin = new Vector3(0, 0, 0);

    // From the start, through the loading screen, to the menu.
    public static void Menu()
    {
        Commands.Start();
        Commands.Do("wait 3.2");
    }

    public static string Do(string line) => Commands.Do(line);

    public static bool WaitUntil(Func<bool> condition, float seconds)
    {
        for (float waited = 0; waited < seconds && !condition(); waited += 0.1f)
        {
            Commands.Do("wait 0.1");
        }
        return condition();
    }

    public static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    public static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    public static int ModelsShown(GameObject obj) => Enumerable.Range(0, 4).Count(i => obj.transform.GetChild(i).gameObject.activeSelf);

    // Steers a prefab's serialized values, and its pooled copies'.
    public static void Steer<T>(params object[] values) where T : Component
    {
        foreach (GameObject obj in Under(Scenes.prefabs).Concat(Under(Scenes.pool)))
        {
            T script = obj.GetComponent<T>();
            if (script != null)
            {
                Scenes.Set(script, values);
            }
        }
    }

    static IEnumerable<GameObject> Under(GameObject root) =>
        Enumerable.Range(0, root.transform.childCount).SelectMany(i => Under(root.transform.GetChild(i).gameObject)).Prepend(root);

    // A game (button Play or Infinity) whose humans all take the one role, once they have put up that many
    // buildings; unless spawning, the buildings spawn no humans.
    public static BuildingScript[] WithBuildings(string mode, role only, int count, bool spawning)
    {
        Menu();
        Steer<HumanScript>("p_myChanceToCthulu", only == role.Cthulu ? 1f : 0f, "p_myChanceToRadio", only == role.Radio ? 1f : 0f,
            "p_myChanceToScientist", only == role.Scientist ? 1f : 0f, "p_myChanceToNothing", 0f);
        if (!spawning)
        {
            Steer<BuildingScript>("p_myTimeToSpawnMin", 1000f, "p_myTimeToSpawnMax", 1000f);
        }
        Do("button " + mode);
        Assert.True(WaitUntil(() => Tagged("Building").Length >= count, 30));
        return Tagged("Building").Select(b => b.GetComponent<BuildingScript>()).ToArray();
    }
}
