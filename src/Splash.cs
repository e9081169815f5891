/*
 * Shows the splash screen for about two seconds, adding frame time in Update and then loading the
 * Menu scene, while Start subscribes to Firebase Messaging so each received token or message is
 * written to the Unity log.
 */
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    private float timer;//2 second

    void Start()
    {
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 2)
        {
            SceneManager.LoadScene("Menu");
        }
    }

    public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        UnityEngine.Debug.Log("Recieved Token: " + token.Token);
    }
    public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
        UnityEngine.Debug.Log("Recieved Message From: " + e.Message);
    }

}
