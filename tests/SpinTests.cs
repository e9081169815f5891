/*
 * Checks the spin wheel: it turns only from its button, pays the segment it stops on and adds it
 * to the coins, then offers a second spin for coins, after which a twelve-hour limit starts. The
 * limit and the other gift timers are kept in PlayerPrefs and checked across restarts and a change
 * of region between runs. Until polls the game in 0.1 s steps, and Segment follows one segment's
 * position to tell whether the wheel moved.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpinTests
{
    /// <summary>
    /// The values a spin may pay.
    /// </summary>
    private static readonly string[] amounts = { "100", "200", "300", "400", "500", "600", "800", "1000" };

    private static void Until(Game game, Func<bool> condition)
    {
        // Gives up after 200 steps, 20 s of game time, and then fails on the condition.
        for (int i = 0; i < 200 && !condition(); i++)
        {
            game.Do("wait 0.1");
        }
        Assert.True(condition());
    }

    private static Vector3 Segment(Game game)
    {
        return game.Find("100").transform.position;
    }

    // Spins and waits for the result of the cycle's spin: the reward message, then the offer or the limit.
    private static void SpinToResult(Game game)
    {
        game.Do("tap 0 -4");
        Until(game, () => game.Shown("RewardMessage"));
        Until(game, () => !game.Shown("RewardMessage"));
        // The 4.1 s wait lets the follow-up panel appear after the message closes.
        game.Do("wait 4.1");
    }

    [Fact]
    public void TheButtonSpinsTheWheelAndPaysTheSegmentUnderTheHead()
    {
        var game = new Game().Do("load Spin", "press CoinPanel.SetCoin 50");
        Vector3 start = Segment(game);
        // A tap away from the button leaves the wheel still.
        game.Do("tap 3 3", "wait 1");
        Assert.Equal(start, Segment(game));

        game.Do("tap 0 -4", "wait 0.1");
        Vector3 turning = Segment(game);
        Assert.NotEqual(start, turning);
        game.Do("tap 0 -4");
        Until(game, () => game.Shown("RewardMessage"));
        Assert.True(game.Shown("imgWin"));
        string won = game.Text("txtReward");
        Assert.Contains(won, amounts);
        // The amount shown matches the spin's RewardCoinCount, and 2 s later it is in the balance
        // and the coin label.
        Assert.Equal(Spin.RewardCoinCount.ToString(), won);
        game.Do("wait 2");
        Assert.Equal(50 + int.Parse(won), game.Coins);
        Assert.Equal((50 + int.Parse(won)).ToString(), game.Text("txtCoin"));

        // The message closes and the coins fly to the centre for up to 3 s.
        game.Do("wait 1.1");
        Assert.False(game.Shown("RewardMessage"));
        Assert.True(game.Shown("CoinFlyCenter"));
        game.Do("wait 3");
        Assert.False(game.Shown("CoinFlyCenter"));
    }

    [Fact]
    public void TheSecondChanceCostsCoinsAndItsResultStartsTheLimit()
    {
        var game = new Game().Do("load Spin");
        SpinToResult(game);
        Assert.True(game.Shown("VideoOfferPanel"));
        // The second spin costs 250 coins, 1000 to 750, and no limit starts yet.
        game.Do("press CoinPanel.SetCoin 1000", "press Spin.ShowVideo", "wait 2");
        Assert.False(game.Shown("VideoOfferPanel"));
        Assert.Equal(750, game.Coins);
        Assert.False(game.Shown("LimitPanel"));

        SpinToResult(game);
        Assert.False(game.Shown("VideoOfferPanel"));
        Assert.True(game.Shown("LimitPanel"));
        // Only the second spin's result starts the limit, counting down from 12 hours.
        Assert.Matches(@"^11:59:5\d$", game.Text("txtGiftTimer"));
    }

    [Fact]
    public void ClosingTheOfferStartsTheLimitAndGoesToTheMenu()
    {
        var game = new Game().Do("load Spin");
        SpinToResult(game);
        // Closing the offer instead also starts the limit.
        game.Do("press Spin.CloseOffer");
        Assert.Equal("Menu", game.Scene);
        Assert.True(game.Get<GiftTimer>().SpinLimited);
    }

    [Fact]
    public void TheLimitHoldsAcrossARestartAndEndsAfterTwelveHours()
    {
        var game = new Game().Do("load Spin");
        SpinToResult(game);
        game.Do("press Spin.CloseOffer");
        game.Restart();
        game.Do("load Spin");
        Assert.True(game.Shown("LimitPanel"));
        Vector3 start = Segment(game);
        // While limited, tapping the button does not turn the wheel.
        game.Do("tap 0 -4", "wait 1");
        Assert.Equal(start, Segment(game));

        // S1 holds the limit's start time encrypted; setting it 12 h and 1 s back ends the limit
        // at the next run.
        PlayerPrefs.SetString("S1", Hashing.Encrypt(DateTime.Now.AddHours(-12).AddSeconds(-1).ToString(CultureInfo.InvariantCulture), true));
        PlayerPrefs.Save();
        game.Restart();
        game.Do("load Spin");
        Assert.False(game.Shown("LimitPanel"));
        SpinToResult(game);
        Assert.True(game.Shown("VideoOfferPanel"));
    }

    [Fact]
    public void GiftTimersCountDownAndHoldAcrossARestartUntilTheyRunOut()
    {
        // The menu gift lasts an hour and the buy-coin gift twelve hours.
        var game = new Game().Do("press GiftTimer.SetMenuGiftLimit", "press GiftTimer.SetBuyCoinGiftLimit", "press GiftTimer.SetSpinLimited");
        var timer = game.Get<GiftTimer>();
        Assert.True(timer.MenuGiftTimer > TimeSpan.FromMinutes(59) && timer.MenuGiftTimer < TimeSpan.FromHours(1));
        Assert.True(timer.BuyCoinGiftTimer > TimeSpan.FromHours(11.9) && timer.BuyCoinGiftTimer < TimeSpan.FromHours(12));
        game.Do("press GiftTimer.RemoveSpinLimited");
        Assert.False(timer.SpinLimited);

        game.Restart();
        timer = game.Get<GiftTimer>();
        Assert.True(timer.MenuGiftLimited && timer.BuyCoinGiftLimited);
        Assert.False(timer.SpinLimited);

        // G1 holds the menu gift's start time in plain text; an hour old, it has run out, so the
        // next run lifts that limit and deletes the key.
        PlayerPrefs.SetString("G1", DateTime.Now.AddHours(-1).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        game.Restart();
        Assert.False(game.Get<GiftTimer>().MenuGiftLimited);
        Assert.True(game.Get<GiftTimer>().BuyCoinGiftLimited);
        Assert.False(PlayerPrefs.HasKey("G1"));
    }

    [Fact]
    public void LimitsHoldWhenTheDeviceChangesRegionBetweenRuns()
    {
        var game = new Game();
        // Limits saved under a comma-decimal region must still read back under another region.
        Game.InRegion("de-DE", () => game.Do("press GiftTimer.SetMenuGiftLimit", "press GiftTimer.SetSpinLimited", "press Profile.SetTotalLife 0", "press LifeLimit.SetStartTime 1"));
        Game.InRegion("en-US", () =>
        {
            game.Restart();
            Assert.True(game.Get<GiftTimer>().MenuGiftLimited && game.Get<GiftTimer>().SpinLimited);
            game.Do("load SelectLevel", "press SelectLevel.StartLevel 0");
            Assert.True(game.Shown("LifeLimitPanel"));
        });
    }
}
