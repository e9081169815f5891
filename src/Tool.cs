using UnityEngine;

/// <summary>
/// A tool slot of a character. Red tools are forbidden and must be dragged off; green ones are
/// harmless.
/// </summary>
public class Tool : MonoBehaviour {
    public bool IsRed;
    public bool Dragable;
    public bool Exit;
    public bool Throwing;
    public bool inDrag;

    public void SetImage(string name) {
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format(@"Tools\{0}", name));
    }
}
