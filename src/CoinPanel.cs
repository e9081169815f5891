/*
 * Keeps the coin total in memory and in PlayerPrefs under "tvl16", passed through Hashing.Encrypt,
 * and mirrors it in txtCoin. The animated variants change the total at once, then Update counts
 * the shown number toward it over 100 steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinPanel : MonoBehaviour {

	Animator anim;
	public Text txtCoin;
	public BuyCoin buyCoinPanel;
	private int coin;

	void Start() {
		anim = GetComponent<Animator> ();

		if (PlayerPrefs.HasKey ("tvl16")) {
			coin = GetCoin ();
		} else {
			coin = 0;
		}

		txtCoin.text = coin.ToString ();
	}

	private int oldCoin=0;
	private bool startCounter = false;
	private float timer;
	private int counter = 0;
	private int addedCoin;
	private bool addCoin=true;


	// Update is called once per frame
	void Update () {
		
		if (startCounter) {
			timer += Time.deltaTime;
			// At most one step runs per frame because the timer resets after each, so a count
			// lasts at least 100 frames.
			if (timer >= 0.005f) {
				if (addCoin) {
					ShowAddCounterAnimation ();
				} else {
					ShowDecCounterAnimation ();
				}
				timer = 0f;
			}
		}
	}

	public void AddCoin(int _coin) {
		coin += _coin;
		txtCoin.text = coin.ToString ();
		PlayerPrefs.SetString ("tvl16", Hashing.Encrypt (coin.ToString (), true));
	}

	public void DecCoin(int _coin) {
		coin -= _coin;
		txtCoin.text = coin.ToString ();
		PlayerPrefs.SetString ("tvl16", Hashing.Encrypt (coin.ToString (), true));
	}

	public void BuyCoinPanelShow() {
		buyCoinPanel.Show ();
	}
		
	/// <summary>
	/// Returns 0 when the key is missing or decrypts to an empty string; any other non-numeric text
	/// makes int.Parse throw.
	/// </summary>
	public int GetCoin() {
		if (PlayerPrefs.HasKey ("tvl16")) {
			string getCoin = Hashing.Decrypt (PlayerPrefs.GetString ("tvl16"), true);
			if (string.IsNullOrEmpty (getCoin)) {
				return 0;
			}
			return int.Parse(getCoin);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Only refreshes the label from storage; the in-memory coin field is not changed.
	/// </summary>
	public void ResetCoin() {
		if (PlayerPrefs.HasKey ("tvl16")) {
			string getCoin = Hashing.Decrypt (PlayerPrefs.GetString ("tvl16"), true);
			if (string.IsNullOrEmpty (getCoin)) {
				txtCoin.text ="0";
			} else {
				txtCoin.text = getCoin;
			}
		} else {
			txtCoin.text ="0";
		}

	}

	public void SetCoin(int _coin) {
		PlayerPrefs.SetString ("tvl16", Hashing.Encrypt (_coin.ToString (), true));
		coin = _coin;
		txtCoin.text = _coin.ToString();
	}

	public void ShowAddCounterAnimation() {
		counter += 1;
		// Uses integer arithmetic. Example: after adding 50 to reach 150, step 1 shows 150 -
		// 50*99/100 = 101, and step 100 shows 150.
		oldCoin = coin - addedCoin * (100 - counter) / 100;
		txtCoin.text = oldCoin.ToString();
		PlayerPrefs.SetString ("tvl16", Hashing.Encrypt (coin.ToString (), true));
		if (counter == 100) {
			counter = 0;
			startCounter = false;
			txtCoin.text = coin.ToString();
		}
	}

	private void ShowDecCounterAnimation() {
		counter += 1;
		oldCoin = coin + addedCoin * (100 - counter) / 100;
		txtCoin.text = oldCoin.ToString();
		PlayerPrefs.SetString ("tvl16", Hashing.Encrypt (coin.ToString (), true));
		if (counter == 100) {
			counter = 0;
			startCounter = false;
			txtCoin.text = coin.ToString();
		}
	}

	public void AddCoinAnimation(int _coin) {
		// A zero amount is ignored, so no empty count starts.
		if (_coin == 0) {
			return;
		}
		oldCoin = coin;
		addedCoin = _coin;
		coin = coin + _coin;
		addCoin = true;
		startCounter = true;
	}

	public void DecCoinAnimation(int _coin) {
		if (_coin == 0) {
			return;
		}
		oldCoin = coin;
		addedCoin = _coin;
		coin = coin - _coin;
		addCoin = false;
		startCounter = true;
	}

}
