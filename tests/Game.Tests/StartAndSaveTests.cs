/*
 * Drives the game through a test harness to check typed input on the demo level, deferred and
 * immediate save writes, the title-screen pads that load or delete a slot, and the save file's bit
 * layout. Save data is a 10 by 200 grid of flags packed row-major, lowest bit first, into 250
 * bytes, so cell [r,c] is bit (r*200+c)%8 of byte (r*200+c)/8. Every test calls Play.FreshSaves,
 * advances frames through StandIn or Play, and checks Play.NothingThrew.
 * GameManager.saveFileNumber and GameManager.savedata are static, so they keep their values when a
 * test builds a new scene.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartAndSaveTests
{
    /// <summary>The start and the floor tile (2 high, top at y 1) of the scenes reading slot 1 in their first frame.</summary>
    internal static readonly Vector3 Start = new Vector3(0f, 1f, 0f), Ground = new Vector3(40f, 2f, 40f);

    /// <summary>Save bytes holding floppies 0 and 1 and nonos 0 to 2 of level 0.</summary>
    internal static byte[] TwoFloppiesThreeNonos()
    {
        // 250 bytes hold the 2000 cells of the 10 by 200 grid.
        byte[] bytes = new byte[250];
        bytes[0] = 3;     // floppies 0 and 1 of level 0
        bytes[1] = 0x1C;  // nonos 0 to 2 of level 0
        return bytes;
    }

    [Fact]
    public void J1_TheHostsDemoLevelRunsUnderTypedInput()
    {
        SceneBuilder scene = SceneBuilder.Demo();
        Play.FreshSaves();
        UserPlayer player = scene.player;
        StandIn.RunFrames(10);

        // Twenty idle frames must leave the player exactly at the start, so the scene has settled
        // after its first ten frames.
        Program.Step("- 20", player);
        Assert.Equal(SceneBuilder.DemoStart, player.transform.position);

        // Ten frames with the stick right cover 3 units, so the walk speed is 0.3 units a frame.
        Program.Step("sx=1 10", player);
        Assert.Equal(SceneBuilder.DemoStart.x + 3f, player.transform.position.x, 3);
        Assert.Equal(SceneBuilder.DemoStart.y, player.transform.position.y, 3);

        // A single jump press followed by 60 idle frames must rise more than one unit and land
        // back within 0.1 of the start height.
        Program.Step("a", player);
        float top = player.transform.position.y;
        for (int i = 0; i < 60; i++)
        {
            Program.Step("-", player);
            top = Mathf.Max(top, player.transform.position.y);
        }
        Assert.True(top > SceneBuilder.DemoStart.y + 1f, "jump top " + top);
        Assert.False(player.jumping);
        Assert.InRange(player.transform.position.y, SceneBuilder.DemoStart.y, SceneBuilder.DemoStart.y + 0.1f);

        Vector3 before = player.transform.position;
        // "start" toggles pause, and the step's report shows the new state; while paused, neither
        // walking nor jumping moves the player.
        Assert.Contains(" paused 1 ", Program.Step("start", player));
        Program.Step("sx=1 20", player);
        Program.Step("a", player);
        Assert.Equal(before, player.transform.position);
        Assert.Contains(" paused 0 ", Program.Step("start", player));
        Program.Step("sx=1 10", player);
        Assert.Equal(before.x + 3f, player.transform.position.x, 3);
        Play.NothingThrew();
    }

    [Fact]
    public void J2_SaveWritesTheSlotAndTheNextSceneLoadsIt()
    {
        SceneBuilder scene = SceneBuilder.Level(Start);
        string dir = Play.FreshSaves();
        GameManager.saveFileNumber = 1;
        StandIn.RunFrames(10);
        GameManager gm = scene.gameManager;
        gm.setFloppyInSave(3, 4, true);
        gm.setMoveInSave(2, true);
        // Nothing is written during the first 119 frames after the changes, and the file appears
        // on the next frame.
        StandIn.RunFrames(119);
        Assert.False(File.Exists(Play.Slot(dir, 1)));
        StandIn.RunFrame();
        byte[] expected = new byte[250];
        // Floppy 4 of level 3 is cell [3,4], bit 604: byte 75, bit 4, value 16.
        expected[75] = 16;
        // Move 2 lands in byte 24, bit 5 (value 32), which is cell [0,197].
        expected[24] = 32;
        Assert.Equal(expected, Play.WrittenSlot(dir, 1));

        // Slot 2 at once: the same data and a nono.
        GameManager.saveFileNumber = 2;
        gm.setNonoInSave(0, 5, true);
        gm.saveGameImmediately();
        // Nono 5 of level 0 is cell [0,15], bit 7 of byte 1; the write goes to slot 2 at once,
        // with no frame delay.
        expected[1] = 128;
        Assert.Equal(expected, Play.WrittenSlot(dir, 2));

        // The new scene reads slot 1, so the floppy and the move are present but the nono written
        // only to slot 2 is not.
        scene = Play.Floor(Start, Ground, dir);
        StandIn.RunFrames(2);
        gm = scene.gameManager;
        Assert.True(gm.getFloppyFromSave(3, 4));
        Assert.False(gm.getNonoFromSave(0, 5));
        Assert.True(scene.player.moveset.fly);
        Assert.Equal(1, gm.totalFloppy);
        // Read as floppy and nono counts per slot, this is slot 1 with one floppy, slot 2 with one
        // floppy and one nono, and an empty slot 3.
        Assert.Equal(new[] { 1, 0, 1, 1, 0, 0 }, gm.retreiveSaveStateInfo());
        gm.deleteFile(2);
        Assert.False(File.Exists(Play.Slot(dir, 2)));
        Assert.True(File.Exists(Play.Slot(dir, 1)));

        // retreiveSaveStateInfo leaves no slot loaded; a short file then falls back to blank data.
        Assert.Null(GameManager.savedata);
        // A 100-byte file is shorter than the 250 bytes the layout needs.
        File.WriteAllBytes(Play.Slot(dir, 1), new byte[100]);
        scene = Play.Floor(Start, Ground, dir);
        StandIn.RunFrames(2);
        Assert.False(scene.gameManager.getFloppyFromSave(3, 4));
        Assert.Equal(0, scene.gameManager.totalFloppy);
        Play.NothingThrew();
    }

    /// <summary>
    /// The title screen: slot 2's pad (with its LevelLoader, off until the pad turns it on) 3 units
    /// right of the player, the deleter pad 3 units toward +z, and slot 2's floppy and nono digits.
    /// </summary>
    static SceneBuilder TitleScene(string dir, out SavestateLoader pad, out overlay[] counts)
    {
        SceneBuilder scene = Play.Floor(Start, Ground, dir);
        pad = SceneBuilder.NewObject("Slot2Pad").AddComponent<SavestateLoader>();
        pad.transform.position = new Vector3(3f, 1f, 0f);
        pad.saveFileNumber = 2;
        pad.leveltransferDistance = new Vector3(0.5f, 1f, 0.5f);
        pad.bombRender = SceneBuilder.NewRenderer("Bomb", null, false);
        pad.deleteText = SceneBuilder.NewRenderer("DeleteText", null, false);
        LevelLoader loader = pad.gameObject.AddComponent<LevelLoader>();
        loader.loadingScreen = SceneBuilder.NewRenderer("Loading", null, false);
        loader.enabled = false;
        SavestateLoader deleter = SceneBuilder.NewObject("Deleter").AddComponent<SavestateLoader>();
        deleter.transform.position = new Vector3(0f, 1f, 3f);
        deleter.deleter = true;
        deleter.leveltransferDistance = pad.leveltransferDistance;
        deleter.bombRender = pad.bombRender;
        counts = new overlay[2];
        for (int i = 0; i < 2; i++)
        {
            counts[i] = SceneBuilder.NewRenderer("SlotDigit" + i).gameObject.AddComponent<overlay>();
            counts[i].type = i == 0 ? SymbolType.floppySavestate : SymbolType.nonoSavestate;
            counts[i].saveFileNumber = 2;
            counts[i].symbols = scene.digits;
        }
        pad.overlays = counts;
        StandIn.RunFrames(10);
        return scene;
    }

    /// <summary>Deleter pad, back, then slot 2's pad.</summary>
    static void ArmDeleteAndStepOnSlot2()
    {
        // At 0.3 units a frame, each ten-frame move covers the 3 units between the start and a
        // pad.
        Play.Axis("sy", -1f, 10);
        Play.Axis("sy", 1f, 10);
        Play.Axis("sx", 1f, 10);
        StandIn.RunFrame();
    }

    [Fact]
    public void J3_TitleScreenPadsLoadOrDeleteASlot()
    {
        string dir = Play.FreshSaves();
        byte[] bytes = TwoFloppiesThreeNonos();
        File.WriteAllBytes(Play.Slot(dir, 2), bytes);
        SceneBuilder scene = TitleScene(dir, out SavestateLoader pad, out overlay[] counts);
        // Slot 2 holds two floppies and three nonos, so the overlays show digits 2 and 3.
        Assert.Equal(scene.digits[2], Play.Shown(counts[0]));
        Assert.Equal(scene.digits[3], Play.Shown(counts[1]));

        ArmDeleteAndStepOnSlot2();
        Assert.True(pad.deleteText.enabled);
        Assert.True(pad.bombRender.enabled);
        Assert.False(scene.player.enabled);
        // "b" cancels the delete prompt: the prompt hides, control returns and the file stays.
        Play.Press("b");
        Assert.False(pad.deleteText.enabled);
        Assert.True(scene.player.enabled);
        Assert.True(File.Exists(Play.Slot(dir, 2)));
        // The player steps back off slot 2's pad before arming the deleter again.
        Play.Axis("sx", -1f, 10);
        ArmDeleteAndStepOnSlot2();
        Assert.True(pad.deleteText.enabled);
        // "y" confirms: the file goes, the floppy digit falls to 0 and no scene change happens.
        Play.Press("y");
        Assert.False(File.Exists(Play.Slot(dir, 2)));
        Assert.Equal(scene.digits[0], Play.Shown(counts[0]));
        Assert.Equal("DemoLevel", Play.Scene());
        Play.NothingThrew();

        // Slot 2 with config flag 0 goes on to the overworld, without it to the control config.
        foreach (bool configured in new[] { true, false })
        {
            // 0x20 is bit 5 of byte 23, cell [0,189], which is config flag 0; the other bytes keep
            // the two floppies and three nonos.
            bytes[23] = (byte)(configured ? 0x20 : 0);
            File.WriteAllBytes(Play.Slot(dir, 2), bytes);
            scene = TitleScene(dir, out pad, out counts);
            Play.Axis("sx", 1f, 10);
            StandIn.RunFrames(3);
            Assert.Equal(configured ? "Lab (Overworld)" : "ControlConfig", Play.Scene());
            Assert.Equal(2, GameManager.saveFileNumber);
            Assert.True(scene.gameManager.getFloppyFromSave(0, 1));
            Play.NothingThrew();
        }
    }

    [Fact]
    public void SaveLayoutIsRowMajorLeastSignificantBitFirst()
    {
        string dir = Play.FreshSaves();
        byte[] bytes = new byte[250];
        bytes[0] = 1;      // cell [0,0]: floppy 0 of level 0
        bytes[1] = 4;      // cell [0,10]: nono 0 of level 0
        bytes[23] = 0x30;  // cells [0,188] and [0,189]: config flags 1 (x inverted) and 0
        // Bit 7 of byte 49 is bit 399, so row 1, column 199.
        bytes[49] = 0x80;  // cell [1,199]: the U64 floppy
        bytes[249] = 0x80; // cell [9,199]: the last one
        File.WriteAllBytes(Play.Slot(dir, 1), bytes);
        SceneBuilder scene = Play.Floor(Start, Ground, dir);
        StandIn.RunFrame();
        GameManager gm = scene.gameManager;
        Assert.True(gm.getFloppyFromSave(0, 0));
        Assert.True(gm.getNonoFromSave(0, 0));
        Assert.True(gm.getConfigFlagFromSave(0));
        Assert.True(gm.getConfigFlagFromSave(1));
        Assert.False(gm.getConfigFlagFromSave(2));
        Assert.True(gm.getU64FloppyInSave());
        Assert.True(GameManager.savedata[9, 199]);
        int set = 0;
        foreach (bool cell in GameManager.savedata)
        {
            set += cell ? 1 : 0;
        }
        // One bit each in bytes 0, 1, 49 and 249 plus two in byte 23 make six set cells.
        Assert.Equal(6, set);
        Assert.True(scene.camera.xInverted);
        Assert.False(scene.camera.yInverted);
        // Floppy 0 of level 0 and the U64 floppy give a total of two.
        Assert.Equal(2, gm.totalFloppy);

        // With the file deleted, a matching file after saveGameImmediately can only come from
        // re-encoding the loaded grid.
        File.Delete(Play.Slot(dir, 1));
        gm.saveGame();
        gm.saveGameImmediately();
        Assert.Equal(bytes, Play.WrittenSlot(dir, 1));
        Play.NothingThrew();
    }
}
