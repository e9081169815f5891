// Stand-in for the game server's (PlayFab) request and result types, with the fields the game
// reads and writes.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// Each type carries only the fields the game uses, while PlayFab's own request and result
    /// classes have many more.
    /// </summary>
    public class LoginWithCustomIDRequest { public string CustomId; public bool CreateAccount; public string TitleId; }
    public class LoginResult { public string PlayFabId; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }
    public class GetAccountInfoRequest { }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
    public class UserAccountInfo { public string PlayFabId; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetLeaderboardRequest { public int? MaxResultsCount; public string StatisticName; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int StatValue; public int Position; }
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UserDataRecord { public string Value; }
}
