/*
 * Tracks three cooldowns: the menu gift for one hour, and the buy-coin gift and the spin for
 * twelve hours each. Access is through the Instance singleton set in Awake, and the object is kept
 * across scenes. Each Set call stores the local start time in PlayerPrefs under G1, B1 or S1, the
 * last one through Hashing.Encrypt. Start restores stored times, and Update recomputes the
 * remaining time each frame, clearing the flag and the key once it reaches zero.
 */
using UnityEngine;

public class GiftTimer : MonoBehaviour {
	/// <summary>
	/// Instance.
	/// </summary>
	private static GiftTimer _instance;
	public static GiftTimer Instance {
		get{ return _instance; }
	}
	/// <summary>
	/// Indicate If Menu gift is limited.
	/// </summary>
	private bool menuGiftLimited = false;

	/// <summary>
	/// Indicate If Buy Coin gift is limited.
	/// </summary>
	private bool buyCoinGiftLimited = false;

    /// <summary>
    /// Indicate if Spin is limited
    /// </summary>
    private bool spinLimited = false;

    public bool MenuGiftLimited {
		get{ return menuGiftLimited; }
		set{ menuGiftLimited = value; }
	}

	public bool BuyCoinGiftLimited {
		get{ return buyCoinGiftLimited; }
		set{ buyCoinGiftLimited = value; }
	}

    public bool SpinLimited {
        get { return spinLimited; }
        set { spinLimited = value; }
    }

    /// <summary>
    /// Holds the limit minus the time elapsed since the start; it is kept current only while the
    /// matching flag is true.
    /// </summary>
    private System.TimeSpan menuGiftTimer;
	public System.TimeSpan MenuGiftTimer {
		get{ return menuGiftTimer; }
		set{ menuGiftTimer = value; }
	}

	private System.TimeSpan buyCoinGiftTimer;
	public System.TimeSpan BuyCoinGiftTimer {
		get{ return buyCoinGiftTimer; }
		set{ buyCoinGiftTimer = value; }
	}

    private System.TimeSpan spinTimer;
    public System.TimeSpan SpinTimer {
        get { return spinTimer; }
        set { spinTimer = value; }
    }

    private System.TimeSpan menuTimeLimit = System.TimeSpan.Parse("01:00:00");

    private System.TimeSpan buyCoinTimeLimit = System.TimeSpan.Parse("12:00:00");

    private System.TimeSpan spinTimeLimit = System.TimeSpan.Parse("12:00:00");

	private System.DateTime menuStartTime;
	private System.DateTime buyCoinStartTime;
    private System.DateTime spinStartTime;
    void Awake() {
		_instance = this;
	}

	public void SetMenuGiftLimit() {
		menuGiftLimited = true;
		menuStartTime = System.DateTime.Now;
		// Invariant culture keeps the stored text parseable by DateTime.Parse in Start whatever
		// the device locale; the value is local time from DateTime.Now.
		PlayerPrefs.SetString ("G1", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public void SetBuyCoinGiftLimit() {
		buyCoinGiftLimited = true;
		buyCoinStartTime = System.DateTime.Now;
		PlayerPrefs.SetString ("B1", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

    public void SetSpinLimited() {
        spinLimited = true;
        spinStartTime = System.DateTime.Now;
        PlayerPrefs.SetString("S1", Hashing.Encrypt(System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture),true));
    }

    /// <summary>
    /// Clears the spin limit at once; unlike expiry in Start and Update, it leaves the "shd" key in
    /// place.
    /// </summary>
    public void RemoveSpinLimited() {
        spinLimited = false;
        PlayerPrefs.DeleteKey("S1");
    }

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (this.gameObject);
		if (PlayerPrefs.HasKey ("G1")) {
			menuStartTime = System.DateTime.Parse (PlayerPrefs.GetString ("G1"), System.Globalization.CultureInfo.InvariantCulture);
			// Example: a menu start stored 20 minutes ago leaves 40 minutes; one stored 2 hours
			// ago gives a negative span, so the flag is false and the key is deleted.
			System.TimeSpan dif = System.DateTime.Now - menuStartTime;
			menuGiftTimer = menuTimeLimit - dif;
			if (menuGiftTimer.TotalSeconds > 0) {
				menuGiftLimited = true;
			} else {
				menuGiftLimited = false;
				PlayerPrefs.DeleteKey ("G1");
			}
		}
		if (PlayerPrefs.HasKey ("B1")) {
			buyCoinStartTime = System.DateTime.Parse (PlayerPrefs.GetString ("B1"), System.Globalization.CultureInfo.InvariantCulture);
			System.TimeSpan dif = System.DateTime.Now - buyCoinStartTime;
			buyCoinGiftTimer = buyCoinTimeLimit - dif;
			if (buyCoinGiftTimer.TotalSeconds > 0) {
				buyCoinGiftLimited = true;
			} else {
				buyCoinGiftLimited = false;
				PlayerPrefs.DeleteKey ("B1");
			}
		}
        if (PlayerPrefs.HasKey("S1")) {
            // S1 is decrypted before parsing; text that does not parse as a date makes
            // DateTime.Parse throw.
            spinStartTime = System.DateTime.Parse(Hashing.Decrypt(PlayerPrefs.GetString("S1"),true), System.Globalization.CultureInfo.InvariantCulture);
            System.TimeSpan dif = System.DateTime.Now - spinStartTime;
            SpinTimer = buyCoinTimeLimit - dif;
            if (SpinTimer.TotalSeconds > 0) {
                spinLimited = true;
            } else {
                spinLimited =false;
                PlayerPrefs.DeleteKey("S1");
                PlayerPrefs.DeleteKey("shd");
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		// Runs while a limit is active, so the public timers hold a fresh countdown for display.
		if (menuGiftLimited) {
			System.TimeSpan dif = System.DateTime.Now - menuStartTime;
			menuGiftTimer = menuTimeLimit - dif;
			if (menuGiftTimer.TotalSeconds <= 0) {
				menuGiftLimited = false;
				PlayerPrefs.DeleteKey ("G1");
			}
		}
		if (buyCoinGiftLimited) {
			System.TimeSpan dif = System.DateTime.Now - buyCoinStartTime;
			buyCoinGiftTimer = buyCoinTimeLimit - dif;
			if (buyCoinGiftTimer.TotalSeconds <= 0) {
				buyCoinGiftLimited = false;
				PlayerPrefs.DeleteKey ("B1");
			}
		}
        if(spinLimited) {
            System.TimeSpan dif = System.DateTime.Now - spinStartTime;
            SpinTimer = spinTimeLimit - dif;
            if (SpinTimer.TotalSeconds <= 0) {
                spinLimited = false;
                PlayerPrefs.DeleteKey("S1");
                PlayerPrefs.DeleteKey("shd");
            }
        }
	}
}
