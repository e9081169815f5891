/*
 * Shows coin-fly images: the center image hides itself after three seconds through Invoke, while
 * the up image stays until HideCoinFly hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinFly : MonoBehaviour {
	public Image coinFlyUp;
	public Image coinFlyCenter;

	public void ShowCenterCoinFly() {
		coinFlyCenter.gameObject.SetActive (true);
		Invoke ("HideCoinFly",3f);
	}

	public void ShowUpCoinFly() {
		coinFlyUp.gameObject.SetActive (true);

	}

	private void HideCoinFly() {
		coinFlyCenter.gameObject.SetActive (false);
		coinFlyUp.gameObject.SetActive (false);
	}

}
