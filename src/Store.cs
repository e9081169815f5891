using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
    public Image[] imgSelected;//if selected image check ok
    public Image[] btnSelectGuard;//guard if buy show buy else show select
    public CoinPanel coinPanell;//show total coin

    /// <summary>
    /// Guard 0 is free and always owned. The loop in Start still overwrites its status from
    /// Profile.
    /// </summary>
    private bool[] arrGuardStatus = new bool[5];//status of every body guard
    private int[] arrGuardPrice = new int[5];//price of every body guard

    void Start()
    {
        Profile.Instance.PlayMusicMenu();

        arrGuardStatus[0] = true;

        arrGuardPrice[0] = 0;
        arrGuardPrice[1] = 12000;
        arrGuardPrice[2] = 30000;
        arrGuardPrice[3] = 60000;
        arrGuardPrice[4] = 80000;

        int index = 0;
        // Button order must follow guard indexes 0 to 4, since the arrays hold only five entries.
        foreach (Image img in btnSelectGuard)
        {
            if (Profile.Instance.GetGuardStatus(index))//has
            {
                img.sprite = Resources.Load<Sprite>("btnSelect");
                arrGuardStatus[index] = true;
            }
            else
            {
                arrGuardStatus[index] = false;
            }
            index++;
        }

        ShowSelectedBodyguard(Profile.Instance.GetCurrentGuard());//load selected bodyguard
    }

    public void ShowSelectedBodyguard(int index)//show selected bodyguard
    {
        foreach (Image img in imgSelected)//disable all
        {
            img.gameObject.SetActive(false);
        }
        imgSelected[index].gameObject.SetActive(true);//enable selected bodyguard
    }

    /// <summary>
    /// Owned guards are selected directly. If an unowned guard costs more than the coins held, the
    /// coin shop opens and the selection is unchanged.
    /// </summary>
    public void SelectGuard(int index)//select guard
    {        
        if (!arrGuardStatus[index])
        {
            int price = arrGuardPrice[index];//check coin
            if (coinPanell.GetCoin() >= price)//able to pay
            {
                // Buying any guard writes this key, which SelectLevel checks before opening level
                // 10.
                PlayerPrefs.SetString("epn", Hashing.Encrypt("%^YHGJDR@as124T", true));//unlock thif 5 level

                btnSelectGuard[index].sprite = Resources.Load<Sprite>("btnSelect");
                coinPanell.DecCoinAnimation(price);
                Profile.Instance.SetGuardStatusEnable(index);//unlocked
                arrGuardStatus[index] = true;
            }
            else
            {
                coinPanell.BuyCoinPanelShow();
                return;
            }
        }

        // Reached for owned guards and for ones just bought.
        Profile.Instance.SetCurrentGuard(index);//save current selected

        ShowSelectedBodyguard(index);//change to selected
    }

    public void Return()//return
    {
        SceneManager.LoadScene("Menu");
    }
}
