// Stand-in for the game's online server (PlayFab): a small game server in this process. Players
// are kept in PlayFabServer.json in the working directory, read at each call and written after each
// change, so earlier runs and other clients share one leaderboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId = "";
    }

    public class PlayFabError
    {
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        private const string FileName = "PlayFabServer.json";
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        private static string session;

        private class Player
        {
            public string PlayFabId;
            public string DisplayName;
            public Dictionary<string, string> Data = new Dictionary<string, string>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        private static Dictionary<string, Player> Load()
        {
            return File.Exists(FileName) ? JsonSerializer.Deserialize<Dictionary<string, Player>>(File.ReadAllText(FileName), options) : new Dictionary<string, Player>();
        }

        private static void Save(Dictionary<string, Player> players) { File.WriteAllText(FileName, JsonSerializer.Serialize(players, options)); }

        // Runs a call as the logged-in player; a refused call throws ArgumentException.
        private static void Call<TResult>(Action<TResult> resultCallback, Action<PlayFabError> errorCallback, bool changes, Func<Dictionary<string, Player>, Player, TResult> work)
        {
            var players = Load();
            TResult result;
            try
            {
                // The caller is whoever last logged in within this process, where PlayFab ties
                // each call to the session ticket that its login returned.
                if (session == null || !players.TryGetValue(session, out Player me)) throw new ArgumentException("Not logged in");
                result = work(players, me);
            }
            catch (ArgumentException e)
            {
                errorCallback(new PlayFabError { ErrorMessage = e.Message });
                return;
            }
            if (changes) Save(players);
            resultCallback(result);
        }

        /// <summary>
        /// In this stub every call finishes and runs its callback before returning, unlike
        /// PlayFab's client, which answers later from a web request. customData and extraHeaders
        /// are ignored here, where PlayFab returns the first on the result and sends the second as
        /// HTTP headers.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            var players = Load();
            // Neither request.TitleId nor PlayFabSettings.TitleId is checked here, while PlayFab's
            // SDK refuses calls when no title ID is set.
            if (!players.ContainsKey(request.CustomId))
            {
                if (!request.CreateAccount)
                {
                    errorCallback(new PlayFabError { ErrorMessage = "Account not found" });
                    return;
                }
                players[request.CustomId] = new Player { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                Save(players);
            }
            session = request.CustomId;
            resultCallback(new LoginResult { PlayFabId = players[session].PlayFabId });
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, true, (players, me) =>
            {
                foreach (var pair in request.Data) me.Data[pair.Key] = pair.Value;
                return new UpdateUserDataResult();
            });
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, false, (players, me) => new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = me.PlayFabId } });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, true, (players, me) =>
            {
                if (request.DisplayName == null || request.DisplayName.Length < 3 || request.DisplayName.Length > 25) throw new ArgumentException("Display name must be 3 to 25 characters");
                me.DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = me.DisplayName };
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, true, (players, me) =>
            {
                foreach (StatisticUpdate update in request.Statistics) me.Statistics[update.StatisticName] = update.Value;
                return new UpdatePlayerStatisticsResult();
            });
        }

        // The players that have the statistic, highest first, Position from 0.
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, false, (players, me) => new GetLeaderboardResult
            {
                Leaderboard = players.Values.Where(p => p.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(p => p.Statistics[request.StatisticName]).Take(request.MaxResultsCount ?? 100)
                    .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.PlayFabId, DisplayName = p.DisplayName, StatValue = p.Statistics[request.StatisticName], Position = i })
                    .ToList()
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Call(resultCallback, errorCallback, false, (players, me) =>
            {
                Player player = players.Values.FirstOrDefault(p => p.PlayFabId == (request.PlayFabId ?? me.PlayFabId));
                if (player == null) throw new ArgumentException("Player not found");
                return new GetUserDataResult
                {
                    Data = player.Data.Where(pair => request.Keys == null || request.Keys.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => new UserDataRecord { Value = pair.Value })
                };
            });
        }
    }
}
