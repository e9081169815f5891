using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps the play lock that starts when all lives are gone. The instance survives scene loads, and
/// the start time and the lock's length are kept in PlayerPrefs under "st1" and "lt1".
/// </summary>
public class LifeLimit : MonoBehaviour
{
    public DateTime StartTime { get; set; }
    public TimeSpan TimeLimit { get; set; }
    public TimeSpan LifeResetTimer;
    private bool isLifeLimited;
    private static LifeLimit _instance;
    public static LifeLimit Instance
    {
        get
        {
            return _instance;
        }
    }
    private void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// Guard 1 to 4 gives a 30, 20, 15 or 10 minute lock. Any other value leaves TimeLimit
    /// unchanged.
    /// </summary>
    public void SetStartTime(int guard)
    {
        switch (guard)
        {
            case 1:
                TimeLimit = TimeSpan.Parse("00:30:00");
                break;
            case 2:
                TimeLimit = TimeSpan.Parse("00:20:00");
                break;
            case 3:
                TimeLimit = TimeSpan.Parse("00:15:00");
                break;
            case 4:
                TimeLimit = TimeSpan.Parse("00:10:00");
                break;
        }
        isLifeLimited = true;
        StartTime = DateTime.Now;
        // Written and read back in the invariant culture's format, so a change of the device's
        // region between runs keeps it readable.
        PlayerPrefs.SetString("st1", DateTime.Now.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetString("lt1", TimeLimit.ToString());
    }
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        if (PlayerPrefs.HasKey("lt1"))
        {
            TimeLimit = TimeSpan.Parse(PlayerPrefs.GetString("lt1"), CultureInfo.InvariantCulture);
        }
        isLifeLimited = GetLifeLimitStatus();
    }
    private void Update()
    {
        if (isLifeLimited)
        {
            TimeSpan activeTime = DateTime.Now - StartTime;

            // Time left, e.g. a 20 minute limit with 5 minutes elapsed leaves 15 minutes.
            LifeResetTimer = TimeLimit - activeTime;
            if (LifeResetTimer.TotalSeconds <= 0)
            {
                isLifeLimited = false;
                RemoveLifeLimit();
            }
        }
    }
    public bool GetLifeLimitStatus()
    {
        if (PlayerPrefs.HasKey("st1"))
        {
            StartTime = DateTime.Parse(PlayerPrefs.GetString("st1"), CultureInfo.InvariantCulture);
            TimeSpan activeTime = DateTime.Now - StartTime;
            LifeResetTimer = TimeLimit - activeTime;

            if (LifeResetTimer.TotalSeconds > 0)
            {
                return true;
            }
            else
            {
                RemoveLifeLimit();
                return false;
            }
        }
        return false;
    }
    public void RemoveLifeLimit()
    {
        // Ending the lock also resets total lives to 3.
        PlayerPrefs.DeleteKey("st1");
        Profile.Instance.SetTotalLife(3);
    }
}
