/*
 * Stops the menu music on start; Return marks the level after Profile's current one with status
 * true and loads SelectLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    // Start is called before the first frame update
    void Start() {
        Profile.Instance.StopMusicMenu();        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void Return() {
        Profile.Instance.SetLevelStatus(Profile.Instance.CurrentLevel+1,true);
        SceneManager.LoadScene("SelectLevel");
    }
}
