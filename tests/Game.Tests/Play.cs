using System;
using System.IO;
using UnityEngine;

/// <summary>Input and save-folder steps the tests share.</summary>
static class Play
{
    /// <summary>A fresh, empty save folder for this test.</summary>
    public static string FreshSaves()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        return dir;
    }

    /// <summary>Holds a button for the given frames, then releases it for one frame.</summary>
    public static void Press(string button, int frames = 1)
    {
        Input.SetButton(button, true);
        StandIn.RunFrames(frames);
        Input.SetButton(button, false);
        StandIn.RunFrame();
    }

    /// <summary>Holds an axis at a value for the given frames, then lets it go back to 0.</summary>
    public static void Axis(string axis, float value, int frames)
    {
        Input.SetAxis(axis, value);
        StandIn.RunFrames(frames);
        Input.SetAxis(axis, 0f);
    }
}
