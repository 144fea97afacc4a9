/*
 * Runs one job of the game per test, each from the start through Commands.Start or Game.Menu. Text
 * commands such as wait, button, click, drag and key then advance the game and return a status
 * line that the assertions search. Objects are found by tag, by type or through the pool, and
 * private settings are read by reflection. Where chance would decide an outcome, Game.Steer fixes
 * the serialized values of prefabs and pooled copies, in most tests before the button that starts
 * play.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, each from the start.</summary>
public class JobTests
{
    [Fact]
    public void LoadingScreenPlaysBothClipsThenTheMenuWithItsMusic()
    {
        // Calls Commands.Start directly, because Game.Menu would already wait 3.2 s, past the
        // loading screen that this test times.
        Commands.Start();
        // The times add up: at 1 s both clips play, at 2.5 s only the music is left, and at 3.5 s
        // the Main scene shows the menu.
        Assert.Equal("scene Loading | playing: Loading music, Name", Game.Do("wait 1"));
        Assert.Equal("scene Loading | playing: Loading music", Game.Do("wait 1.5"));
        string menu = Game.Do("wait 1");
        Assert.StartsWith("scene Main | panel Menu |", menu);
        Assert.EndsWith("playing: Menu music", menu);
    }

    [Fact]
    public void MenuShowsTheCreditsGoesBackAndQuits()
    {
        Game.Menu();
        Assert.Contains("panel Credits |", Game.Do("button Credits"));
        // Buttons are looked up only on the panel that shows, so Play pressed on the credits panel
        // gives a message instead of acting.
        Assert.Equal("no button Play on the panel that shows", Game.Do("button Play"));
        Assert.Contains("panel Menu |", Game.Do("button Back"));
        Game.Do("button Quit");
        Assert.True(Player.quit);
    }

    [Fact]
    public void PlayLandsTheShipWithItsSettlersAndCountsThem()
    {
        Game.Menu();
        // Read before Play so that the same object can be checked after it lands.
        GameObject ship = Game.Field<GameObject>(Scenes.canvas.GetComponent<CanvasScript>(), "p_mySpaceShip");
        string started = Game.Do("button Play");
        Assert.Contains("panel none |", started);
        Assert.Contains("In-game music", started);
        Assert.DoesNotContain("Menu music", started);
        string landed = Game.Do("wait 3.5");
        Assert.Contains("panel In game | \"Population : 2 humans\"", landed);
        Assert.Contains("| Human 2 ", landed);
        // After 3.5 s the ship has landed: it has lost its SpaceShipScript and hangs under the
        // Earth-tagged object.
        Assert.Null(ship.GetComponent<SpaceShipScript>());
        Assert.Equal("Earth", ship.transform.parent.tag);
    }

    [Fact]
    public void EndlessModeLoopsItsMusicTheShipKeepsSpawningAndEachCthulhuBuildingReleasesOne()
    {
        Game.Menu();
        Game.Steer<HumanScript>("p_myChanceToCthulu", 1f, "p_myChanceToRadio", 0f, "p_myChanceToScientist", 0f, "p_myChanceToNothing", 100f);
        Game.Steer<BuildingScript>("p_myTimeToSpawnMin", 1000f, "p_myTimeToSpawnMax", 1000f);
        // The click sound and the intro start together, and 4.5 s later the loop has taken the
        // intro's place.
        Assert.EndsWith("playing: Click, Endless intro", Game.Do("button Infinity"));
        string looping = Game.Do("wait 4.5");
        Assert.Contains("Endless loop", looping);
        Assert.DoesNotContain("Endless intro", looping);
        // Only the landed ship spawns: the buildings are steered not to.
        Assert.True(Game.WaitUntil(() => Game.Tagged("Human").Length > 2 && Game.Tagged("Building").Length >= 2, 20));
        GameObject[] buildings = Game.Tagged("Building");
        // Every building must show its model at child 2, the one that the steered Cthulu role
        // turns on.
        Assert.All(buildings, b => Assert.True(b.transform.GetChild(2).gameObject.activeSelf));
        buildings[0].GetComponent<BuildingScript>().Death();
        buildings[1].GetComponent<BuildingScript>().Death();
        Assert.True(Game.Tagged("Cthulhu").Length >= 2);
    }

    [Fact]
    public void HumansWalkAndBuildTheirRolesBuildingsAndTheBuildingsSpawnHumans()
    {
        Game.Menu();
        Game.Do("button Play");
        Game.Do("wait 3.5");
        GameObject settler = Game.Tagged("Human")[0];
        // Compared in local coordinates, so only movement relative to its parent counts as
        // walking.
        Vector3 landed = settler.transform.localPosition;
        Assert.True(Game.WaitUntil(() => Vector3.Distance(settler.transform.localPosition, landed) > 0.5f, 10));
        // The settlers' buildings must spawn humans until 30 stand, within 40 s.
        Assert.True(Game.WaitUntil(() => Game.Tagged("Human").Length >= 30, 40));
        // Each building shows exactly one of its four models.
        Assert.All(Game.Tagged("Building"), b => Assert.Equal(1, Game.ModelsShown(b)));
        Assert.True(Scenes.earthModel.GetComponent<Renderer>().sharedMaterial.color.r < 0.5f);
    }

    [Fact]
    public void ReachingTheMaximumLosesReloadPlaysANewGameAndBackShowsTheMenu()
    {
        Game.Menu();
        Game.Do("button Play");
        // With no power used, the population grows until the game reports a loss within 120 s and
        // pauses with a timeScale of 0.
        Assert.True(Game.WaitUntil(() => Scenes.endText.text == "You lose", 120));
        Assert.Equal(0, Time.timeScale);
        // The End panel still comes after a further wait, although timeScale is 0.
        Assert.Contains("panel End |", Game.Do("wait 1"));
        // Reload empties the texts and sets the human count back to 0 before the menu shows.
        Assert.Contains("panel Menu | \"\" | end \"\" | Human 0 ", Game.Do("button Reload"));
        Game.Do("button Play");
        Assert.Contains("panel In game | \"Population : 2 humans\" | end \"\" |", Game.Do("wait 4"));
        Assert.True(Game.WaitUntil(() => Scenes.endText.text == "You lose", 120));
        Assert.Contains("panel Menu |", Game.Do("button Back"));
    }

    [Fact]
    public void EarthquakeFiresAfterItsClicksOnTheEarthAndKillsWhatItTouches()
    {
        Game.Menu();
        // A speed of 0 keeps the humans where they land, so the clicks hit fixed ground.
        Game.Steer<HumanScript>("p_mySpeed", 0f);
        Game.Do("button Play");
        Game.Do("wait 3.5");
        // A click before any power is chosen starts nothing.
        Assert.Contains("waves 0", Game.Do(Game.OnEarth));
        Game.Do("button Earthquake");
        Assert.Contains("waves 0", Game.Do(Game.OffEarth));
        Assert.Contains("waves 0", Game.Do(Game.OnEarth));
        // A click off the Earth does not count, so the first wave comes only on the second click
        // on the Earth after choosing.
        string fired = Game.Do(Game.OnEarth);
        Assert.Contains("waves 1", fired);
        // Split keeps the text after "playing:", so Earthquake must be among the sounds and not
        // elsewhere in the line.
        Assert.Contains("Earthquake", fired.Split("playing:")[1]);
        Assert.NotEqual(Game.Origin, Scenes.pivot.transform.position);
        Transform wave = Object.FindObjectsOfType<EarthquakeDestruction>()[0].transform;
        // The wave appears 3 units from the origin; precision 1 compares the values rounded to one
        // decimal.
        Assert.Equal(3f, Vector3.Distance(wave.position, Game.Origin), 1);
        // Locked for 0.5 s: a click on the Earth away from the wave fires nothing.
        Assert.Contains("waves 1", Game.Do("click 400 260"));
        // The wave kills both settlers for a win within 3 s, and by then the shake has ended with
        // the pivot back at the origin.
        Assert.True(Game.WaitUntil(() => Scenes.endText.text == "You win", 3));
        Assert.Equal(Game.Origin, Scenes.pivot.transform.position);
    }

    [Fact]
    public void ScientistBuildingsReleaseAGasThatDestroysTheBuildingsItTouchesAndFades()
    {
        // Every human becomes a scientist, so killing any building releases the single object
        // tagged Gaz.
        BuildingScript[] buildings = Game.WithBuildings("Play", role.Scientist, 1, true);
        buildings[0].Death();
        GameObject gas = Game.Tagged("Gaz").Single();
        GameObject touching = PoolManager.Instantiation("Building", gas.transform.position, Quaternion.identity);
        touching.GetComponent<BuildingScript>().setRole(role.Nothing);
        Game.Do("wait 0.1");
        // A building placed at the gas's own position must be gone after one 0.1 s step.
        Assert.False(touching.activeSelf);
        // The fade ends by destroying the gas, which Unity-style equality reports as null, within
        // 6 s.
        Assert.True(Game.WaitUntil(() => gas == null, 6));
    }

    [Fact]
    public void CthulhuBuildingsReleaseOneMonsterAtATimeThatWalksKillsAndDies()
    {
        // The buildings go on spawning humans, so that the monsters can't kill them all and win the game.
        BuildingScript[] buildings = Game.WithBuildings("Play", role.Cthulu, 5, true);
        Game.Steer<CthulhuScript>("p_myLifeTime", 3f);
        buildings[0].Death();
        // Its lifetime is a random roll: a monster gone before it was seen gives way to the next one.
        foreach (BuildingScript next in buildings.Skip(1))
        {
            next.Death();
            // Single requires exactly one Cthulhu after each further Death, whether the earlier
            // monster still lives or has died.
            GameObject monster = Game.Tagged("Cthulhu").Single();
            Vector3 start = monster.transform.position;
            // A human is placed where the monster starts, so within 0.2 s the monster must have
            // moved off and killed it.
            GameObject human = PoolManager.Instantiation("Human", start, Quaternion.identity);
            Game.Do("wait 0.2");
            if (monster != null)
            {
                Assert.NotEqual(start, monster.transform.position);
                // While walking, the monster stays 3.5 units from the origin, to one decimal.
                Assert.Equal(3.5f, Vector3.Distance(monster.transform.position, Game.Origin), 1);
                Assert.False(human.activeSelf);
                Assert.True(Game.WaitUntil(() => monster == null, 3));
                return;
            }
        }
        Assert.Fail("every monster was gone within 0.2 s");
    }

    [Fact]
    public void RadioBuildingsReleaseAUfoThatComesInPullsUpTheHumansUnderItAndLeaves()
    {
        // Endless mode, with buildings that spawn no humans: the game neither ends while the UFOs fly.
        BuildingScript[] buildings = Game.WithBuildings("Infinity", role.Radio, 3, false);
        // A walk time of 0 keeps each UFO hovering where it came in.
        Game.Steer<UFOScript>("p_myWalkTime", 0f, "p_myWaitTime", 30f, "p_myLifeTime", 30f);
        // Take(3) kills only the three buildings that were awaited, releasing one UFO each.
        foreach (BuildingScript building in buildings.Take(3))
        {
            building.Death();
        }
        GameObject[] ufos = Game.Tagged("UFO");
        Assert.Equal(3, ufos.Length);
        // The UFOs come in 20 units from the origin and must come down below 6.5 within 10 s.
        Assert.All(ufos, u => Assert.Equal(20f, Vector3.Distance(u.transform.position, Game.Origin), 1));
        Assert.True(Game.WaitUntil(() => ufos.All(u => Vector3.Distance(u.transform.position, Game.Origin) < 6.5f), 10));
        // Its lifetime is a random roll: of three UFOs, one hovers long enough to pull up the human put under it.
        var humans = ufos.Select(u => PoolManager.Instantiation("Human", u.transform.position * (3.3f / Vector3.Distance(u.transform.position, Game.Origin)), Quaternion.identity)).ToList();
        var pulled = new HashSet<GameObject>();
        Assert.True(Game.WaitUntil(() =>
        {
            // A human counts as pulled once it is active above 3.8 units, and the set keeps it
            // after it is deactivated, which is what ends the wait.
            pulled.UnionWith(humans.Where(h => h.activeSelf && Vector3.Distance(h.transform.position, Game.Origin) > 3.8f));
            return pulled.Any(h => !h.activeSelf);
        }, 15));
        // Every UFO must have left within 80 s.
        Assert.True(Game.WaitUntil(() => Game.Tagged("UFO").Length == 0, 80));
    }

    [Fact]
    public void OfTwoOverlappingBuildingsTheNewerGoesBackToThePool()
    {
        Game.Menu();
        Game.Do("button Play");
        Game.Do("wait 3.5");
        GameObject older = PoolManager.Instantiation("Building", new Vector3(0, 3.5f, 0), Quaternion.identity);
        Game.Do("wait 0.1");
        // Placed 0.2 apart from the older one, which had 0.1 s alone, so the newer building
        // overlaps it and is the one that goes back to the pool root.
        GameObject newer = PoolManager.Instantiation("Building", new Vector3(0.2f, 3.5f, 0), Quaternion.identity);
        Game.Do("wait 0.1");
        Assert.True(older.activeSelf);
        Assert.False(newer.activeSelf);
        Assert.Same(Scenes.pool.transform, newer.transform.parent);
    }

    [Fact]
    public void DraggingOrbitsTheCameraWithItsPitchClampedAndSpaceShakesIt()
    {
        Game.Menu();
        Transform pivot = Scenes.pivot.transform;
        Game.Do("drag 90 0");
        Assert.Equal(90, pivot.eulerAngles.y, 1);
        Game.Do("drag 0 200");
        // Pitch is held within ±80 degrees and runs against the drag: 200 would give -200 but
        // stops at -80, which eulerAngles shows as 280.
        Assert.Equal(280, pivot.eulerAngles.x, 1);
        Game.Do("drag 0 -400");
        // From -80, a drag of -400 would reach 320 but stops at 80, and the yaw of 90 is not
        // touched.
        Assert.Equal(80, pivot.eulerAngles.x, 1);
        Assert.Equal(90, pivot.eulerAngles.y, 1);
        Game.Do("key space");
        // Space moves the pivot off the origin for less than 0.5 s.
        Assert.NotEqual(Game.Origin, pivot.position);
        Game.Do("wait 0.5");
        Assert.Equal(Game.Origin, pivot.position);
    }

    [Fact]
    public void TheEarthAndTheSunTurnTheBackgroundScrollsAndTheSceneryIsSet()
    {
        Game.Menu();
        Transform earth = GameObject.FindGameObjectWithTag("Earth").transform;
        Transform sun = Object.FindObjectsOfType<SunScript>()[0].transform;
        float earthYaw = earth.eulerAngles.y, sunYaw = sun.eulerAngles.y;
        Game.Do("wait 1");
        // Over 1 s the Earth's yaw grows by 2 degrees and the sun's by 10.
        Assert.Equal(earthYaw + 2, earth.eulerAngles.y, 1);
        Assert.Equal(sunYaw + 10, sun.eulerAngles.y, 1);
        Material background = Object.FindObjectsOfType<ParallaxEffect>()[0].GetComponent<Renderer>().sharedMaterial;
        // The offset is the time times 0.05, wrapped into [0, 1): at 25 s, 1.25 becomes 0.25.
        Assert.Equal(Mathf.Repeat(Time.time * 0.05f, 1), background.GetTextureOffset("_MainTex").x, 3);
        // Compared through Color.ToString, which prints RGBA to three decimals.
        Assert.Equal("RGBA(0.600, 0.600, 0.700, 1.000)", Object.FindObjectsOfType<ColorMaterial>()[0].GetComponent<Renderer>().sharedMaterial.color.ToString());
        Transform satellite = Object.FindObjectsOfType<_TestScript>()[0].transform;
        // The satellite faces the origin: stepping its own distance along forward lands on the
        // origin, to three decimals.
        Assert.Equal(0, Vector3.Distance(satellite.position + satellite.forward * Vector3.Distance(satellite.position, Game.Origin), Game.Origin), 3);
    }
}
