/*
 * Shows a high score that is the sum of ten stored slots, lp0 to lp9, each decrypted and parsed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScorePanel : MonoBehaviour {

	public Text txtHighScore;
	public int HighScore {
		get;
		set;
	}
	// Use this for initialization
	void Start () {
		int highscore = GetHighScore ();
		txtHighScore.text = highscore.ToString ();
		HighScore = highscore;
	}
	
	public int GetHighScore() {
		int highscore = 0;
		// Missing slots add 0. Example: lp0 = 120 and lp3 = 80 give 200.
		for (int i = 0; i < 10; i++) {
			if (!PlayerPrefs.HasKey (string.Format ("lp{0}", i))) {
				highscore +=0;
			} else {
				string sc = Hashing.Decrypt (PlayerPrefs.GetString (string.Format ("lp{0}", i)), true);
				highscore += int.Parse(sc);
			}
		}
		return highscore;
	}
}
