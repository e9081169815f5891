using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the coins won on the wheel and adds them to the coin panel, then hides itself.
/// </summary>
public class RewardMessage : MonoBehaviour
{
    public Text txtReward;
    public CoinPanel coinPanel;

    private System.Action onDone;

    public void ShowRewardMessage(System.Action onDone, int coin, float seconds)
    {
        this.onDone = onDone;
        txtReward.text = coin.ToString();
        gameObject.SetActive(true);
        coinPanel.AddCoinAnimation(coin);
        Invoke("HideRewardMessage", seconds);
    }

    private void HideRewardMessage()
    {
        gameObject.SetActive(false);
        onDone();
    }
}
