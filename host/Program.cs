using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: builds the demo level, settles it for a few frames, then reads standard input, one step
/// per line: what is held during the step in the game's input names (buttons "a", "start"...; axes
/// "sx=1"; keys "LeftShift"), then optionally the frame count (default 1). "-" or an empty line holds
/// nothing. After each step it prints one line of what the game computed. Saves go to the folder
/// given as first argument or in GAME_SAVE_DIR, else to the stand-in's default folder.
/// </summary>
public static class Program
{
    static readonly string[] Buttons = { "a", "b", "x", "y", "start", "select", "lb", "rb" };
    static readonly string[] Axes = { "sx", "sy", "dx", "dy", "cx", "cy", "rt", "lt" };

    /// <summary>Frames run before the first line: UserPlayer.Start holds the player still for 5 frames (tosafepointtimer).</summary>
    const int SettleFrames = 10;

    static int Main(string[] args)
    {
        SceneBuilder scene = SceneBuilder.Demo();
        string saves = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
        if (!string.IsNullOrEmpty(saves))
        {
            Directory.CreateDirectory(saves);
            Application.persistentDataPath = Path.GetFullPath(saves);
        }
        StandIn.RunFrames(SettleFrames);
        Console.Error.WriteLine("demo level settled for " + SettleFrames + " frames; saves in " + Application.persistentDataPath);

        string line;
        int lineNumber = 0;
        while ((line = Console.In.ReadLine()) != null)
        {
            lineNumber++;
            try
            {
                Console.WriteLine(Step(line, scene.player));
            }
            catch (FormatException e)
            {
                Console.Error.WriteLine("line " + lineNumber + " skipped: " + e.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// One typed line: holds what it names (and releases the rest) for its frames, then returns
    /// the status line. A line it cannot read throws FormatException and changes nothing.
    /// </summary>
    public static string Step(string line, UserPlayer player)
    {
        List<Action> hold = new List<Action>();
        string error = Read(line, hold, out int frames);
        if (error != null)
        {
            throw new FormatException(error);
        }
        // A button named on two lines in a row stays held, so it is pressed once.
        Input.ReleaseAll();
        foreach (Action set in hold)
        {
            set();
        }
        StandIn.RunFrames(frames);
        return Status(player);
    }

    /// <summary>
    /// Reads one line into the input it holds (applied later, so a line with a fault changes
    /// nothing); returns an error text when it cannot.
    /// </summary>
    static string Read(string line, List<Action> hold, out int frames)
    {
        frames = 1;
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        int count = words.Length;
        if (count > 0 && char.IsDigit(words[count - 1][0]))
        {
            if (!int.TryParse(words[count - 1], NumberStyles.None, CultureInfo.InvariantCulture, out frames) || frames < 1)
            {
                return "frame count '" + words[count - 1] + "' is not a positive integer";
            }
            count--;
        }
        for (int i = 0; i < count; i++)
        {
            string word = words[i];
            int eq = word.IndexOf('=');
            if (word == "-")
            {
                continue;
            }
            if (eq > 0)
            {
                string axis = word.Substring(0, eq);
                if (Array.IndexOf(Axes, axis) < 0)
                {
                    return "unknown axis '" + axis + "' (axes: " + string.Join(" ", Axes) + ")";
                }
                if (!float.TryParse(word.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                {
                    return "axis value in '" + word + "' is not a number";
                }
                hold.Add(() => Input.SetAxis(axis, value));
            }
            else if (Array.IndexOf(Buttons, word) >= 0)
            {
                hold.Add(() => Input.SetButton(word, true));
            }
            else if (char.IsLetter(word[0]) && Enum.TryParse(word, true, out KeyCode key) && Enum.IsDefined(typeof(KeyCode), key))
            {
                hold.Add(() => Input.SetKey(key, true));
            }
            else
            {
                return "'" + word + "' is no button (" + string.Join(" ", Buttons) + "), axis=value or KeyCode name";
            }
        }
        return null;
    }

    /// <summary>frame, player position, jumping, falling, energy, paused, text box, scene, script exceptions.</summary>
    public static string Status(UserPlayer player)
    {
        Vector3 p = player.transform.position;
        GameManager gm = GameManager.instance;
        return "frame " + StandIn.FrameCount
            + " pos " + F(p.x) + " " + F(p.y) + " " + F(p.z)
            + " jumping " + B(player.jumping) + " falling " + B(player.falling)
            + " energy " + player.energy
            + " paused " + B(gm.pauseMenuSwitch) + " textbox " + B(gm.textbox)
            + " scene " + SceneManager.GetActiveScene().name
            + " exceptions " + StandIn.ExceptionCount;
    }

    static string F(float v)
    {
        // Adding 0.0 turns a rounded -0 into 0, so a resting coordinate never prints as -0.00.
        return (Math.Round(v, 2) + 0.0).ToString("F2", CultureInfo.InvariantCulture);
    }

    static string B(bool b)
    {
        return b ? "1" : "0";
    }
}
