/*
 * Turns one text command per line into input for the engine and reads back its state. click
 * invokes a named button's onClick, and press, release and hold set keys through
 * InputSystem.SetKey. wait runs Engine.Run for some seconds, while show and tree return text
 * snapshots. Execute returns an empty string when a command has nothing to report, and a message
 * for an unknown command or a missing button. Key names pass through Key first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

/// <summary>
/// The player's side of the engine: clicks, keys and waiting, one command a line, and what is on screen.
/// </summary>
public static class Commands
{
    public static string Execute(string line)
    {
        // The line splits into at most two parts, the command and the rest, so "hold w 1.5" gives
        // "hold" and "w 1.5". A blank line leaves no parts and returns an empty string.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            case "click":
                return Click(argument);
            case "press":
                Press(argument);
                return "";
            case "release":
                Release(argument);
                return "";
            case "hold":
                string[] parts = argument.Split(' ');
                // The argument must be a key, a space and a number of seconds written with a dot,
                // since parsing uses the invariant culture.
                Hold(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture));
                return "";
            case "wait":
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                return "";
            case "show":
                return Show();
            case "tree":
                return Tree();
            case "quit":
                Application.Quit();
                return "";
            default:
                return $"unknown command: {line}";
        }
    }

    public static string Click(string name)
    {
        // Only enabled buttons match, and the first one in LiveObjects order wins when names
        // repeat, as with the three Back buttons of MainMenu.
        Button button = Engine.LiveObjects().Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled && b.name == name);
        if (button == null) return $"no button {name}";
        Engine.Frame(button.onClick.Invoke);
        return "";
    }

    static string Key(string key)
    {
        key = key.ToLowerInvariant();
        // Lower-cases the name and spells out the two symbol keys, so "=" becomes "equals" and "W"
        // becomes "w".
        return key == "=" ? "equals" : key == "-" ? "minus" : key;
    }

    public static void Press(string key)
    {
        Engine.Frame(() => InputSystem.SetKey(Key(key), true));
    }

    public static void Release(string key)
    {
        Engine.Frame(() => InputSystem.SetKey(Key(key), false));
    }

    public static void Hold(string key, float seconds)
    {
        // The key goes down at once rather than inside a frame, stays down while Engine.Run passes
        // the seconds, and is released in a frame.
        InputSystem.SetKey(Key(key), true);
        Engine.Run(seconds);
        Engine.Frame(() => InputSystem.SetKey(Key(key), false));
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>Every visible text by its object, the sounds that play, then the buttons that can be clicked.</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (GameObject go in Engine.LiveObjects())
        {
            Text text = go.GetComponent<Text>();
            TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
            // An enabled Text wins over an enabled TextMeshProUGUI on the same object. Disabled
            // ones count as empty and are not listed.
            string shown = text != null && text.enabled ? text.text : tmp != null && tmp.enabled ? tmp.text : "";
            if (shown != "") screen.AppendLine($"{PathOf(go.transform)}: {shown.Replace("\n", " | ")}");
        }
        foreach (GameObject go in Engine.LiveObjects())
        {
            AudioSource source = go.GetComponent<AudioSource>();
            if (source != null && source.isPlaying)
                screen.AppendLine($"{PathOf(go.transform)}: sound {source.clip.name}, volume {source.volume.ToString("0.00", CultureInfo.InvariantCulture)}{(source.mute ? ", muted" : "")}");
        }
        // Unlike Click, this list also names disabled buttons.
        var buttons = Engine.LiveObjects().Where(go => go.GetComponent<Button>() != null).Select(go => go.name);
        screen.AppendLine("buttons: " + string.Join(", ", buttons));
        return screen.ToString();
    }

    /// <summary>The active objects of the loaded scenes with their world positions.</summary>
    public static string Tree()
    {
        var tree = new StringBuilder();
        foreach (GameObject go in Engine.LiveObjects().Where(go => go.transform.parent == null)) Tree(go.transform, "", tree);
        return tree.ToString();
    }

    static void Tree(Transform t, string indent, StringBuilder tree)
    {
        tree.AppendLine($"{indent}{t.name} {t.position}");
        // An inactive child hides its whole subtree.
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Tree(child, indent + "  ", tree);
    }
}
