/*
 * Syncs the player with PlayFab and shows the top eight HighScore entries. Start reads the local
 * coin total and the summed high score, then either asks for a name or calls LoadData. LoadData
 * chains login by device ID, upload of both values as user data, account info, the display-name
 * and statistic updates, and finally RefreshLeaderboard, whose result fills the rows. Any failed
 * call ends in OnPlayFabError, which swaps the loading image for the error image.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Leaderboard: MonoBehaviour {
    public CoinPanel coinPanel;
    public HighScorePanel highScorePanel;
    public Text txtPlayerScore;
    public Text txtPlayerRate;
    public InputField txtPlayerName;
    public Text txtID;
    public Text[] txtUserName = new Text[8];
    public Text[] txtUserScore = new Text[8];
    private int playerCoin;
    private int playerHighScore;
    private string userName;
    private string playfabID;
    Dictionary<string, uint> LeaderboardHighScores = new Dictionary<string, uint>();
    public Image imgRegisterName;
    public Image imgLoading;
    public Image imgError;
    void Start() {
        txtID.text = "";
        txtPlayerScore.text = "";
        txtPlayerRate.text = "";
        playerCoin = coinPanel.GetCoin();
        playerHighScore = highScorePanel.GetHighScore();
        for (int i = 0; i < txtUserName.Length; i++) {
            txtUserName[i].text = "";
        }

        for (int i = 0; i < txtUserScore.Length; i++) {
            txtUserScore[i].text = "";
        }
        //// Set Player Name
        if (!PlayerPrefs.HasKey("DN")) {
            imgRegisterName.gameObject.SetActive(true);
            return;
        }
        else {
            userName = PlayerPrefs.GetString("DN");
            imgLoading.gameObject.SetActive(true);
            LoadData();
        }
    }

    private void LoadData() {
        //// Login With Playfab
        var request = new LoginWithCustomIDRequest { CustomId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true, TitleId = PlayFabSettings.TitleId };
        PlayFabClientAPI.LoginWithCustomID(request, result => {
            // Uploads the values read in Start, so coins earned after that are not included.
            var dataRequest = new UpdateUserDataRequest {
                Data = new Dictionary<string, string>() {
                {"HighScore",playerHighScore.ToString()},  {"coin",playerCoin.ToString()}
            }
            };

            PlayFabClientAPI.UpdateUserData(dataRequest, dataResult => {
                PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), OnGetAccountInfoSuccess, OnPlayFabError, null, null);
            }, error => {
                OnPlayFabError(error);
            }, null, null);
        }, error => {
            OnPlayFabError(error);
        }, null, null);
    }

    void OnPlayFabError(PlayFabError error) {
        imgLoading.gameObject.SetActive(false);
        imgError.gameObject.SetActive(true);
    }

    private void SetDisplayName(string displayName) {
        // A name of one or two characters gets three spaces appended, so "Al" is sent as "Al   ".
        if (displayName.Length <= 2) {
            displayName = displayName + "   ";
        }
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest {
            DisplayName = displayName
        }, result => {
        }, error => {
            OnPlayFabError(error);
        });

        // Sent alongside the name update; only this call's success starts RefreshLeaderboard.
        var request = new UpdatePlayerStatisticsRequest {
            Statistics = new List<StatisticUpdate> {
                new StatisticUpdate { StatisticName = "HighScore", Value = playerHighScore }
            }
        };
        PlayFabClientAPI.UpdatePlayerStatistics(request, result => {
            RefreshLeaderboard();
        }, error => {
            OnPlayFabError(error);
        });
    }

    private void ConstructLeaderboard(GetLeaderboardResult result) {
        LeaderboardHighScores.Clear();
        int counter = 0;
        bool isExist = false;
        print(result.Leaderboard.Count);
        // counter advances for every entry, so an entry with no display name leaves its row blank
        // instead of moving later rows up. Indexing needs at most eight entries, which matches
        // MaxResultsCount and the eight-element arrays.
        foreach (PlayerLeaderboardEntry player in result.Leaderboard) {
            counter++;
            if (player.PlayFabId == playfabID) {
                // Position is zero-based, so the top player shows rate 1.
                int rate = player.Position + 1;
                txtPlayerRate.text = rate.ToString();
                txtPlayerScore.text = playerHighScore.ToString();
                isExist = true;
            }
            print(player.DisplayName);
            if (player.DisplayName != null) {
                txtUserName[counter - 1].text = System.Collections.Fa.faConvert(player.DisplayName);
                txtUserScore[counter - 1].text = player.StatValue.ToString();
                // The dictionary is cleared at the start of each build, so a refresh does not add
                // the same PlayFab ID twice.
                LeaderboardHighScores.Add(player.PlayFabId, (uint)player.StatValue);
            }

        }

        // When the player is not among the returned entries, the local high score is shown with a
        // fixed message instead of a rank.
        if (!isExist) {
            txtPlayerScore.text = playerHighScore.ToString();
            txtPlayerRate.text = System.Collections.Fa.faConvert("مونده تا برسی !");
        }

        imgLoading.gameObject.SetActive(false);
    }

    public void RefreshLeaderboard(string authKey = null) {
        var request = new GetLeaderboardRequest { MaxResultsCount = 8, StatisticName = "HighScore" };
        PlayFabClientAPI.GetLeaderboard(request, ConstructLeaderboard, error => {
            OnPlayFabError(error);
        });
    }

    private void OnGetAccountInfoSuccess(GetAccountInfoResult result) {
        playfabID = result.AccountInfo.PlayFabId;

        txtID.text = playfabID;
        SetDisplayName(userName);

        // The loading image is hidden here, before the leaderboard request started by
        // SetDisplayName returns.
        imgLoading.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing until login has set playfabID.
    /// </summary>
    public void UpdateCoin() {
        if (playfabID == null)
            return;
        imgLoading.gameObject.SetActive(true);
        var request = new GetUserDataRequest() {
            PlayFabId = playfabID, Keys = null
        };
        PlayFabClientAPI.GetUserData(request, (result) => {
            if (result.Data != null && result.Data.Count > 0) {
                foreach (var item in result.Data) {
                    if (item.Key == "coin") {
                        int coin = int.Parse(item.Value.Value);
                        // Only a remote coin value larger than the one read in Start is written to
                        // "tvl16"; CoinPanel's in-memory total and label are not changed here.
                        if (coin > playerCoin) {
                            PlayerPrefs.SetString("tvl16", Hashing.Encrypt(coin.ToString(), true));
                            imgLoading.gameObject.SetActive(false);
                        }
                        else {
                            imgLoading.gameObject.SetActive(false);
                        }
                    }
                }

            }
        },
        error => {
            OnPlayFabError(error);
        });
    }

    public void SubmitName() {
        // An empty name is ignored; a non-empty one is stored under "DN" and starts the same load
        // path as Start.
        if (!string.IsNullOrEmpty(txtPlayerName.text)) {
            PlayerPrefs.SetString("DN", txtPlayerName.text);
            userName = txtPlayerName.text;
            imgLoading.gameObject.SetActive(true);
            imgRegisterName.gameObject.SetActive(false);
            LoadData();
        }
    }

    public void Return() {
        SceneManager.LoadScene("Menu");
    }
}
