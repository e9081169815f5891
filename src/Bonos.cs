/*
 * Moves a bonus right by a fixed step each frame while running; a press on its collider calls the
 * catch callback, and moving past the right edge does not. Either way Leave calls the exit
 * callback and destroys the object, so Exit must be called before the bonus leaves.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// A bonus that crosses the screen. Pressing on it catches it; leaving the screen lets it go.
/// </summary>
public class Bonos : MonoBehaviour {
    private System.Action onCatch;
    private System.Action onExit;
    private float speed;
    private bool run;

    public void Run(System.Action onCatch, BonosTypes type, float speed) {
        this.onCatch = onCatch;
        this.speed = speed;
        this.run = true;
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format(@"Bonos\{0}", type));
    }

    public void Exit(System.Action onExit) {
        this.onExit = onExit;
    }

    /// <summary>
    /// Passing false freezes movement and ignores presses until true is passed again.
    /// </summary>
    public void StopBonos(bool run) {
        this.run = run;
    }

    void Update() {
        if (!run) {
            return;
        }
        // Speed is added once per frame, not scaled by Time.deltaTime.
        this.transform.position = new Vector3(this.transform.position.x + speed, this.transform.position.y, this.transform.position.z);

        if (Input.GetMouseButtonDown(0) && Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f)
            .Any(hit => hit.collider.gameObject == this.gameObject)) {
            onCatch();
            Leave();
        }
        // As far right as a character goes.
        else if ((Camera.main.orthographicSize * 2f) < this.transform.position.x / 2f + 2) {
            Leave();
        }
    }

    private void Leave() {
        onExit();
        Destroy(this.gameObject);
    }
}
