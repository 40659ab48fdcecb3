using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Scenes, input and save-folder steps the tests share.</summary>
static class Play
{
    /// <summary>
    /// SceneBuilder.Level with the player's feet at start on a floor tile of the given size (default
    /// 40 x 1 x 40) whose top is start.y, centred below the start moved by shift; the game saves to
    /// slot 1 of saves (a fresh folder when null). Clears what a scene change hands on to the next
    /// scene (texts, start point, flight, camera side), as a fresh start of the game has it, unless
    /// nextScene: then the scene finds what the last one handed on. No frame run yet.
    /// </summary>
    public static SceneBuilder Floor(Vector3 start = default, Vector3? size = null, string saves = null,
        Vector3 shift = default, bool nextScene = false)
    {
        SceneBuilder scene = SceneBuilder.Level(start);
        if (saves == null)
            FreshSaves();
        else
            Application.persistentDataPath = saves;
        GameManager.saveFileNumber = 1;
        if (!nextScene)
        {
            GameManager.useSpecialStartpoint = false;
            GameManager.startEmitText = null;
            FlyingPad.initFlightOnStart = false;
            CameraScript.initiateRotationFromFront = false;
        }
        Vector3 floor = size ?? new Vector3(40f, 1f, 40f);
        scene.AddTile(start + shift - new Vector3(0f, floor.y / 2f, 0f), floor);
        return scene;
    }

    /// <summary>An object with a MeshRenderer (blank material), placed at position and scaled.</summary>
    public static GameObject Box(string name, Vector3 position, Vector3 scale)
    {
        GameObject box = SceneBuilder.NewRenderer(name).gameObject;
        box.transform.position = position;
        box.transform.localScale = scale;
        return box;
    }

    /// <summary>A Box with a box CollisionObject of its size (a zone, or a block with the component that makes it one).</summary>
    public static GameObject CollisionBox(string name, Vector3 position, Vector3 scale)
    {
        GameObject box = Box(name, position, scale);
        box.AddComponent<CollisionObject>().type = CollisionType.Box;
        return box;
    }

    /// <summary>Asserts that no script has thrown since the scene was built.</summary>
    public static void NothingThrew()
    {
        Assert.Equal(0, StandIn.ExceptionCount);
    }

    /// <summary>The active scene's name: the one the game last asked for.</summary>
    public static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>The main texture that an object's renderer shows.</summary>
    public static Texture Shown(Component holder)
    {
        return holder.GetComponent<Renderer>().material.mainTexture;
    }

    /// <summary>Asserts that two positions are within a thousandth of a unit.</summary>
    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.001f, "expected " + expected + ", was " + actual);
    }

    /// <summary>A fresh, empty save folder for this test.</summary>
    public static string FreshSaves()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        return dir;
    }

    /// <summary>The save file of a slot in a save folder.</summary>
    public static string Slot(string dir, int slot)
    {
        return Path.Combine(dir, "ReginaAndMac" + slot + ".sav");
    }

    /// <summary>The game writes its file on a worker thread: waits until all 250 bytes are there.</summary>
    public static byte[] WrittenSlot(string dir, int slot)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!(File.Exists(Slot(dir, slot)) && new FileInfo(Slot(dir, slot)).Length == 250) && watch.ElapsedMilliseconds < 5000)
        {
            Thread.Sleep(5);
        }
        return File.ReadAllBytes(Slot(dir, slot));
    }

    /// <summary>Runs frames until done holds, at most the given number.</summary>
    public static void RunUntil(Func<bool> done, int most)
    {
        for (int i = 0; i < most && !done(); i++)
        {
            StandIn.RunFrame();
        }
    }

    /// <summary>Holds a button for the given frames, then releases it for one frame.</summary>
    public static void Press(string button, int frames = 1)
    {
        Input.SetButton(button, true);
        StandIn.RunFrames(frames);
        Input.SetButton(button, false);
        StandIn.RunFrame();
    }

    /// <summary>One menu step: the axis held for one frame, then one frame released.</summary>
    public static void MenuStep(string axis, float value)
    {
        Axis(axis, value, 1);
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
