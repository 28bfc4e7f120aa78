/*
 * Plays the game headless from standard input, one command per line, turning each command into
 * simulated input or engine calls followed by the frames the scripts need to react. Main opens the
 * scene and runs one frame so that Start methods run before the first command. It then loops until
 * input ends, a command returns false, or the game requests quit. Execute splits each line with
 * Words, dispatches on the first word, and reports malformed arguments instead of stopping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Starts the game at scene 0 (or the scene named) and plays it from typed commands, one a line.
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Open(args.Length > 0 ? args[0] : "Start");
        Engine.Frame();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            if (!Execute(line)) break;
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same way under any system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Application.quitRequested; i++) Engine.Frame();
    }

    static void Mouse(string x, string y) { Input.mousePosition = new Vector3(Number(x), Number(y), 0); }

    // Runs one command; false on quit.
    public static bool Execute(string line)
    {
        List<string> words = Words(line);
        if (words.Count == 0) return true;
        try
        {
            switch (words[0])
            {
                case "wait": Frames(words.Count > 1 ? int.Parse(words[1]) : 1); break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
                    Frames(1);
                    break;
                case "mouse": Mouse(words[1], words[2]); Frames(1); break;
                // Press and release fall in separate frames, so scripts that poll the mouse see
                // the button down for one frame and then up.
                case "click":
                    Mouse(words[1], words[2]);
                    Input.PressMouse(); Frames(1);
                    Input.ReleaseMouse(); Frames(1);
                    break;
                case "drag":
                    Mouse(words[1], words[2]);
                    Input.PressMouse(); Frames(1);
                    Mouse(words[3], words[4]); Frames(1);
                    Input.ReleaseMouse(); Frames(1);
                    break;
                case "press":
                    Engine.Press(words[1], words[2], words.Count > 3 ? words[3] : null);
                    Frames(1);
                    break;
                case "load":
                    UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]);
                    Frames(1);
                    break;
                case "show": foreach (string shown in Engine.Show()) Console.WriteLine(shown); break;
                case "quit": return false;
                default: Console.WriteLine("commands: wait N, key NAME, mouse X Y, click X Y, drag X1 Y1 X2 Y2, press OBJECT METHOD [ARG], load SCENE, show, quit"); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is ArgumentOutOfRangeException || e is OverflowException)
        {
            // A missing argument indexes past the list and throws ArgumentOutOfRangeException, and
            // a bad number or key name throws FormatException, OverflowException or
            // ArgumentException; each one is reported and the session goes on.
            Console.WriteLine($"bad command: {line}");
        }
        // A command may have made the game request quit, so this also ends the loop in Main.
        return !Application.quitRequested;
    }

    // Words split at spaces; a quoted word may hold spaces ("Tutorial Scene").
    static List<string> Words(string line)
    {
        var words = new List<string>();
        // After splitting at quotes, every odd-indexed part is a quoted span that is kept whole.
        // For example, load "Tutorial Scene" gives the parts "load ", "Tutorial Scene" and "",
        // which become the words load and Tutorial Scene.
        string[] parts = line.Trim().Split('"');
        for (int i = 0; i < parts.Length; i++)
            if (i % 2 == 1) words.Add(parts[i]);
            else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        return words;
    }
}
