using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the first scene, Splash, then runs one typed command a line from standard
/// input until quit or its end.
/// </summary>
public static class Program
{
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Splash");
        Commands.Frames(1);
    }

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Execute(line))
        {
        }
        PlayerPrefs.Save();
    }
}
