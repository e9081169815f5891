/*
 * Puts the score, as text, into the assigned txtScore label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePanel : MonoBehaviour {
	public Text txtScore;

	public void SetScore(int score) {
		txtScore.text = score.ToString ();
	}
}
