/*
 * Runs the level-select screen. On start it plays menu music, draws the hearts, shows help on the
 * first visit, and fills each of 35 level slots with its score and, if unlocked, its unlocked
 * sprite. Every frame Update polls LifeLimit and either shows the countdown to the next heart or,
 * once, hides it and redraws the hearts. StartLevel sends a press to the life-limit panel or, for
 * an unlocked level, through a switch and LoadLevel to that index's scene.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectLevel : MonoBehaviour
{
    public CoinPanel coinPanle;//show coin panel / add coin panel in prefabs
    /// <summary>
    /// One entry per level index 0 to 34; Start swaps in the unlocked sprite for each unlocked
    /// level, and locked ones keep their existing sprite.
    /// </summary>
    public Image[] imgLevel;//level number true or false if not exist
    public Text[] txtLevelScore;//score of every level
    public Image imgBodyGuard;//body guard icon
    public Image imgLifeLimitPanel;//limit of level panel

    public Text txtLifeTimeDuration;//time that get from dead level panel
    public Text txtLifeTimeDurationHeart;//time about get a heart

    public Image imgtimeDurationHeartPanle;//show time about re get a heart
    public Image imgLimitBodyguard;//error that is only for body guard 5

    /// <summary>
    /// LoadTotalLifeImages writes indices 0 to 2 every time and also 0 to totalLife-1, so this
    /// needs at least three entries and at least as many as GetTotalLife can return.
    /// </summary>
    public Image[] imgTotalLife;//total heart that user has

    public Image Help;//Help panel image

    public Image TapsellErrorHandler;//Panel error of when tapsell baner has error
    public Image InternetConnectionError;//Panel error of when Internet has error

    private bool[] levelStatus = new bool[35];//status of every level
    private bool lifeLimit;//limit life has been finished true or false
    /// <summary>
    /// Starts false, so the first frame without a life limit hides the heart timer panel and
    /// redraws the hearts; nothing in this class sets it back, so that happens at most once per
    /// load of this scene.
    /// </summary>
    private bool limitFinish;//status of life limit 

    void Start()
    {
        Profile.Instance.PlayMusicMenu();

        LoadTotalLifeImages();
        // Only the presence of the key matters here: the help panel appears on the first visit,
        // and writing the key keeps it hidden on later visits.
        if (!PlayerPrefs.HasKey("hf"))
        {
            Help.gameObject.SetActive(true);
            PlayerPrefs.SetString("hf", "30");
        }

        for (int i = 0; i <= 34; i++)
        {
            if (txtLevelScore[i] != null)
            {
                txtLevelScore[i].text = Profile.Instance.GetLevelScore(i).ToString();
            }
            levelStatus[i] = Profile.Instance.GetLevelStatus(i);
            // For example an unlocked level 7 loads the sprite at SelectLevel/SelectLevel7true
            // from Resources.
            if (levelStatus[i])
            {
                imgLevel[i].sprite = Resources.Load<Sprite>(string.Format("SelectLevel/SelectLevel{0}true", i));
            }
        }
    }

    public void SubmitHelp()
    {
        Help.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets all three heart slots to the disabled sprite, then enables the first totalLife of
    /// them; for totalLife 2, slots 0 and 1 show enabled and slot 2 disabled, and the reset is what
    /// makes a lost heart show on a later call.
    /// </summary>
    private void LoadTotalLifeImages()
    {
        int totalLife = Profile.Instance.GetTotalLife();
        for(int i=0;i< 3; i++)
        {
            imgTotalLife[i].sprite = Resources.Load<Sprite>("Life\\TotalHeartDisable");
        }
        for (int i = 0; i < totalLife; i++)
        {
            imgTotalLife[i].sprite = Resources.Load<Sprite>("Life\\TotalHeartEnable");
        }
    }

    public void BuyLifeWithCoin()//buy life with coin per level
    {
        // With fewer than 1500 coins nothing happens and the limit panel stays open; otherwise the
        // coins are taken, the limit removed, and the hearts redrawn to show the restored life.
        if (coinPanle.GetCoin() >= 1500)
        {
            coinPanle.DecCoinAnimation(1500);
            imgLifeLimitPanel.gameObject.SetActive(false);
            LifeLimit.Instance.RemoveLifeLimit();
            LoadTotalLifeImages();
        }
    }


    void Update()
    {
        // While limited, both countdown texts show the same LifeResetTimer as hours, minutes and
        // seconds, so 1 h 5 min 9 s reads 01:05:09, and the heart timer panel is kept visible.
        if (CheckLifeLimit())
        {
            TimeSpan time = LifeLimit.Instance.LifeResetTimer;
            txtLifeTimeDuration.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            txtLifeTimeDurationHeart.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            imgtimeDurationHeartPanle.gameObject.SetActive(true);
        }
        else
        {
            if (!limitFinish)
            {
                limitFinish = true;
                imgtimeDurationHeartPanle.gameObject.SetActive(false);
                LoadTotalLifeImages();
            }
        }
    }

    public void Return()
    {
        SceneManager.LoadScene("Menu");
    }

    private bool CheckLifeLimit()
    {
        return LifeLimit.Instance.GetLifeLimitStatus();
    }

    public void CloseInternetConnectionErrorDialog()
    {
        InternetConnectionError.gameObject.SetActive(false);
    }

    public void CloseTapsellErrorHandlerDialog()
    {
        TapsellErrorHandler.gameObject.SetActive(false);
    }

    public void StartLevel(int index)//start any level
    {
        // Set before the limit check, so the chosen level is recorded even when the life-limit
        // panel blocks the start.
        Profile.Instance.CurrentLevel = index;
        if (LifeLimit.Instance.GetLifeLimitStatus())
        {
            // Guard indices start at 0 and asset names at 1, so guard 0 shows BodyguardAsset1.
            imgBodyGuard.sprite = Resources.Load<Sprite>(string.Format("Bodyguard\\BodyguardAsset{0}", Profile.Instance.GetCurrentGuard() + 1));
            imgLifeLimitPanel.gameObject.SetActive(true);
            lifeLimit = true;
        }
        else
        {
            if (Profile.Instance.GetLevelStatus(index))
            {
                // Indices 0 to 4 are handled here, with 0 opening Intro1 and 1 to 4 Main; every
                // higher index goes to LoadLevel.
                switch (index)
                {
                    case 0:
                        SceneManager.LoadScene("Intro1");
                        break;
                    case 1:
                        SceneManager.LoadScene("Main");
                        break;
                    case 2:
                        SceneManager.LoadScene("Main");
                        break;
                    case 3:
                        SceneManager.LoadScene("Main");
                        break;
                    case 4:
                        SceneManager.LoadScene("Main");
                        break;
                    default:
                        LoadLevel(index);
                        break;
                }
            }
        }
    }

    private void LoadLevel(int index)//load scene
    {
        // Every fourth index from 5 opens an intro scene numbered (index - 5) / 4 + 2, so 5 opens
        // Intro2 and 33 opens Intro9; 34 opens Prison and the rest Main. An index outside 5 to 34
        // matches no case and loads nothing.
        switch (index)
        {
            case 5:
                SceneManager.LoadScene("Intro2");
                break;
            case 6:
                SceneManager.LoadScene("Main");
                break;
            case 7:
                SceneManager.LoadScene("Main");
                break;
            case 8:
                SceneManager.LoadScene("Main");
                break;
            case 9:
                SceneManager.LoadScene("Intro3");
                break;
            case 10:
                bool guardStatus = false;
                // Level 10 opens only when the epn preference decrypts to the same literal that
                // Store.SelectGuard encrypts and saves on buying a bodyguard not yet owned;
                // otherwise the bodyguard limit panel is shown.
                if (PlayerPrefs.HasKey("epn"))
                {
                    if (Hashing.Decrypt(PlayerPrefs.GetString("epn"), true) == "%^YHGJDR@as124T")
                    {
                        guardStatus = true;
                        SceneManager.LoadScene("Main");
                    }
                }
                if (!guardStatus)
                {
                    imgLimitBodyguard.gameObject.SetActive(true);
                }
                break;
            case 11:
                SceneManager.LoadScene("Main");
                break;
            case 12:
                SceneManager.LoadScene("Main");
                break;
            case 13:
                SceneManager.LoadScene("Intro4");
                break;
            case 14:
                SceneManager.LoadScene("Main");
                break;
            case 15:
                SceneManager.LoadScene("Main");
                break;
            case 16:
                SceneManager.LoadScene("Main");
                break;
            case 17:
                SceneManager.LoadScene("Intro5");
                break;
            case 18:
                SceneManager.LoadScene("Main");
                break;
            case 19:
                SceneManager.LoadScene("Main");
                break;
            case 20:
                SceneManager.LoadScene("Main");
                break;
            case 21:
                SceneManager.LoadScene("Intro6");
                break;
            case 22:
                SceneManager.LoadScene("Main");
                break;
            case 23:
                SceneManager.LoadScene("Main");
                break;
            case 24:
                SceneManager.LoadScene("Main");
                break;
            case 25:
                SceneManager.LoadScene("Intro7");
                break;
            case 26:
                SceneManager.LoadScene("Main");
                break;
            case 27:
                SceneManager.LoadScene("Main");
                break;
            case 28:
                SceneManager.LoadScene("Main");
                break;
            case 29:
                SceneManager.LoadScene("Intro8");
                break;
            case 30:
                SceneManager.LoadScene("Main");
                break;
            case 31:
                SceneManager.LoadScene("Main");
                break;
            case 32:
                SceneManager.LoadScene("Main");
                break;
            case 33:
                SceneManager.LoadScene("Intro9");
                break;
            case 34:
                SceneManager.LoadScene("Prison");
                break;
        }
    }

    public void Store()
    {
        SceneManager.LoadScene("Store");
    }

    public void CloseLifeLimitPanel()
    {
        imgLifeLimitPanel.gameObject.SetActive(false);
    }

    public void CloseLimitBodyguard()
    {
        imgLimitBodyguard.gameObject.SetActive(false);
    }
}
