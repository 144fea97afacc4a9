/*
 * Builds each scene by constructing its objects directly, adding components and filling their
 * serialized fields by name through Set. Player calls these builders with its building flag on, so
 * no Awake runs until the whole tree exists and Player awakens the active roots. Templates for
 * copying hang under an inactive holder, which keeps them out of every active-only lookup while
 * Instantiate still copies them as active objects. The static fields are reassigned on every build
 * of Main, and child order matters wherever a caller reaches a child by index or in sequence.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Loading and Main scenes in code, with the objects, tags, child orders and serialized
/// values that the scripts look up, as the engine would load them from the scene files.
/// </summary>
public static class Scenes
{
    // Kept for the screen line and the tests; rebuilt with each load of Main.
    public static GameObject canvas, pivot, earthModel, prefabs, pool;
    public static Text population, endText;

    public static void LoadingScene()
    {
        var loading = new GameObject("Loading");
        Add<LoadingScript>(loading, "p_myAudioSource", Sound("Loading music", loading, 3), "p_myName", Sound("Name", loading, 2));
    }

    public static void MainScene()
    {
        GameObject earth = Make("Earth", "Earth", null, 3);
        Add<EarthRotationScript>(earth, "p_myRotationSpeed", 2f);
        earthModel = Make("Earth model", "Untagged", earth);
        Paint(earthModel);

        pivot = Make("Camera pivot");
        GameObject camera = Make("Main Camera", "MainCamera", pivot);
        // The camera sits 20 units behind the pivot on its local z axis, so turning the pivot
        // swings the camera around the pivot's position.
        camera.transform.localPosition = new Vector3(0, 0, -20);
        camera.AddComponent<Camera>();

        // Child order: 0 human, 1 building, 2 Cthulhu, 5 UFO, 7 gas, 12 the screams.
        GameObject sound = Make("Sound", "Sound");
        var sources = new List<AudioSource>();
        foreach (string name in new[] { "Human", "Building", "Cthulhu", "Menu music", "In-game music", "UFO", "Click", "Gas", "Endless intro", "Endless loop", "Earthquake", "Landing" })
        {
            sources.Add(Sound(name, sound, 1));
        }
        // Indexes follow the name list: 3 and 4, the menu and in-game music, loop, while 8 and 9,
        // the endless intro and loop, last 4 and 10 seconds.
        sources[3].loop = sources[4].loop = true;
        sources[8].clipLength = 4;
        sources[9].clipLength = 10;
        GameObject screams = Make("Screams", "Untagged", sound);
        for (int i = 1; i <= 3; i++)
        {
            Sound("Scream " + i, screams, 1);
        }

        // Prefabs stand under an inactive holder.
        prefabs = Make("Prefabs");
        // Deactivated before any template is added, so none is awakened; the templates keep their
        // own active flag, so the parentless copies that Instantiate makes come out active.
        prefabs.SetActive(false);
        GameObject wave = Make("Earthquake wave", "Untagged", prefabs, 1);
        wave.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        Add<EarthquakeDestruction>(wave, "p_myRadius", 3f, "p_mySpeed", 2f);
        GameObject gas = Make("Gas", "Gaz", prefabs, 1.5f);
        Add<GazScript>(gas, "p_myLifeTime", 5f);
        GameObject cthulhu = Make("Cthulhu", "Cthulhu", prefabs, 0.6f);
        Add<CthulhuScript>(cthulhu, "p_mySpeed", 1.5f, "p_myWalkTime", 3f, "p_myLifeTime", 20f, "p_myDistanceWithEarth", 3.5f);
        GameObject ufo = Make("UFO", "UFO", prefabs, 1);
        Paint(ufo);
        Add<UFOScript>(ufo, "p_mySpeed", 3f, "p_myDistance", 6f, "p_myWalkTime", 3f, "p_myWaitTime", 3f, "p_myLifeTime", 15f);
        // Human and building are both made before either script is added, since each template
        // holds a reference to the other.
        GameObject human = Models(Make("Human", "Human", prefabs, 0.3f));
        GameObject building = Models(Make("Building", "Building", prefabs, 0.4f));
        Add<HumanScript>(human, "p_mySpeed", 1f, "p_myForwardTime", 3f, "p_myIdleTime", 2f, "p_myDistanceWithEarth", 3.3f, "p_myBuildingPrefab", building,
            "p_myChanceToCthulu", 1f, "p_myChanceToRadio", 1f, "p_myChanceToScientist", 1f, "p_myChanceToNothing", 2f);
        Add<BuildingScript>(building, "p_myTimeToSpawnMin", 3f, "p_myTimeToSpawnMax", 6f, "p_myHumanPrefab", human, "p_myGaz", gas, "p_myCthulhu", cthulhu, "p_myUFO", ufo);

        pool = Make("Pool", "Pool");
        Add<PoolManager>(pool, "listPool", new List<Pool> { Set(new Pool(), "p_myPrefab", human, "p_myNumber", 50), Set(new Pool(), "p_myPrefab", building, "p_myNumber", 50) });

        // The ship's BuildingScript comes after its SpaceShipScript, which disables it in Start.
        GameObject ship = Make("Spaceship");
        ship.transform.position = new Vector3(0, 0, -16);
        Add<SpaceShipScript>(ship, "p_mySpeed", 0.5f, "p_myDistance", 3.5f, "p_myHumans", 2f, "p_myHumanPrefab", human, "p_myAudioSource", sources[11]);
        Add<BuildingScript>(ship, "p_myTimeToSpawnMin", 3f, "p_myTimeToSpawnMax", 6f, "p_myHumanPrefab", human);

        GameObject managers = Make("Managers");
        Add<HumanManager>(managers, "p_myNumberOfHumansMax", 50);
        Add<ControllerManager>(managers, "p_myMovementSpeed", 30f, "p_myClampY", 80f);
        Add<ScreenShakeManager>(managers, "p_myDistance", 0.3f, "p_myRepetition", 10);
        Earthquake earthquake = Add<Earthquake>(managers, "p_myCoolDown", 3f, "p_myClickNumber", 2, "p_myPrefabEarthQuake", wave, "p_myAudioSource", sources[10]);

        // Panel order: menu, in-game, credits, end.
        canvas = Make("Canvas", "Canvas");
        Panel("Menu", "Play", "Infinity", "Credits", "Quit");
        GameObject inGame = Panel("In game", "Earthquake");
        // UIManager sits on the Earthquake button, child 0 of the in-game panel, which is the
        // object Commands hands to its Earthquake handler.
        Add<UIManager>(inGame.transform.GetChild(0).gameObject, "p_myEarthquake", earthquake, "p_myAudioSource", sources[6]);
        population = Make("Population", "Population", inGame).AddComponent<Text>();
        Panel("Credits", "Back");
        endText = Make("End text", "Untagged", Panel("End", "Back", "Reload")).AddComponent<Text>();
        Add<CanvasScript>(canvas, "p_myTimerBeforePlaying", 1f, "p_mySpaceShip", ship, "p_myAudioSource", sources[6], "p_myMenuAudio", sources[3],
            "p_myInGameAudio", sources[4], "p_myInfinityIntro", sources[8], "p_myInfinityLoop", sources[9], "p_myText", endText);

        GameObject sun = Make("Sun");
        sun.transform.position = new Vector3(40, 10, 60);
        Add<SunScript>(sun, "p_myRotationSpeed", 10f);
        GameObject background = Make("Background");
        Paint(background);
        Add<ParallaxEffect>(background, "p_myScrollSpeed", 0.05f);
        GameObject moon = Make("Moon");
        moon.transform.position = new Vector3(-9, 4, 6);
        Paint(moon);
        Add<ColorMaterial>(moon, "p_myColor", new Color(0.6f, 0.6f, 0.7f));
        GameObject satellite = Make("Satellite");
        satellite.transform.position = new Vector3(8, 2, 0);
        satellite.AddComponent<_TestScript>();
    }

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float radius = 0)
    {
        // The constructor adds the object to Player's list, so everything made here belongs to the
        // scene being built; a null parent leaves it a root, and a radius of 0 adds no collider.
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        if (radius > 0)
        {
            obj.AddComponent<SphereCollider>().radius = radius;
        }
        return obj;
    }

    static GameObject Panel(string name, params string[] buttons)
    {
        // Buttons are empty children known only by name, and Commands finds them by that name
        // under the panel.
        GameObject panel = Make(name, "Untagged", canvas);
        foreach (string button in buttons)
        {
            Make(button, "Untagged", panel);
        }
        return panel;
    }

    static GameObject Models(GameObject obj)
    {
        for (int i = 1; i <= 4; i++)
        {
            Make("Model " + i, "Untagged", obj);
        }
        return obj;
    }

    /// <summary>
    /// Each painted object gets a fresh white material of its own, so a colour change on one does
    /// not show on another.
    /// </summary>
    static void Paint(GameObject obj) => obj.AddComponent<Renderer>().sharedMaterial = new Material();

    static AudioSource Sound(string name, GameObject parent, float length)
    {
        AudioSource source = Make(name, "Untagged", parent).AddComponent<AudioSource>();
        source.clipLength = length;
        return source;
    }

    /// <summary>
    /// Fields are filled after Attach; Awake is held back during the build, so it sees them filled.
    /// </summary>
    static T Add<T>(GameObject obj, params object[] values) where T : Component, new() => Set(obj.AddComponent<T>(), values);

    /// <summary>Sets serialized fields by name, as the engine's loading does.</summary>
    public static T Set<T>(T target, params object[] values)
    {
        // Values come as name and value pairs, so two entries set one field; an odd count fails on
        // the last name.
        for (int i = 0; i < values.Length; i += 2)
        {
            FieldInfo field = null;
            // Type.GetField does not return private fields declared on a base class, so the search
            // climbs BaseType until a type declares the name; a name that no type declares ends at
            // a null type and throws.
            for (System.Type type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField((string)values[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            field.SetValue(target, values[i + 1]);
        }
        return target;
    }
}
