/*
 * Checks the rules that the jobs rest on: the win in each mode, how choosing a power counts
 * clicks, and how the pool hands out and takes back objects. Each test starts again from the menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    // The last human killed shows "0 human" and wins a normal game; endless mode has no win.
    [Theory]
    [InlineData("Play", "You win")]
    [InlineData("Infinity", "")]
    public void KillingEveryHumanWinsOnlyANormalGame(string mode, string end)
    {
        Game.Menu();
        Game.Do("button " + mode);
        Game.Do("wait 3.5");
        Assert.Equal("Population : 2 humans", Scenes.population.text);
        foreach (GameObject human in Game.Tagged("Human"))
        {
            human.GetComponent<HumanScript>().Death();
        }
        Assert.Equal(end, Scenes.endText.text);
        Assert.Equal("Population : 0 human", Scenes.population.text);
        // Only a win pauses the game: timeScale is 0 after "You win" and stays 1 in endless mode,
        // whose end text is empty.
        Assert.Equal(end == "" ? 1 : 0, Time.timeScale);
    }

    [Fact]
    public void ChoosingAPowerRestartsItsClickCountWhichStaysReachedOnceItFires()
    {
        // Near the top of the Earth, away from the landing site, where the standing settlers build.
        const string top = "click 400 450";
        Game.Menu();
        Game.Steer<HumanScript>("p_mySpeed", 0f);
        Game.Do("button Play");
        Game.Do("wait 3.5");
        Game.Do("button Earthquake");
        Game.Do(top);
        // Choosing the power again drops the click made before, so the next click still gives no
        // wave and only the one after fires.
        Game.Do("button Earthquake");
        Assert.Contains("waves 0", Game.Do(top));
        Assert.Contains("waves 1", Game.Do(top));
        // After 1.5 s the wave is gone, and a single click fires again because the count stays
        // reached.
        Assert.Contains("waves 0", Game.Do("wait 1.5"));
        Assert.Contains("waves 1", Game.Do(top));
    }

    [Fact]
    public void PoolHandsOutWhatItTookBackMakesFreshCopiesWhenEmptyAndNothingForAnUnknownTag()
    {
        Game.Menu();
        // An unknown tag gives null.
        Assert.Null(PoolManager.Instantiation("Tree", Game.Origin, Quaternion.identity));
        var pooled = new List<GameObject>();
        for (int i = 0; i < 50; i++)
        {
            pooled.Add(PoolManager.Instantiation("Building", Game.Origin, Quaternion.identity));
        }
        Assert.All(pooled, b => Assert.Same(Scenes.pool.transform, b.transform.parent));
        GameObject fresh = PoolManager.Instantiation("Building", Game.Origin, Quaternion.identity);
        // All 50 copies came out still under the pool root, while the 51st is made fresh, active
        // and with no parent.
        Assert.Null(fresh.transform.parent);
        Assert.True(fresh.activeSelf);
        PoolManager.Death(pooled[7]);
        Assert.False(pooled[7].activeSelf);
        // Death deactivates the copy, and the next request for its tag hands back that same
        // object.
        Assert.Same(pooled[7], PoolManager.Instantiation("Building", Game.Origin, Quaternion.identity));
    }
}
