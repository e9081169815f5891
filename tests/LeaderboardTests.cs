/*
 * Runs the leaderboard scene against the PlayFab client calls, with OtherPlayer making the calls
 * another client would make: log in, take a display name and post a HighScore statistic. Each test
 * sets local scores or coins, opens the board, registers a name through the register panel, then
 * reads the eight name and score rows, the player's rank and what the server holds. A refused call
 * or a failing server is expected to end on the error panel with the loading panel hidden.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class LeaderboardTests
{
    // Another client's calls to the game server.
    private static void OtherPlayer(string id, string name, int score)
    {
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = id, CreateAccount = true }, result => { }, error => { });
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, result => { }, error => { });
        var statistics = new List<StatisticUpdate> { new StatisticUpdate { StatisticName = "HighScore", Value = score } };
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = statistics }, result => { }, error => { });
    }

    /// <summary>
    /// Reads the eight rows, txtUserName1 to txtUserName8 for example; rows past the last entry
    /// hold empty strings.
    /// </summary>
    private static string[] Column(Game game, string name)
    {
        return Enumerable.Range(1, 8).Select(i => game.Text(name + i)).ToArray();
    }

    [Fact]
    public void FirstVisitRegistersTheNameAndShowsTheBoardHighestFirst()
    {
        var game = new Game();
        OtherPlayer("other-1", "Sara", 100);
        OtherPlayer("other-2", "رضا", 10);
        // Local scores 30 and 10 sum to 40, which lands between Sara's 100 and the other player's
        // 10.
        game.Do("press Profile.SetLevelScore 2 30", "press Profile.SetLevelScore 4 10", "load Leaderboard");
        Assert.True(game.Shown("RegisterPanel"));
        // Submitting with no name typed leaves the register panel open.
        game.Do("press Leaderboard.SubmitName");
        Assert.True(game.Shown("RegisterPanel"));

        game.Do("type علی", "press Leaderboard.SubmitName");
        Assert.False(game.Shown("RegisterPanel"));
        Assert.False(game.Shown("LoadingPanel"));
        // The prefs keep the name as typed, while the board shows Persian names reshaped.
        Assert.Equal("علی", PlayerPrefs.GetString("DN"));
        Assert.Equal(new[] { "Sara", "\uFBFD\uFEE0\uFECB", "\uFE8E\uFEBF\uFEAD", "", "", "", "", "" }, Column(game, "txtUserName"));
        Assert.Equal(new[] { "100", "40", "10", "", "", "", "", "" }, Column(game, "txtUserScore"));
        Assert.Equal("40", game.Text("txtHighScore"));
        Assert.Equal("40", game.Text("txtPlayerScore"));
        // Rank 2: one player, at 100, is above the player's 40.
        Assert.Equal("2", game.Text("txtPlayerRate"));
        Assert.Equal(16, game.Text("txtID").Length);

        // The player's summed score is also written to the server's user data under HighScore.
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => Assert.Equal("40", result.Data["HighScore"].Value), error => Assert.Fail(error.ErrorMessage));
    }

    [Fact]
    public void AShortNameIsPaddedAndALaterVisitShowsTheBoardAtOnce()
    {
        var game = new Game();
        for (int i = 1; i <= 8; i++)
        {
            OtherPlayer("other-" + i, "Player" + i, 100 * i);
        }
        // With eight players above a score of 0 the player is off the eight rows, and the rank
        // field shows a shaped message instead of a number.
        game.Do("load Leaderboard", "type Al", "press Leaderboard.SubmitName");
        Assert.Equal("Player8", game.Text("txtUserName1"));
        Assert.Equal(new PersianChar().UnityPersianText("مونده تا برسی !"), game.Text("txtPlayerRate"));

        game.Restart();
        // After the restart the saved name skips registration and the new 2000 total puts the
        // player first; the two-letter name comes back padded with leading spaces to five
        // characters.
        game.Do("press Profile.SetLevelScore 1 2000", "load Leaderboard");
        Assert.False(game.Shown("RegisterPanel"));
        Assert.Equal(new[] { "   Al", "Player8" }, Column(game, "txtUserName").Take(2));
        Assert.Equal("1", game.Text("txtPlayerRate"));
    }

    [Fact]
    public void ARefusedCallShowsTheErrorPanel()
    {
        // A 26-character name is refused by the server call, so submitting ends on the error
        // panel.
        var game = new Game().Do("load Leaderboard", "type " + new string('a', 26), "press Leaderboard.SubmitName");
        Assert.True(game.Shown("ErrorPanel"));
        Assert.False(game.Shown("LoadingPanel"));
    }

    [Fact]
    public void UpdateCoinTakesTheServersCoinsOnlyWhenTheyAreMore()
    {
        var game = new Game().Do("load Store", "press CoinPanel.SetCoin 300", "load Leaderboard", "type Ali", "press Leaderboard.SubmitName");
        var data = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "coin", "200" } } };
        PlayFabClientAPI.UpdateUserData(data, result => { }, error => { });
        // The server holds 200 against 300 locally, so the local balance stays.
        game.Do("press Leaderboard.UpdateCoin");
        Assert.Equal(300, game.Coins);

        data.Data["coin"] = "5000";
        PlayFabClientAPI.UpdateUserData(data, result => { }, error => { });
        game.Do("press Leaderboard.UpdateCoin");
        Assert.Equal(5000, game.Coins);
        Assert.False(game.Shown("LoadingPanel"));

        // Without this file the server call fails, and UpdateCoin shows the error panel.
        File.Delete("PlayFabServer.json");
        game.Do("press Leaderboard.UpdateCoin");
        Assert.True(game.Shown("ErrorPanel"));
        Assert.False(game.Shown("LoadingPanel"));
    }
}
