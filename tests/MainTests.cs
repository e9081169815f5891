/*
 * Plays levels of the main scene frame by frame through the Game harness and checks the rules of
 * play. Level unlocks and starts a level from the level map; Throw and Hold turn tool positions
 * into drag commands, Dragable and Characters find the live objects, and waits move time on. The
 * tests cover characters walking in with a map's tools and art, chain scoring, lives lost to
 * greens, passing reds and held chains, game over with its time lock and paid continue, bonuses,
 * the tutorial and pause.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainTests
{
    /// <summary>
    /// Unlocks the level first, since the level map only opens unlocked levels.
    /// </summary>
    private static Game Level(int level, params string[] before)
    {
        return new Game().Do(before).Do("press Profile.SetLevelStatus " + level + " true", "load SelectLevel", "press SelectLevel.StartLevel " + level);
    }

    private static List<Tool> Dragable(bool red)
    {
        // Only tools that are active, draggable and not already in a drag can start or join a new
        // chain.
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Tool>())
            .Where(t => t != null && t.IsRed == red && t.Dragable && !t.inDrag).ToList();
    }

    private static List<Character> Characters()
    {
        return Engine.Objects.Select(o => o.GetComponent<Character>()).Where(c => c != null).ToList();
    }

    private static string At(Component c)
    {
        // Formats with the invariant culture so the drag command always gets a dot as decimal
        // point.
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", c.transform.position.x, c.transform.position.y);
    }

    // Presses on the tools in turn, then throws the chain from (0, 2).
    private static string Throw(params Component[] tools)
    {
        return "drag " + string.Join(" ", tools.Select(At)) + " 0 2";
    }

    private static string Hold(Component tool, float seconds)
    {
        // Presses on the tool, then keeps the pointer at (-5, -2) for one frame per point: the
        // count is seconds divided by Engine.FrameLength, rounded, so the hold lasts about the
        // given time.
        return "drag " + At(tool) + string.Concat(Enumerable.Repeat(" -5 -2", (int)Math.Round(seconds / Engine.FrameLength)));
    }

    [Fact]
    public void CharactersWalkInWithTheMapsToolsOnTheLevelsArt()
    {
        // After 0.1 s the first character has only just entered, left of x = -14.
        var game = Level(2, "press Profile.SetCurrentGuard 1").Do("wait 0.1");
        Character first = Characters().Single();
        Assert.True(first.transform.position.x < -14);
        Assert.StartsWith("Tools\\Red", first.arrTools[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.StartsWith("Tools\\Green", first.arrTools[1].GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(first.arrTools[2].gameObject.activeSelf);
        // Level 2 uses the first pack's art, with the avatar and glass frame numbered after the
        // level.
        Assert.Equal("PackAssets\\Pack1\\Background1", game.Sprite("Background"));
        Assert.Equal("PackAssets\\Pack1\\Avatar2", game.Sprite("Avatar"));
        Assert.Equal("PackAssets\\Pack1\\GlassFrame2", game.Sprite("GlassFrame"));

        // By 7.2 s the first character has crossed past x = 6 and a second one has come in.
        game.Do("wait 7.2");
        Assert.Equal(2, Characters().Count);
        Assert.True(first.transform.position.x > 6);
    }

    [Fact]
    public void TheMapReadsTheSameInARegionWithADecimalComma()
    {
        Game.InRegion("de-DE", () =>
        {
            Level(2).Do("wait 1");
            // Under a comma decimal separator the character must still be where the map puts it,
            // so the map's numbers cannot depend on the region.
            Assert.InRange(Characters().Single().transform.position.x, -12.5f, -11);
        });
    }

    [Fact]
    public void AChainOfRedToolsScoresTheSquareOfItsCount()
    {
        var game = Level(3).Do("wait 4.5");
        List<Tool> red = Dragable(true);
        // A chain of three reds shows x3 and plays the third click sound; its score is 3 × 3 = 9.
        game.Do(Throw(red[0], red[1], red[2]));
        Assert.Equal("x3", game.Text("txtRatio"));
        Assert.Equal("Sounds\\RedToolClilck3", game.Get<Main>().audioRedToolClick.clip.name);
        game.Do("wait 0.5");
        Assert.Equal("9", game.Text("txtLevelScore"));
        // The explosion is above y = 4, higher than the release point at y = 2.
        Assert.True(game.Find("Explosion").transform.position.y > 4);
        Assert.Equal("Main/Heart", game.Sprite("Life4"));
    }

    [Fact]
    public void ThrowingAGreenToolAwayCostsALife()
    {
        var game = Level(2).Do("wait 2.5");
        // A red and a green in one chain still score 2 × 2 = 4, but the green going off costs the
        // fourth heart.
        game.Do(Throw(Dragable(true)[0], Dragable(false)[0]), "wait 0.5");
        Assert.Equal("4", game.Text("txtLevelScore"));
        Assert.Equal("Main/HeartLoose", game.Sprite("Life4"));
    }

    [Fact]
    public void ARedToolLeftOnACharacterCostsALife()
    {
        // By 7 s nothing is lost; by 7.6 s the red left on the first character has cost the fourth
        // heart only.
        var game = Level(2).Do("wait 7");
        Assert.Equal("Main/Heart", game.Sprite("Life4"));
        game.Do("wait 0.6");
        Assert.Equal("Main/HeartLoose", game.Sprite("Life4"));
        Assert.Equal("Main/Heart", game.Sprite("Life3"));
    }

    [Fact]
    public void AChainHeldTooLongExplodesAndCostsALife()
    {
        var game = Level(2).Do("wait 2.5");
        Tool tool = Dragable(true)[0];
        // Held past its timer, the chain explodes where the pointer is, the tool is removed and
        // the timer hides.
        game.Do(Hold(tool, 6.1f));
        Assert.Equal("Main/HeartLoose", game.Sprite("Life4"));
        Assert.Equal("(-5.00, -2.00)", game.Find("Explosion").transform.position.ToString());
        Assert.False(tool.gameObject.activeSelf);
        Assert.False(game.Shown("TimerObject"));
    }

    [Fact]
    public void LosingTheFourthLifeStopsTheLevelAndCostsATotalLife()
    {
        // Hearts are lost from Life4 down, so Life1 lost means all four are gone.
        var game = Level(3).Do("wait 9.6");
        Assert.Equal("Main/HeartLoose", game.Sprite("Life1"));
        float x = Characters()[0].transform.position.x;
        // Characters stop once the level is lost, and the result panel appears between 1 and 2.1 s
        // after this point.
        game.Do("wait 1");
        Assert.Equal(x, Characters()[0].transform.position.x);
        Assert.False(game.Shown("ResultLevelPanel"));
        game.Do("wait 1.1");
        Assert.True(game.Shown("ResultLevelPanel"));
        // The loss spends one total life, leaving two of three.
        Assert.Equal("Result\\Heartx2", game.Sprite("LifeAlert"));
        Assert.Equal(2, game.Get<Profile>().GetTotalLife());
    }

    [Fact]
    public void ANewBestPaysCoinsIsSavedAndTheEndPanelLeads()
    {
        var game = Level(2).Do("wait 2.5");
        // One red thrown gives a best of 1 for the level; the end panel's texts read 1, 1 and a
        // 1000-coin reward.
        game.Do(Throw(Dragable(true)[0]), "wait 27");
        Assert.True(game.Shown("EndLevelPanel"));
        Assert.Equal(new[] { "1", "1", "1000" }, game.Find("EndLevelPanel").transform.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        Assert.True(game.Shown("CoinFlyUp"));
        Assert.Equal(1, game.Get<Profile>().GetLevelScore(2));
        game.Do("wait 2");
        // The reward reaches the balance only after the coin animation.
        Assert.Equal(1000, game.Coins);

        game.Do("press Main.RestartGame");
        Assert.False(game.Shown("EndLevelPanel"));
        Assert.Equal("Main", game.Scene);
        game.Do("press Main.Return");
        Assert.Equal("SelectLevel", game.Scene);
        // ContinueGame at the end of level 2 unlocks level 3 and goes back to the level map.
        game.Do("press SelectLevel.StartLevel 2", "press Main.ContinueGame");
        Assert.True(game.Get<Profile>().GetLevelStatus(3));
        Assert.Equal("SelectLevel", game.Scene);
    }

    [Fact]
    public void GameOverAtZeroTotalLivesLocksUntilTheLockEnds()
    {
        // Starting with one total life the loss leaves zero: the restart button is off and a lock
        // start time is saved under st1.
        var game = Level(3, "press Profile.SetTotalLife 1").Do("wait 11.7");
        Assert.True(game.Shown("ResultLevelPanel"));
        Assert.Equal("Result\\btnRestartFalse", game.Sprite("btnRestart"));
        Assert.True(PlayerPrefs.HasKey("st1"));
        game.Do("press Main.RestartGame", "wait 1");
        // RestartGame did nothing: the Main scene was loaded only once.
        Assert.Equal(1, game.Output.ToString().Split("Scene Main").Length - 1);

        // Moving the lock start 31 minutes back ends the lock on the next frame, back to the level
        // map with three lives.
        PlayerPrefs.SetString("st1", DateTime.Now.AddMinutes(-31).ToString(CultureInfo.InvariantCulture));
        game.Do("wait 0.1");
        Assert.Equal("SelectLevel", game.Scene);
        Assert.Equal(3, game.Get<Profile>().GetTotalLife());
    }

    [Fact]
    public void PayingToContinueAfterGameOverGoesOnToTheLevelsEnd()
    {
        // 999 coins are short of the 1000 the continue costs, so the buy-coin panel opens over the
        // result panel.
        var game = Level(3, "press Profile.SetTotalLife 1").Do("wait 11.7", "press CoinPanel.SetCoin 999", "press Main.GetCoinToContinue");
        Assert.True(game.Shown("BuyCoinPanel"));
        Assert.True(game.Shown("ResultLevelPanel"));

        // Paying 1000 gives back the last heart, clears the lock and refills total lives to three,
        // and the level plays on to its end.
        game.Do("press CoinPanel.SetCoin 1000", "press Main.GetCoinToContinue");
        Assert.Equal(0, game.Coins);
        Assert.False(game.Shown("ResultLevelPanel"));
        Assert.Equal("Main/Heart", game.Sprite("Life1"));
        Assert.False(PlayerPrefs.HasKey("st1"));
        Assert.Equal(3, game.Get<Profile>().GetTotalLife());
        game.Do("wait 20");
        Assert.True(game.Shown("EndLevelPanel"));
    }

    [Fact]
    public void LosingAgainAfterAPaidContinueCountsFromThreeTotalLives()
    {
        var game = Level(3, "press Profile.SetTotalLife 1").Do("wait 11.7", "press CoinPanel.SetCoin 1000", "press Main.GetCoinToContinue", "wait 3");
        // After the continue, throwing a green away loses that one heart, and the loss again
        // spends a total life, 3 to 2.
        game.Do(Throw(Dragable(false)[0]), "wait 2.5");
        Assert.True(game.Shown("ResultLevelPanel"));
        Assert.Equal(2, game.Get<Profile>().GetTotalLife());
    }

    [Fact]
    public void TwoRedToolsPassingTogetherAtTheLastLifeLeaveAContinueWithOneLife()
    {
        var game = Level(8).Do("wait 2");
        // Two greens thrown away leave two hearts and the wait lets the reds pass; since a paid
        // continue gives back one heart, the result panel returns within 15 s.
        game.Do(Throw(Dragable(false)[0]));
        game.Do(Throw(Dragable(false)[0]), "wait 10");
        Assert.True(game.Shown("ResultLevelPanel"));
        game.Do("press CoinPanel.SetCoin 1000", "press Main.GetCoinToContinue", "wait 15");
        Assert.True(game.Shown("ResultLevelPanel"));
    }

    private static void CatchBonus(Game game)
    {
        // Taps where the bonus is now; the flash shows it was caught.
        game.Do("tap " + At(game.Find("Bonos").transform));
        Assert.True(game.Shown("BonosFlash"));
    }

    private static IEnumerable<Tool> ToolsOfNewest()
    {
        // Active tools of the character found last, taken as the newest one.
        return Characters().Last().arrTools.Where(t => t.gameObject.activeSelf);
    }

    [Fact]
    public void EachBonusChangesTheNextCharactersOrLivesUntilItEnds()
    {
        // Level 2's bonus makes the next characters all red: the newest one's two tools are both
        // red.
        var game = Level(2).Do("wait 3.2");
        CatchBonus(game);
        Assert.True(game.Shown("GlassPatternAllRed"));
        Assert.False(game.Shown("GlassPatternNormal"));
        game.Do("wait 1.1");
        Assert.Equal(2, ToolsOfNewest().Count(t => t.IsRed));

        // Level 6's bonus makes them green, and its glass pattern goes back to normal within 8 s.
        game = Level(6).Do("wait 3.2");
        CatchBonus(game);
        game.Do("wait 1.1");
        Assert.Equal(3, ToolsOfNewest().Count(t => !t.IsRed));
        Assert.True(game.Shown("GlassPatternAllGreen"));
        game.Do("wait 8");
        Assert.False(game.Shown("GlassPatternAllGreen"));
        Assert.True(game.Shown("GlassPatternNormal"));

        // Level 7's bonus halves animator speed; after 20 s every character runs at full speed
        // again.
        game = Level(7).Do("wait 3.2");
        CatchBonus(game);
        game.Do("wait 1.1");
        Assert.True(game.Shown("GlassPatternSlowmotion"));
        Assert.Equal(0.5f, Characters().Last().GetComponentsInChildren<Animator>()[0].speed);
        game.Do("wait 20");
        Assert.False(game.Shown("GlassPatternSlowmotion"));
        Assert.All(Characters(), c => Assert.Equal(1f, c.GetComponentsInChildren<Animator>()[0].speed));

        // Level 4's bonus gives a lost heart back.
        game = Level(4).Do("wait 8.1");
        Assert.Equal("Main/HeartLoose", game.Sprite("Life4"));
        CatchBonus(game);
        Assert.Equal("Main/Heart", game.Sprite("Life4"));
    }

    [Fact]
    public void TutorialStopsEachCharacterAndWalksThroughItsHelpSteps()
    {
        // In level 1 each character stops with a help step, which goes once that step's throw is
        // made.
        var game = Level(1).Do("wait 6");
        Assert.True(game.Shown("Help1"));
        game.Do(Throw(Dragable(true)[0]), "wait 0.5");
        Assert.False(game.Shown("Help1"));
        Assert.Equal("1", game.Text("txtLevelScore"));

        game.Do("wait 8");
        Assert.True(game.Shown("Help2"));
        // 5 means this chain scored 4, the square of its two reds, on top of the earlier 1.
        game.Do(Throw(Dragable(true).ToArray()), "wait 0.5");
        Assert.Equal("5", game.Text("txtLevelScore"));
        foreach (string step in new[] { "Help3", "Help4", "Help5" })
        {
            game.Do("wait 8");
            Assert.True(game.Shown(step));
        }
        game.Do("wait 14");
        Assert.True(game.Shown("HelpResultLevel"));
        // A tap on the result help moves on to the end panel.
        game.Do("tap 0 -4");
        Assert.True(game.Shown("EndLevelPanel"));
    }

    [Fact]
    public void ATimedOutChainInTheTutorialComesBack()
    {
        var game = Level(1).Do("wait 6");
        Tool tool = Dragable(true)[0];
        // In the tutorial a timed-out chain neither explodes nor costs a heart, and the tool can
        // be thrown again.
        game.Do(Hold(tool, 6.1f));
        Assert.True(tool.gameObject.activeInHierarchy);
        Assert.Equal("Main/Heart", game.Sprite("Life4"));
        game.Do(Throw(tool), "wait 0.5");
        Assert.Equal("1", game.Text("txtLevelScore"));
    }

    [Fact]
    public void PauseHaltsCharactersAndBonuses()
    {
        // Pauses at 3.5 s, with a bonus on screen; both keep still for a second and move again
        // after unpausing.
        var game = Level(2).Do("wait 3.5", "press Profile.Pause true");
        Transform character = Characters()[0].transform, bonus = game.Find("Bonos").transform;
        float x = character.position.x, bonusX = bonus.position.x;
        game.Do("wait 1");
        Assert.Equal(x, character.position.x);
        Assert.Equal(bonusX, bonus.position.x);
        game.Do("press Profile.Pause false", "wait 1");
        Assert.True(character.position.x > x);
        Assert.True(bonus.position.x > bonusX);
    }

    [Fact]
    public void LeavingTheTutorialLeavesLaterLevelsDraggable()
    {
        // Leaving level 1 mid-tutorial must not carry its stops into later levels: one red is
        // draggable 2.5 s into level 2.
        var game = Level(1).Do("press Main.Return", "press Profile.SetLevelStatus 2 true", "press SelectLevel.StartLevel 2", "wait 2.5");
        Assert.Single(Dragable(true));
    }
}
