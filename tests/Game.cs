using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as play/ starts it, in a fresh working directory, driven by typed commands.
/// </summary>
public class Game
{
    public readonly StringWriter Output = new StringWriter();

    public Game()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Directory.SetCurrentDirectory(folder);
        Console.SetOut(Output);
        Restart();
    }

    // A second run of the game: what the first one saved is read again.
    public void Restart()
    {
        Engine.Reset();
        Program.Start();
    }

    // Runs the steps with the device set to a region's number and date formats.
    public static void InRegion(string culture, Action steps)
    {
        CultureInfo device = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo(culture);
        try
        {
            steps();
        }
        finally
        {
            CultureInfo.CurrentCulture = device;
        }
    }

    public Game Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Execute(line);
        }
        return this;
    }

    public GameObject Find(string name)
    {
        return Engine.Objects.First(o => o.name == name);
    }

    public string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    public string Sprite(string name)
    {
        GameObject g = Find(name);
        return (g.GetComponent<Image>() != null ? g.GetComponent<Image>().sprite : g.GetComponent<SpriteRenderer>().sprite).name;
    }

    public bool Shown(string name)
    {
        return Engine.Objects.Any(o => o.name == name && o.activeInHierarchy);
    }

    public T Get<T>()
    {
        return Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    }

    // The scene loaded last.
    public string Scene
    {
        get { return Output.ToString().Split('\n').Last(line => line.StartsWith("Scene ")).Substring(6).Trim(); }
    }

    public int Coins
    {
        get { return Get<CoinPanel>().GetCoin(); }
    }
}
