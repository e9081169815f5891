/*
 * Wraps the Tapsell Plus rewarded video flow behind one static instance that is kept across scene
 * loads: Request stores the caller's callbacks and zone, asks for an ad, and shows it as soon as
 * it is ready. Show reports the outcome through OnDone and failures through OnError.
 */
using TapsellPlusSDK;
using UnityEngine;

public class TapsellHelper : MonoBehaviour
{
    public static TapsellHelper instance;//create instance

    private System.Action<bool> OnDone;
    private System.Action OnError;

    private const string TapsellPlusKey = "YOUR_TAPSELL_PLUS_KEY";//tapsell key for video ads
    private string ZONE_ID = "";

    /// <summary>
    /// Cleared when the ad opens and set true only by the reward callback, so the value passed to
    /// OnDone on close tells whether the video earned its reward.
    /// </summary>
    private bool rewardPass;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        TapsellPlus.initialize(TapsellPlusKey);
        DontDestroyOnLoad(this);
    }

    public void Request(string zoneID, System.Action<bool> Done, System.Action Error)//request add zone id  tapsell dirctor site
    {
        OnDone = Done;
        OnError = Error;

        ZONE_ID = zoneID;

        TapsellPlus.requestRewardedVideo(ZONE_ID,
           zoneId => {
               Debug.Log("on response " + zoneId);
               Show();
           },
           error => {
               rewardPass = false;
               OnError();//error calback
               Debug.Log("Error " + error.message);
           }
        );
    }

    public void Show()
    {
        Debug.Log("ShowMethod:" + ZONE_ID);
        TapsellPlus.showAd(ZONE_ID,
           zoneId => { Debug.Log("onOpenAd " + zoneId); rewardPass = false;},
           zoneId => { Debug.Log("onCloseAd " + zoneId);  OnDone(rewardPass);},
           zoneId => { Debug.Log("onReward " + zoneId); rewardPass = true; OnDone(rewardPass); },
           error => { Debug.Log("onError " + error.message); rewardPass = false; OnError();});
    }
}
