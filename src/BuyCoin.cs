using UnityEngine;

/// <summary>
/// The coin shop panel. Buying coins is the store's billing service, which is not part of the game's
/// scripts, so the panel only opens.
/// </summary>
public class BuyCoin : MonoBehaviour {

	public void Show() {
		gameObject.SetActive (true);
	}
}
