/*
 * Checks the menu side of the game: splash timing and push logging, the level map with its help
 * panel, lock images, scores and total hearts, which scene each level opens, the bodyguard
 * requirement, the total-life lock and buying it off, the store, the coin counter and the return
 * buttons. LevelMap runs its setup commands before opening the level map, so saved state is in
 * place when the map is drawn.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    private static Game LevelMap(params string[] before)
    {
        return new Game().Do(before).Do("load SelectLevel");
    }

    [Fact]
    public void SplashLogsTheTokenOpensTheMenuAfterTwoSecondsAndLogsPushes()
    {
        var game = new Game();
        // The token is logged at start-up, before any wait.
        Assert.Contains("Recieved Token: ", game.Output.ToString());
        game.Do("wait 1.9");
        Assert.Equal("Splash", game.Scene);
        // The menu opens between 1.9 and 2.1 s after start.
        game.Do("wait 0.2", "push hello");
        Assert.Equal("Menu", game.Scene);
        Assert.Contains("Recieved Message From: hello", game.Output.ToString());
    }

    [Fact]
    public void LevelMapShowsHelpOnceScoresUnlocksHeartsAndMenuMusic()
    {
        var game = LevelMap("press Profile.SetLevelScore 3 25", "press Profile.SetTotalLife 2");
        var select = game.Get<SelectLevel>();
        Assert.True(game.Shown("HelpPanel"));
        // Level 0 is unlocked from the start and level 1 is not; each image name ends in its
        // level's status.
        Assert.Equal("SelectLevel/SelectLevel0true", select.imgLevel[0].sprite.name);
        Assert.Equal("SelectLevel/SelectLevel1false", select.imgLevel[1].sprite.name);
        Assert.Equal("25", select.txtLevelScore[3].text);
        // Two total lives show two of the three hearts enabled.
        Assert.Equal(new[] { "Life\\TotalHeartEnable", "Life\\TotalHeartEnable", "Life\\TotalHeartDisable" }, select.imgTotalLife.Select(i => i.sprite.name));
        Assert.True(game.Get<Profile>().musicMenu.isPlaying);

        game.Do("press SelectLevel.SubmitHelp");
        Assert.False(game.Shown("HelpPanel"));
        // Once submitted, the help panel is not shown again on later visits.
        game.Do("load SelectLevel");
        Assert.False(game.Shown("HelpPanel"));

        game.Do("press SelectLevel.StartLevel 0");
        Assert.False(game.Get<Profile>().musicMenu.isPlaying);
    }

    [Fact]
    public void LevelsOpenTheirScenesOnlyWhenUnlocked()
    {
        var game = LevelMap().Do("press SelectLevel.StartLevel 5");
        Assert.Equal("SelectLevel", game.Scene);
        // Each pair is a level and the scene it opens once unlocked.
        foreach (var level in new[] { Tuple.Create(0, "Intro1"), Tuple.Create(2, "Main"), Tuple.Create(5, "Intro2"), Tuple.Create(33, "Intro9"), Tuple.Create(34, "Prison") })
        {
            game.Do("load SelectLevel", "press Profile.SetLevelStatus " + level.Item1 + " true", "press SelectLevel.StartLevel " + level.Item1);
            Assert.Equal(level.Item2, game.Scene);
        }
    }

    [Fact]
    public void LevelTenNeedsABoughtGuard()
    {
        // Level 10 with no bought guard opens the limit panel instead of the level.
        var game = LevelMap("press Profile.SetLevelStatus 10 true").Do("press SelectLevel.StartLevel 10");
        Assert.True(game.Shown("LimitBodyguardPanel"));
        game.Do("press SelectLevel.CloseLimitBodyguard");
        Assert.False(game.Shown("LimitBodyguardPanel"));

        // Guard 1 costs 12000; once it is bought, level 10 opens.
        game.Do("load Store", "press CoinPanel.SetCoin 12000", "press Store.SelectGuard 1", "load SelectLevel", "press SelectLevel.StartLevel 10");
        Assert.Equal("Main", game.Scene);
    }

    [Fact]
    public void IntroReturnUnlocksTheNextLevel()
    {
        var game = LevelMap().Do("press SelectLevel.StartLevel 0", "press Intro.Return");
        Assert.Equal("SelectLevel", game.Scene);
        Assert.Equal("SelectLevel/SelectLevel1true", game.Get<SelectLevel>().imgLevel[1].sprite.name);
    }

    [Fact]
    public void LifeLockBlocksLevelsUntilBoughtOffWithEnoughCoins()
    {
        // Zero total lives with a lock start time make starting any level open the life-limit
        // panel.
        var game = LevelMap("press Profile.SetTotalLife 0", "press LifeLimit.SetStartTime 1");
        game.Restart();
        game.Do("load SelectLevel", "press CoinPanel.SetCoin 1499", "press SelectLevel.StartLevel 0");
        Assert.Equal("SelectLevel", game.Scene);
        Assert.True(game.Shown("LifeLimitPanel"));
        Assert.Equal("Bodyguard\\BodyguardAsset1", game.Sprite("Bodyguard"));
        // Both timers read just under 30 minutes, the length of the lock.
        Assert.Matches(@"^00:29:5\d$", game.Text("txtLifeTimeDuration"));
        Assert.Matches(@"^00:29:5\d$", game.Text("txtLifeTimeDurationHeart"));

        // Buying the life off costs 1500, so 1499 coins change nothing.
        game.Do("press SelectLevel.BuyLifeWithCoin");
        Assert.True(game.Shown("LifeLimitPanel"));
        Assert.Equal(1499, game.Coins);

        // With 2000, 1500 is taken, the panels close and the third heart is enabled.
        game.Do("press CoinPanel.SetCoin 2000", "press SelectLevel.BuyLifeWithCoin");
        Assert.False(game.Shown("LifeLimitPanel"));
        Assert.False(game.Shown("HeartTimerPanel"));
        Assert.Equal(500, game.Coins);
        Assert.Equal("Life\\TotalHeartEnable", game.Sprite("TotalHeart3"));
        game.Do("press SelectLevel.StartLevel 0");
        Assert.Equal("Intro1", game.Scene);
    }

    [Fact]
    public void LifeLockRunningOutGivesThreeLivesBack()
    {
        var game = LevelMap("press Profile.SetTotalLife 0", "press LifeLimit.SetStartTime 1");
        // A start time 31 minutes old has run out, so the next frame gives three lives back.
        PlayerPrefs.SetString("st1", DateTime.Now.AddMinutes(-31).ToString(CultureInfo.InvariantCulture));
        game.Do("wait 0.1");
        Assert.Equal(3, game.Get<Profile>().GetTotalLife());
        game.Do("press SelectLevel.StartLevel 0");
        Assert.Equal("Intro1", game.Scene);
    }

    [Fact]
    public void StoreBuysWithEnoughCoinsSelectsOwnedGuardsAndKeepsTheChoice()
    {
        // 11999 is one short of guard 1's price, so the buy-coin panel opens and guard 0 stays
        // selected.
        var game = new Game().Do("load Store", "press CoinPanel.SetCoin 11999", "press Store.SelectGuard 1");
        var store = game.Get<Store>();
        Assert.True(game.Shown("BuyCoinPanel"));
        Assert.True(store.imgSelected[0].gameObject.activeSelf);
        Assert.False(store.imgSelected[1].gameObject.activeSelf);

        // Guard 1 is paid for once, leaving 500; selecting it again after guard 0 costs nothing.
        game.Do("press CoinPanel.SetCoin 12500", "press Store.SelectGuard 1", "press Store.SelectGuard 0", "press Store.SelectGuard 1");
        Assert.Equal(500, game.Coins);
        Assert.Equal("btnSelect", store.btnSelectGuard[1].sprite.name);
        Assert.True(store.imgSelected[1].gameObject.activeSelf);
        Assert.False(store.imgSelected[0].gameObject.activeSelf);

        // The chosen guard and the balance are saved and read back in the next run.
        game.Restart();
        game.Do("load Store");
        Assert.True(game.Get<Store>().imgSelected[1].gameObject.activeSelf);
        Assert.Equal("500", game.Text("txtCoin"));
    }

    [Fact]
    public void CoinPanelCountsUpToTheNewBalance()
    {
        // The counter climbs in steps: 103 at once, 193 half a second later, 400 by the end, while
        // the stored balance is 400.
        var game = LevelMap().Do("press CoinPanel.SetCoin 100", "press CoinPanel.AddCoinAnimation 300");
        Assert.Equal("103", game.Text("txtCoin"));
        game.Do("wait 0.5");
        Assert.Equal("193", game.Text("txtCoin"));
        game.Do("wait 2");
        Assert.Equal("400", game.Text("txtCoin"));
        Assert.Equal(400, game.Coins);
    }

    [Fact]
    public void ReturnGoesBackToTheMenu()
    {
        var game = LevelMap().Do("press SelectLevel.Return");
        Assert.Equal("Menu", game.Scene);
        game.Do("load Store", "press Store.Return");
        Assert.Equal("Menu", game.Scene);
    }
}
