// The host's part, as the Unity player would do it: loads the scenes that Scenes.cs builds, turns typed lines
// into frames of input and prints what the screen shows after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// These are the axis names a frame line may set as NAME=VALUE; any other name before the '='
    /// makes the whole line unreadable.
    /// </summary>
    static readonly string[] Axes = { "Horizontal", "Vertical", "HorizontalP2", "VerticalP2", "G2HorizontalP1", "G2VerticalP1", "G2HorizontalP2", "G2VerticalP2", "L2", "R2", "G2L2", "G2R2" };
    /// <summary>
    /// These are the names a frame line may press; Escape and JoystickButton7 are also KeyCode
    /// names, because Input.GetKeyDown looks up key.ToString() in the same set.
    /// </summary>
    static readonly string[] Buttons = { "kL2", "kR2", "L1", "R1", "G2L1", "G2R1", "Escape", "JoystickButton7" };

    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        Print();
        string line;
        // The loop stops when the game quits, since Application.Quit clears isPlaying, or when
        // standard input ends.
        while (EditorApplication.isPlaying && (line = Console.ReadLine()) != null)
        {
            Handle(line);
        }
    }

    /// <summary>Runs one typed line and prints the screen: for frames, as the last one is drawn. A line it can't
    /// read is answered so, and nothing runs.</summary>
    public static bool Handle(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // submit presses the selected button without running a frame; with nothing selected it
        // only prints.
        if (words.Length == 1 && words[0] == "submit")
        {
            EventSystem.current.currentSelectedGameObject?.GetComponent<Button>()?.onClick.Invoke();
            Print();
            return true;
        }
        // click NAME selects an active object that has a Button and presses it, while a bare click
        // clears the selection. GameObject.Find skips inactive objects, so naming a hidden button
        // is unreadable.
        if (words.Length is 1 or 2 && words[0] == "click")
        {
            GameObject clicked = words.Length == 2 ? GameObject.Find(words[1]) : null;
            if (words.Length == 2 && clicked?.GetComponent<Button>() == null)
            {
                return Unreadable(line);
            }
            EventSystem.current.SetSelectedGameObject(clicked);
            clicked?.GetComponent<Button>().onClick.Invoke();
            Print();
            return true;
        }
        // A frame line must start with a whole count of at least 1, so "0" or "-2" is unreadable.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames) || frames < 1)
        {
            return Unreadable(line);
        }
        var axes = new Dictionary<string, float>();
        var down = new List<string>();
        // Every word is checked before any input is set, so an unreadable line leaves Input
        // untouched. A repeated axis keeps its last value, and values parse with the invariant
        // culture, so 0.5 is written with a dot.
        foreach (string word in words.Skip(1))
        {
            string[] pair = word.Split('=');
            if (pair.Length == 2 && Axes.Contains(pair[0]) && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                axes[pair[0]] = value;
            }
            else if (Buttons.Contains(word))
            {
                down.Add(word);
            }
            else
            {
                return Unreadable(line);
            }
        }
        foreach (var axis in axes)
        {
            Input.axes[axis.Key] = axis.Value;
        }
        Input.down.UnionWith(down);
        // Axes stay set for all N frames, but down is cleared after each frame, so buttons are
        // down only in the first one. For example, "30 Horizontal=1 L1" pushes right for 30 frames
        // and presses L1 once. The loop stops early if a frame quits the game.
        for (int frame = 0; frame < frames && EditorApplication.isPlaying; frame++)
        {
            // Print runs inside the last frame at its draw step, after Update and coroutines but
            // before that frame's destroys and scene load. A scene load started in that frame
            // therefore shows on the next line's print.
            Engine.render = frame == frames - 1 ? Print : null;
            Engine.Frame();
            Input.down.Clear();
        }
        Input.axes.Clear();
        return true;
    }

    static bool Unreadable(string line)
    {
        Console.WriteLine($"can't read \"{line}\": type N [AXIS=VALUE]... [BUTTON]..., click [NAME] or submit");
        return false;
    }

    /// <summary>A line per active object that shows something, then the selection.</summary>
    static void Print()
    {
        // Objects print in creation order, and inactive ones are left out, as are those for which
        // Looks gives null.
        foreach (GameObject shown in Engine.objects.Where(o => o.activeInHierarchy))
        {
            string looks = Looks(shown);
            if (looks != null)
            {
                Console.WriteLine($"{shown.name}: {looks}");
            }
        }
        Console.WriteLine("selected: " + (EventSystem.current.currentSelectedGameObject?.name ?? "none"));
    }

    static string Looks(GameObject shown)
    {
        // The first matching check wins. An object with Text prints its text whatever else it has,
        // and a disabled Image hides the object even if it also has a Button.
        if (shown.GetComponent<Text>() is Text text)
        {
            return text.text;
        }
        if (shown.GetComponent<Image>() is Image image)
        {
            return image.enabled ? $"fill {image.fillAmount:0.00}" : null;
        }
        if (shown.GetComponent<Button>() != null)
        {
            return "button";
        }
        if (shown.GetComponent<Pickup>() is Pickup pickup)
        {
            Vector3 at = shown.transform.position;
            // Reads Pickup's private collected array by reflection and keeps its first
            // collectedIndex entries as what the player carries.
            var carried = ((CollectibleSprites[])Scenes.Get(pickup, "collected")).Take(pickup.collectedIndex);
            return $"({at.x:0.0}, {at.y:0.0}) {shown.GetComponent<Animator>().state}, carries [{string.Join(", ", carried.Select(c => c.collectibleType))}]";
        }
        if (shown.GetComponent<CollectibleSpawnPosition>() is CollectibleSpawnPosition spawn)
        {
            return spawn.free || spawn.heldCollectible == null ? "empty" : spawn.heldCollectible.collectibleType.ToString();
        }
        return shown.GetComponent<ParticleSystem>()?.isPlaying == true ? "particles" : null;
    }
}
