/*
 * Scripts Game runs with text commands and checks what they store and show: the coin balance kept
 * encoded in PlayerPrefs and read back after a restart, level scores summed on the leaderboard,
 * name text shaping, and the rewarded-video helper's callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void CoinsAreSavedEncodedAndReadBackInTheNextRun()
    {
        var game = new Game().Do("load Store", "press CoinPanel.AddCoin 500");
        // The saved value is not the plain number, but Decrypt with the same flag returns it; an
        // empty string also round-trips.
        Assert.NotEqual("500", PlayerPrefs.GetString("tvl16"));
        Assert.Equal("500", Hashing.Decrypt(PlayerPrefs.GetString("tvl16"), true));
        Assert.Equal("", Hashing.Decrypt(Hashing.Encrypt("", true), true));

        game.Restart();
        game.Do("load Store");
        Assert.Equal("500", game.Text("txtCoin"));
    }

    [Fact]
    public void LevelScoresSavedByProfileAreSummedByTheHighScorePanel()
    {
        // 30 + 12 = 42: the high score shown is the sum of the saved level scores.
        var game = new Game().Do("press Profile.SetLevelScore 2 30", "press Profile.SetLevelScore 3 12", "load Leaderboard");
        Assert.Equal("42", game.Text("txtHighScore"));
    }

    [Fact]
    public void NameFieldLeavesEnglishAsTypedAndShapesPersian()
    {
        var game = new Game().Do("load Leaderboard", "type Ali");
        Assert.Equal("Ali", game.Text("txtNameShown"));
        game.Do("type سلام");
        Assert.Equal("\uFEE1\uFE8E\uFEE0\uFEB3", game.Text("txtNameShown"));
    }

    [Fact]
    public void RewardedVideoReachesDoneAndAnEmptyZoneErrors()
    {
        var helper = new Game().Get<TapsellHelper>();
        var done = new List<bool>();
        int errors = 0;
        helper.Request("zone1", done.Add, () => errors++);
        Assert.Contains(true, done);
        Assert.Equal(0, errors);

        // An empty zone id goes to the error callback instead of done.
        helper.Request("", done.Add, () => errors++);
        Assert.Equal(1, errors);
    }
}
