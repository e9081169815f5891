/*
 * Runs two callbacks for the object it sits on. The throw checker fires on mouse release over
 * colliders named Right2 or Left2, or on entering the Up, Down, Left or Right triggers. The run
 * checker, once set, controls tool dragging at the Left and RightCollide triggers.
 */
using System;
using System.Linq;
using UnityEngine;

public class CollideDetector : MonoBehaviour {

    public bool IsDragable {
        get;
        set;
    }

    void Start() {

    }
    private System.Action CheckerOnThrow;

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonUp(0)) {
            // A zero-length ray at this position returns every collider under it, and the checker
            // runs once for each matching hit.
            foreach (RaycastHit2D item 
                in Physics2D.RaycastAll(this.transform.position, Vector2.zero, 0f).Where
                (item=> item.collider.name == "Right2" || item.collider.name == "Left2")) {
                if (CheckerOnThrow != null) {
                    CheckerOnThrow();
                }
            }
        }
    }

    public void CheckCollideOnThrow(Action Checker) {
        CheckerOnThrow = Checker;
    }

    public void DisableCheckCollide() {
        CheckerOnThrow = null;
    }

    private System.Action CheckOnRun;
    public void CheckCollideOnRun(System.Action Checker) {
        CheckOnRun = Checker;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if (CheckerOnThrow != null) {
            if (collision.name == "Up" || collision.name == "Down" || collision.name == "Left" || collision.name == "Right") {
                CheckerOnThrow();
            }
        }

        if(CheckOnRun != null) {
            Tool t = GetComponent<Tool>();
            if(collision.name == "Left") {
                if(t != null && !Profile.Instance.HelpMode) {
                    t.Dragable = true;
                }

                // IsDragable is set for any object whose name does not start with "Character".
                if (!this.gameObject.name.StartsWith("Character")) {
                    this.IsDragable = true;
                }
            }
            if(collision.name == "RightCollide") {
                if (t != null) {

                    if (!t.IsRed) {
                        t.Dragable = false;
                    } 

                    // Exit is set before the callback, so a red tool reports reaching RightCollide
                    // only once, and never while it is being thrown or dragged.
                    if (t.IsRed && !t.Exit && !t.Throwing && !t.inDrag) {
                        t.Exit = true;
                        t.Dragable = false;
                        CheckOnRun();
                    }
                }

            }
        }
    }

}
