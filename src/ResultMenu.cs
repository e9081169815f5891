using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's end or game over panel. Main fills its texts before it shows it.
/// </summary>
public class ResultMenu : MonoBehaviour {
	public Text txtScore;
	public Text txtHighScore;
	public Text txtCoin;
}
