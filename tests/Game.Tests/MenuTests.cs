using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void J23_ControlConfigDecidesInversionFromTheCameraStick()
    {
        string dir = Play.FreshSaves();
        SceneBuilder scene = Play.Floor(StartAndSaveTests.Start, StartAndSaveTests.Ground, dir);
        CameraConfigurator config = SceneBuilder.NewRenderer("Configurator").gameObject.AddComponent<CameraConfigurator>();
        config.introtext = SceneBuilder.NewTextures(1);
        config.blackscreen = SceneBuilder.NewRenderer("Blackscreen", null, false);
        StandIn.RunFrames(3);
        Assert.True(scene.gameManager.textbox);
        Assert.False(scene.player.enabled);
        Play.Press("a");

        // The x phase: the object circles one way, the player follows it pushing left, then back.
        Play.Axis("cx", -1f, 31);
        Assert.True(scene.camera.xInverted);
        StandIn.RunFrames(95);
        Play.Axis("cx", 1f, 30);
        StandIn.RunFrames(90);
        // The y phase: the object rises, the player follows it pushing up (zooming in), then back.
        Play.Axis("cy", -1f, 8);
        StandIn.RunFrames(130);
        Play.Axis("cy", 1f, 6);
        Assert.Equal("DemoLevel", Play.Scene());
        StandIn.RunFrames(120);

        Assert.Equal("Lab (Overworld)", Play.Scene());
        Assert.False(scene.camera.yInverted);
        Assert.True(config.blackscreen.enabled);
        // Config flags 0 (configured) and 1 (x inverted) set, 2 (y inverted) not: byte 23, bits 5 and 4.
        Assert.Equal(0x30, Play.WrittenSlot(dir, 1)[23]);
        Play.NothingThrew();
    }

    [Fact]
    public void J24_PauseMenuTogglesInversionShowsStatsAndLeavesAfterConfirmation()
    {
        string dir = Play.FreshSaves();
        byte[] bytes = StartAndSaveTests.TwoFloppiesThreeNonos();
        File.WriteAllBytes(Play.Slot(dir, 1), bytes);
        SceneBuilder scene = Play.Floor(StartAndSaveTests.Start, StartAndSaveTests.Ground, dir);
        // A level past the ten save rows, as the final level is.
        scene.gameManager.levelIndex = 10;
        PauseMenu menu = scene.pauseMenu;
        StandIn.RunFrames(10);
        File.Delete(Play.Slot(dir, 1));
        Play.Axis("sx", 1f, 10);
        Vector3 walked = scene.player.transform.position;

        Play.Press("start");
        Assert.True(scene.gameManager.pauseMenuSwitch);
        Assert.True(menu.pointer.enabled && menu.header[0].enabled);
        Assert.False(scene.hudDigits[0].GetComponent<Renderer>().enabled);
        Play.Press("a");
        Assert.True(scene.camera.xInverted && menu.xCheckboxCheck.enabled);
        Assert.True(scene.gameManager.getConfigFlagFromSave(1));

        // Page 1: level 0's floppies and nonos, though this level's index is 10.
        Play.MenuStep("sx", 1f);
        Assert.True(menu.header[1].enabled && !menu.pointer.enabled);
        Assert.True(menu.pauseMenuFloppysCollected[0].enabled && menu.pauseMenuFloppysCollected[1].enabled);
        Assert.True(!menu.pauseMenuFloppysCollected[2].enabled && menu.pauseMenuFloppysNotCollected[2].enabled);
        Assert.True(!menu.pauseMenuFloppysNotCollected[1].enabled && !menu.pauseMenuFloppysCollected[9].enabled);
        Assert.Equal(scene.digits[3], menu.pauseMenuNonoDigits[0].material.mainTexture);
        Play.MenuStep("sx", -1f);
        Assert.True(menu.header[0].enabled);

        // Closed on entry 1 and opened again, the menu points at its first entry.
        Vector3 first = menu.pointer.transform.localPosition;
        Play.MenuStep("sy", 1f);
        Play.Press("start");
        Play.Press("start");
        Assert.Equal(first, menu.pointer.transform.localPosition);

        // Entry 2 (safe point): asked, paging is blocked, "b" cancels, "y" confirms.
        Play.MenuStep("sy", 1f);
        Play.MenuStep("sy", 1f);
        Play.Press("a");
        Assert.True(menu.pauseMenuConfirm.enabled);
        Play.MenuStep("sx", 1f);
        Assert.True(menu.header[0].enabled && menu.pauseMenuConfirm.enabled);
        Play.Press("b");
        Assert.False(menu.pauseMenuConfirm.enabled);
        Assert.Equal(walked, scene.player.transform.position);
        Play.Press("a");
        Play.Press("y");
        Assert.False(scene.gameManager.pauseMenuSwitch || menu.enabled);
        Assert.True(scene.hudDigits[0].GetComponent<Renderer>().enabled);
        Assert.Equal(new Vector3(0f, 1f, 0f), scene.player.transform.position);
        Assert.Equal(5, scene.player.energy);

        // Entry 4 (title): saves at once and leaves.
        Play.Press("start");
        for (int i = 0; i < 4; i++)
        {
            Play.MenuStep("sy", 1f);
        }
        Play.Press("a");
        Assert.False(File.Exists(Play.Slot(dir, 1)));
        Play.Press("y");
        Assert.Equal("TitleScene", Play.Scene());
        bytes[23] = 0x10; // config flag 1
        Assert.Equal(bytes, Play.WrittenSlot(dir, 1));
        Play.NothingThrew();
    }
}
