/*
 * Moves one character and shows the tools it carries. Run starts horizontal movement and sets a
 * "status" integer on the first two child Animators. Update steps the character each frame unless
 * Profile pauses it or StopCharacterStatus freezes it, and destroys it once it passes a point set
 * by the main camera's orthographic size. ShowRedTools and ShowGreenTools reveal tools in arrTools
 * by one-based index and hook each one to its CollideDetector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Character: MonoBehaviour {
   private bool stopCharacter;
    public enum Mode
    {
       Type1 = 0,
       Type2 = 1,
       Type3 = 2
    }

    private bool run=false;
    private float speed;

    public Tool[] arrTools;
    void Start() {
        foreach (Tool t in arrTools){
        }
    }

    private System.Action CheckCollide;
    private int helpToolCounter = 0;

    void Update() {
        if (Profile.Instance.Pause) {
            return;
        }
        if (stopCharacter) {
            return;
        }

        // Example: with orthographicSize 5 the left side is 10, so the character is removed once
        // x/2 + 2 exceeds 10, that is, once x passes 16.
        if ((Camera.main.orthographicSize * 2f) < this.transform.position.x / 2f + 2) {
            UnityEngine.Object.Destroy(this.gameObject);
            // Object.Destroy takes effect at the end of the frame, so the callback stored by Run
            // still runs here.
            this.CheckPosition();
        }

        if (run) {
            // The step is speed world units per rendered frame, not per second; y is kept and z is
            // forced to 0.
            this.transform.position = new Vector3(this.transform.position.x + speed, this.transform.position.y, 0);
        }
    }

    /// <summary>
    /// True makes Update return early and sets both child Animators to speed 0; false restores
    /// speed 1. Indexes 0 and 1 assume at least two Animators under this object.
    /// </summary>
    public void StopCharacterStatus(bool status) {
        this.stopCharacter = status;
        float animSpeed;
        if (status) {
            animSpeed = 0f;
        }
        else {
            animSpeed = 1f;
        }
        Animator[] anims = GetComponentsInChildren<Animator>();
        anims[0].speed = animSpeed;
        anims[1].speed = animSpeed;
    }

    /// <summary>
    /// Applies motionSpeed to both Animators but always sets the movement step to 0.05, whatever
    /// speed Run was given.
    /// </summary>
    public void ResetCharacterSpeed(float motionSpeed) {
        Animator[] anims = this.GetComponentsInChildren<Animator>();
        anims[0].speed = motionSpeed;
        anims[1].speed = motionSpeed;
        this.speed = 0.05f;
    }

    private System.Action CheckPosition;
    /// <summary>
    /// Stores the callback, sets both Animators to motionSpeed and to status 1, 2 or 3 for Type1,
    /// Type2 or Type3, then starts movement and registers the callback with this object's
    /// CollideDetector.
    /// </summary>
    public void Run(System.Action CheckPosition,Mode mode,float speed,float motionSpeed) {
        this.CheckPosition = CheckPosition;
        Animator[] anims = GetComponentsInChildren<Animator>();
        anims[0].speed = motionSpeed;
        anims[1].speed = motionSpeed;
        switch (mode) {
            case Mode.Type1:
                GetComponentsInChildren<Animator>()[0].SetInteger("status",1);
                GetComponentsInChildren<Animator>()[1].SetInteger("status", 1);
                break;
            case Mode.Type2:
                GetComponentsInChildren<Animator>()[0].SetInteger("status", 2);
                GetComponentsInChildren<Animator>()[1].SetInteger("status", 2);
                break;
            case Mode.Type3:
                GetComponentsInChildren<Animator>()[0].SetInteger("status", 3);
                GetComponentsInChildren<Animator>()[1].SetInteger("status", 3);
                break;
            default:
                break;
        }
        this.speed = speed;
        this.run = true;
        GetComponent<CollideDetector>().CheckCollideOnRun(() => { CheckPosition(); });
    }

    public void ShowRedTools(List<string> lstRedTools) {
        // A list holding only "0" means no tools. Otherwise "0" entries are removed from the
        // caller's list and the rest are one-based indexes, so "3" shows arrTools[2].
        if(lstRedTools.Count== 1 && lstRedTools[0]=="0") {
            return;
        }
        lstRedTools.RemoveAll(item=> item == "0");
        foreach (string item in lstRedTools) {
            int index = int.Parse(item);
            index = index-1;
            // Random.Range with ints excludes the upper bound, so the image is Red1 to Red7. In
            // help stage 0 it is always Red8. In stage 2 the first tool gets Red2, the second Red4
            // and every later one Red2, because helpToolCounter keeps growing.
            int itemIndex = UnityEngine.Random.Range(1, 8);
            if (Profile.Instance.HelpMode) {
                switch (Profile.Instance.HelpStage) {
                    case 0:
                        itemIndex = 8;
                        break;
                    case 2:
                        if (helpToolCounter == 1) {
                            itemIndex = 4;
                        }
                        else {
                            itemIndex = 2;
                        }
                        helpToolCounter++;
                        break;
                }
            }
            arrTools[index].SetImage("Red" + itemIndex);
            arrTools[index].IsRed = true;
            arrTools[index].Dragable = false;
            arrTools[index].gameObject.SetActive(true);
            // The lambda reads CheckCollide when the collision fires, not now, so
            // CheckRedToolsCollide may assign it after the tools are shown.
            arrTools[index].GetComponent<CollideDetector>().CheckCollideOnRun(()=> { CheckCollide(); });
        }

    }

    public void ShowGreenTools(List<string> lstGreenTools) {
        if (lstGreenTools.Count == 1 && lstGreenTools[0] == "0") {
            return;
        }
        lstGreenTools.RemoveAll(item => item == "0");
        foreach (string item in lstGreenTools) {
            int index = int.Parse(item);
            index = index - 1;
            // Range(1, 3) gives Green1 or Green2.
            int itemIndex = UnityEngine.Random.Range(1, 3);
            arrTools[index].SetImage("Green" + itemIndex);
            arrTools[index].IsRed = false;
            arrTools[index].Dragable = false;
            arrTools[index].gameObject.SetActive(true);
            // An empty but non-null callback still lets CollideDetector switch Dragable at the
            // Left and RightCollide triggers.
            arrTools[index].GetComponent<CollideDetector>().CheckCollideOnRun(()=> { });
        }

    }

    public void CheckRedToolsCollide(System.Action Checker) {
        this.CheckCollide = Checker;
    }

    void OnCollisionEnter2D(Collision2D col) {
    }

    public void Stop() {
        run = false;
    }

    public void DestroyCharacter() {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void DoToolsDragable() {
        foreach(Tool t in arrTools) {
            t.Dragable = true;
        }
    }

}
