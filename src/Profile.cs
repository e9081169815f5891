/*
 * Every script reaches the single Profile through Instance, which Awake sets, so Instance is null
 * until the Splash scene's Profile has woken. Saved values are ints stored as text under short
 * keys. They are encrypted by Hashing on write, then decrypted and parsed on read, and a key never
 * written yields the caller's default.
 */
using UnityEngine;

/// <summary>
/// The game's lasting state, made in the first scene and kept across scenes. Pause, help mode and
/// the current level live in memory; scores, unlocks, lives and guards are saved through Hashing.
/// </summary>
public class Profile : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the most recently woken Profile is the one returned.
    /// </summary>
    private static Profile _instance;
    public static Profile Instance
    {
        get { return _instance; }
    }

    public AudioSource musicMenu;

    public bool Pause { get; set; }
    public bool HelpMode { get; set; }
    public int HelpStage { get; set; }
    public int CurrentLevel { get; set; }

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void SetCurrentLevel(int level)
    {
        CurrentLevel = level;
    }

    public void PlayMusicMenu()
    {
        if (!musicMenu.isPlaying)
        {
            musicMenu.Play();
        }
    }

    public void StopMusicMenu()
    {
        musicMenu.Stop();
    }

    public int GetLevelScore(int level)
    {
        // Keys embed the level, so level 5 keeps its score under lp5 and its unlock under ls5.
        return GetValue(string.Format("lp{0}", level), 0);
    }

    public void SetLevelScore(int level, int score)
    {
        SetValue(string.Format("lp{0}", level), score);
    }

    // Level 0 is always open.
    public bool GetLevelStatus(int level)
    {
        return level == 0 || GetValue(string.Format("ls{0}", level), 0) == 1;
    }

    public void SetLevelStatus(int level, bool status)
    {
        SetValue(string.Format("ls{0}", level), status ? 1 : 0);
    }

    public int GetTotalLife()
    {
        // A new player has 3 lives until the key is first written.
        return GetValue("tl", 3);
    }

    public void SetTotalLife(int totalLife)
    {
        SetValue("tl", totalLife);
    }

    // Guard 0 is always owned.
    public bool GetGuardStatus(int guard)
    {
        return guard == 0 || GetValue(string.Format("gs{0}", guard), 0) == 1;
    }

    public void SetGuardStatusEnable(int guard)
    {
        SetValue(string.Format("gs{0}", guard), 1);
    }

    public int GetCurrentGuard()
    {
        return GetValue("cg", 0);
    }

    public void SetCurrentGuard(int guard)
    {
        SetValue("cg", guard);
    }

    private int GetValue(string key, int defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        // A stored string that does not decrypt to an int makes int.Parse throw instead of
        // yielding the default.
        return int.Parse(Hashing.Decrypt(PlayerPrefs.GetString(key), true));
    }

    private void SetValue(string key, int value)
    {
        PlayerPrefs.SetString(key, Hashing.Encrypt(value.ToString(), true));
    }
}
