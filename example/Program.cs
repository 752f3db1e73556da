// The host part of a player process: registers the scenes, loads the main menu and runs frames, taking the
// player's input as typed lines (see README). Logged lines go to standard output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>Real time between frames while waiting, in milliseconds.</summary>
    const int FrameMillis = 10;
    /// <summary>
    /// How long Wait keeps running frames while it looks for its text before it prints a timeout
    /// line.
    /// </summary>
    const int WaitSeconds = 20;

    /// <summary>
    /// Input lines are read on a second thread and queued, so the main thread keeps running frames
    /// while nobody types, and every engine call stays on the main thread.
    /// </summary>
    static void Main()
    {
        Start();
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            // Marks the queue finished at end of input, so IsCompleted turns true once the queued
            // lines are used up and the loop ends.
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!Engine.QuitRequested && !lines.IsCompleted)
        {
            // Waits up to 20 ms (twice FrameMillis) for a command and runs a frame only when none
            // arrives, so commands typed together run back to back with no frame between them.
            if (lines.TryTake(out string command, FrameMillis * 2)) { if (!Run(command)) break; }
            else Engine.Frame();
        }
    }

    /// <summary>Builds the scenes and prefabs, loads the main menu and runs its first frame.</summary>
    public static void Start()
    {
        Scenes.Register();
        Application.LoadLevel(0);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Tries the object name first, then the first Button whose child Text shows exactly that
    /// label, so a button can be named by its caption.
    /// </summary>
    static GameObject Named(string name) =>
        GameObject.Find(name) ?? UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>()
            .FirstOrDefault(b => b.GetComponentInChildren<Text>()?.text == name)?.gameObject;

    /// <summary>Runs one typed command; false for quit.</summary>
    public static bool Run(string line)
    {
        // Splits into at most three words, so the last one keeps its spaces: "type nameInput Ann
        // Lee" gives words[2] = "Ann Lee".
        string[] words = line.Trim().Split(' ', 3);
        // Takes everything after the first word and its space, so "click Play Now" gives "Play
        // Now"; an empty or one-word line gives an empty string.
        string rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length + 1) : "";
        GameObject target = null;
        if (words[0] == "click" || words[0] == "down" || words[0] == "up" || words[0] == "type")
        {
            // type names its field by the second word alone, while click, down and up use the
            // whole rest, so labels with spaces work.
            target = Named(words[0] == "type" ? words[1] : rest);
            if (target == null) { Engine.Print("no object: " + (words[0] == "type" ? words[1] : rest)); return true; }
        }
        switch (words[0])
        {
            case "click": Engine.Click(target); break;
            case "type": target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : ""; break;
            case "down": Engine.PointerDown(target); break;
            case "up": Engine.PointerUp(target); break;
            case "move": Engine.PointerMove(float.Parse(words[1]), float.Parse(words[2])); break;
            // Sleeps FrameMillis between frames so that real time passes as it does in the frame
            // loop.
            case "frames": for (int i = int.Parse(words[1]); i > 0; i--) { Engine.Frame(); Thread.Sleep(FrameMillis); } break;
            case "wait": Wait(rest); break;
            case "show": foreach (var t in Engine.Texts().ToArray()) Console.WriteLine(t); break;
            case "quit": return false;
            case "": break;
            default: Engine.Print("unknown command: " + line); break;
        }
        // A command can also end the game, and returning false then makes Main leave its loop.
        return !Engine.QuitRequested;
    }

    static void Wait(string text)
    {
        bool seen = false;
        // The |= latches, so a matching line printed during any frame is remembered even if the
        // screen text changes later.
        Action<string> look = l => seen |= l.Contains(text);
        Engine.Printed += look;
        var until = DateTime.Now.AddSeconds(WaitSeconds);
        while (!seen && !Engine.Texts().Any(t => t.Contains(text)) && DateTime.Now < until)
        {
            Engine.Frame();
            Thread.Sleep(FrameMillis);
        }
        Engine.Printed -= look;
        // Checks the screen once more, so text that appeared on the last frame before the deadline
        // still counts as seen.
        Console.WriteLine(seen || Engine.Texts().Any(t => t.Contains(text)) ? "seen: " + text : "timeout: " + text);
    }
}
