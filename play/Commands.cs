/*
 * Turns each typed line into engine input. Execute splits off the command word, acts on it, then
 * advances the game through Frames so that scripts react before the next line. Taps and drags
 * reach Input as a press, moves and a release, with one frame after each. The press command
 * reaches a component member by reflection, and show prints the live object tree. A failure inside
 * a command is printed rather than thrown, and only quit makes Execute return false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The typed commands that stand in for the touch screen: wait, tap, drag, press, type, load, push,
/// show and quit. PlayerPrefs are saved after each.
/// </summary>
public static class Commands
{
    // Runs frames; when the last one loads a scene, one more lets the new scene start.
    public static void Frames(int count)
    {
        // Only the last Engine.Frame result counts, and a count of 0 or less runs no frame at all.
        bool loaded = false;
        for (int i = 0; i < count; i++)
        {
            loaded = Engine.Frame();
        }
        if (loaded)
        {
            Engine.Frame();
        }
    }

    public static bool Execute(string line)
    {
        // A run of spaces counts as one separator, but tabs do not split words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line returns before the save below and keeps the session going.
            return true;
        }
        // Inner spacing survives, so "type  big  box" gives "big  box".
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // With a FrameLength of 0.02, wait 0.5 runs 25 frames, and a negative wait
                    // runs none.
                    Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameLength));
                    break;
                case "tap":
                case "drag":
                    // There is one move and one frame for each further x y pair, and a lone
                    // trailing number is ignored, so drag 1 2 3 4 5 moves once, to (3, 4).
                    Input.Press(Point(words, 1));
                    Frames(1);
                    for (int i = 3; i + 1 < words.Length; i += 2)
                    {
                        Input.Move(Point(words, i));
                        Frames(1);
                    }
                    Input.Release();
                    Frames(1);
                    break;
                case "press":
                    Press(words[1], words.Skip(2).ToArray());
                    Frames(1);
                    break;
                case "type":
                    // Fills the first InputField on an object active in its hierarchy; when there
                    // is none, First throws and the catch reports it.
                    Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<InputField>()).First(f => f != null).text = rest;
                    Frames(1);
                    break;
                case "load":
                    SceneManager.LoadScene(rest);
                    Frames(1);
                    break;
                case "push":
                    FirebaseMessaging.Deliver(rest);
                    break;
                case "show":
                    foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null).ToList())
                    {
                        Show(root.transform, "");
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke wraps the called method's exception in a
            // TargetInvocationException, so the inner message is the one printed.
            Console.WriteLine("cannot " + line + ": " + (e.InnerException ?? e).Message);
        }
        PlayerPrefs.Save();
        return true;
    }

    private static Vector3 Point(string[] words, int index)
    {
        return new Vector3(float.Parse(words[index], CultureInfo.InvariantCulture), float.Parse(words[index + 1], CultureInfo.InvariantCulture));
    }

    // A button of the screen: calls the public method, or sets the property, of the scene's
    // component of that type.
    private static void Press(string target, string[] args)
    {
        string[] names = target.Split('.');
        // OrderBy is stable, so matches on objects active in the hierarchy come first in
        // Engine.Objects order, yet a component on a hidden panel is still found when no active
        // one matches.
        MonoBehaviour component = Engine.Objects.OrderBy(o => o.activeInHierarchy ? 0 : 1)
            .SelectMany(o => o.GetComponents<MonoBehaviour>()).First(c => c.GetType().Name == names[0]);
        // A public property wins over a method of the same name and takes the first argument, so
        // press Profile.CurrentLevel 3 sets CurrentLevel to the int 3.
        PropertyInfo property = component.GetType().GetProperty(names[1]);
        if (property != null)
        {
            property.SetValue(component, Convert.ChangeType(args[0], property.PropertyType, CultureInfo.InvariantCulture));
            return;
        }
        // Otherwise the first public method of that name is used whose required parameters are all
        // covered and whose parameter count is not exceeded.
        MethodInfo method = component.GetType().GetMethods().First(m => m.Name == names[1]
            && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
        // Missing trailing arguments take their defaults, so a method (int a, bool b = true) given
        // the single word 7 is called with 7 and true.
        object[] values = method.GetParameters()
            .Select((p, i) => i < args.Length ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        method.Invoke(component, values);
    }

    // An active object a line: its name, its position where it has a collider or a sprite, and its
    // text, sprite, input or playing sound.
    private static void Show(Transform transform, string indent)
    {
        GameObject g = transform.gameObject;
        // Returning here skips the whole subtree, so a hidden object's children are never printed.
        if (!g.activeSelf)
        {
            return;
        }
        var line = new StringBuilder(indent + g.name);
        SpriteRenderer renderer = g.GetComponent<SpriteRenderer>();
        if (g.GetComponent<Collider2D>() != null || renderer != null)
        {
            line.Append(" " + transform.position);
        }
        // An Image's sprite is shown only on objects that have no SpriteRenderer.
        Sprite sprite = renderer != null ? renderer.sprite : g.GetComponent<Image>() != null ? g.GetComponent<Image>().sprite : null;
        if (sprite != null)
        {
            line.Append(" sprite " + sprite.name);
        }
        if (g.GetComponent<Text>() != null)
        {
            line.Append(" text \"" + g.GetComponent<Text>().text + "\"");
        }
        if (g.GetComponent<InputField>() != null)
        {
            line.Append(" input \"" + g.GetComponent<InputField>().text + "\"");
        }
        AudioSource sound = g.GetComponent<AudioSource>();
        if (sound != null && sound.isPlaying)
        {
            line.Append(" playing " + sound.clip.name);
        }
        Console.WriteLine(line);
        foreach (Transform child in transform)
        {
            Show(child, indent + "  ");
        }
    }
}
