/*
 * Drives the game from standard input as a text script. After registering the scenes and loading
 * scene 0, Main reads one command per line until input ends, and Command turns its words into
 * Engine calls. Names in commands are looked up by Find in Engine.Objects, and show prints what
 * the active objects display. A bad number, key or name, or a missing word, is reported with a
 * leading ? and the loop goes on; only quit or the end of input stops it.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: loads scene 0, runs frames and takes one typed command a line (see README).
public static class Play
{
    public static void Main()
    {
        SceneBuilder.RegisterAll();
        Engine.LoadScene(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The line splits into at most three words, and the third keeps the rest of the line
            // with its spaces, so "type Field hello world" gives type, Field and "hello world".
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                // Parse failures, unknown keys or names, and a missing word (w[1] on a one-word
                // line) are caught here; any other exception ends the program.
                if (!Command(words)) break;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + line + " (" + e.Message + ")");
            }
        }
    }

    static bool Command(string[] w)
    {
        switch (w[0])
        {
            case "wait": Engine.Run(Number(w[1])); break;
            case "press": Engine.Press(Key(w[1])); break;
            case "release": Engine.Release(Key(w[1])); break;
            case "tap": Engine.Tap(Key(w[1])); Engine.Step(); Engine.Step(); break;
            case "mouse":
                // The coordinates sit in w[1] and in the rest kept in w[2], so splitting again and
                // taking the first two gives (10, 20, 0) for "mouse 10 20".
                var xy = w.Skip(1).SelectMany(s => s.Split(' ')).ToArray();
                Engine.SetMouse(new Vector3(Number(xy[0]), Number(xy[1]), 0)); break;
            case "click":
                if (!Engine.Click(Find(w[1]))) Console.WriteLine("? nothing to click on " + w[1]); break;
            case "type": Engine.Type(Find(w[1]), w.Length > 2 ? w[2] : ""); break;
            case "hover": Engine.PointerEnter(Find(w[1])); break;
            case "leave": Engine.PointerExit(Find(w[1])); break;
            case "drop":
                // Only the first word after the dragged object names the drop target.
                var names = w[2].Split(' ');
                Engine.Drop(Find(w[1]), Find(names[0])); break;
            case "goto":
                if (GameManager.instance == null) throw new ArgumentException("no player before the Game scene");
                GameManager.instance.Player.position = Find(w[1]).transform.position; break;
            case "show": Show(); break;
            case "quit": Engine.Quit(); return false;
            default: Console.WriteLine("? unknown command " + w[0]); break;
        }
        return true;
    }

    /// <summary>
    /// Invariant culture, so 1.5 parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

    // The object of that name, active ones first; NAME#2 is the second of that name (clones share a name).
    static GameObject Find(string name)
    {
        var parts = name.Split('#');
        // Door#2 gives nth 2 and skips one match. OrderBy is stable, so active objects come first
        // and each group keeps the order of Engine.Objects.
        int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        return Engine.Objects().Where(g => g.name == parts[0]).OrderBy(g => g.activeInHierarchy ? 0 : 1).Skip(nth - 1).FirstOrDefault()
            ?? throw new ArgumentException("no object named " + name);
    }

    static void Show()
    {
        Console.WriteLine("== scene " + SceneManager.GetActiveScene().name);
        foreach (var go in Engine.Objects().Where(g => g.activeInHierarchy))
        {
            var text = go.GetComponent<TMP_Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text)) Console.WriteLine(go.name + ": " + text.text);
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) Console.WriteLine(go.name + ": [" + image.sprite.name + "]");
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null) Console.WriteLine(go.name + ": [" + sprite.sprite.name + "]");
        }
    }
}
