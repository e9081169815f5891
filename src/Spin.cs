using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Prize wheel. A spin slows to a stop, pays the segment under the head, then either offers one
/// extra spin or starts the countdown.
/// </summary>
public class Spin : MonoBehaviour
{
    /// <summary>
    /// Written by SpinHead each time the head enters a segment, so it holds the last segment
    /// touched.
    /// </summary>
    public static int RewardCoinCount;//reward count 

    public RewardMessage rewardMessage;//show reward message and add coin
    public Transform spinTransform;//spin object transform
    public Image imgWin;//reward number image
    public Image imgShowVideoOffer;//retry to spin about if player seen the video
    public Image imgLimit;//show time about get a little spin money
    public Text txtGiftTimer;//text timer
    public CoinPanel coinPanel;
    public CoinFly coinFly;//coin fly created by CoinFly.cs

    private float timerStep;
    private float timer;
    private bool startSpin;//spin circle wheel
    private bool disableSpin;//disable for some limit
    private bool hasNewChance;
    private bool showRewardMessage;//show reward 
    private float rotateSpeed = -20;//speed of spin circle

    void Start()
    {
    }

    void Update()
    {
        #region Show Spin Limited Timer
        ShowSpinLimitTime();//show timer of limit
        #endregion

        #region Start Spin Wheel
        if (startSpin)// start wheel spin
        {
            timer += Time.deltaTime;
            if (timer >= 0.15f)//after some seconds and some step
            {
                timer = 0;
                // Speed rises by 1 every 0.15 s. A start of -20 stops after 20 steps, about 3 s.
                // Rotation is applied per frame.
                rotateSpeed = rotateSpeed + 1;//slow down the spin, stop it at 0
            }
            if (rotateSpeed < 0)//spin
            {
                spinTransform.Rotate(0, 0, rotateSpeed);
            }
            else if (!showRewardMessage)//show result
            {
                showRewardMessage = true;
                Invoke("ShowReward", 2);

                // If "shd" is absent, this result is the first of the cycle and earns a
                // second-chance offer. ShowOffer writes "shd".
                if (!PlayerPrefs.HasKey("shd"))//gift reward
                {
                    hasNewChance = true;
                }
                else
                {
                    hasNewChance = false;
                }
            }
        }

        // Any mouse release tries to spin. StartSpin accepts it only over the spin button.
        if (Input.GetMouseButtonUp(0) && !disableSpin)//start spin
        {
            StartSpin();
        }
        #endregion
    }

    /// <summary>
    /// Runs every frame. When the limit is over, RemoveSpinLimited is called on every frame.
    /// </summary>
    private void ShowSpinLimitTime()//show timer limit to get a spin
    {
        if (GiftTimer.Instance.SpinLimited)//disable spin
        {
            disableSpin = true;
            imgLimit.gameObject.SetActive(true);
            TimeSpan time = GiftTimer.Instance.SpinTimer;
            txtGiftTimer.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            PlayerPrefs.SetString("shd", Hashing.Encrypt("", true));//has null
        }
        else
        {
            if (imgLimit.gameObject.activeSelf)//limit has just ended, spin again
            {
                disableSpin = false;
            }
            imgLimit.gameObject.SetActive(false);
            GiftTimer.Instance.RemoveSpinLimited();//remove spin limit
        }
    }

    /// <summary>
    /// Runs 2 s after the wheel stops. The offer follows 4 s after the reward message finishes.
    /// </summary>
    private void ShowReward()
    {
        imgWin.gameObject.SetActive(true);
        rewardMessage.ShowRewardMessage(() =>
        {
            coinFly.ShowCenterCoinFly();

            Invoke("ShowOffer", 4);
        }
        , RewardCoinCount, 3);
    }

    public void Return()//return
    {
        SceneManager.LoadScene("Menu");
    }

    public void ShowOffer()//show retry offer
    {
        PlayerPrefs.SetString("shd", "1");

        if (hasNewChance)
        {
            imgShowVideoOffer.gameObject.SetActive(true);
        }
        else
        {
            GiftTimer.Instance.SetSpinLimited();
        }
    }

    public void CloseOffer()//close offer
    {
        GiftTimer.Instance.SetSpinLimited();
        imgShowVideoOffer.gameObject.SetActive(false);
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Re-enables one spin for 250 coins. The balance is not checked here.
    /// </summary>
    public void ShowVideo()//show retry video offer
    {
        imgShowVideoOffer.gameObject.SetActive(false);
        disableSpin = false;
        coinPanel.DecCoinAnimation(250);//pay 250 coin
    }

    public void StartSpin()//start spin
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(point.x, point.y), Vector2.zero);
        if (hit.collider != null && hit.collider.name == "Spin_Button0")//hit spin button
        {
            showRewardMessage = false;
            // Blocks further spins until ShowVideo, or the end of the limit, re-enables them.
            disableSpin = true;
            startSpin = true;
            rotateSpeed = UnityEngine.Random.Range(-10, -50);
            timerStep = UnityEngine.Random.Range(0.01f, 0.3f);
        }
    }
}
