/*
 * Tests for visual components and debug tools. Each test builds a level through SceneBuilder and
 * Play, attaches components to boxes with With, sets their fields, advances frames with StandIn
 * and checks the results. Input axes, GameManager.savedata and the Console.Error stream are
 * static, so the tests set them and, where it matters, restore them.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LooksAndDebugTests
{
    /// <summary>A Box (at the origin and of unit size unless given) with a cube mesh and a T.</summary>
    static T With<T>(string name, Vector3 position = default, Vector3? scale = null) where T : Component
    {
        GameObject box = Play.Box(name, position, scale ?? Vector3.one);
        // The cube mesh is assigned before T is added, so T already finds a mesh when it is
        // attached.
        box.AddComponent<MeshFilter>().mesh = SpaceLevelTests.CubeMesh();
        return box.AddComponent<T>();
    }

    /// <summary>
    /// Counts the frames in which the renderer is enabled. Each frame is run before its check, so
    /// the result lies between 0 and frames. For example, three lit frames and three dark frames
    /// give 3 out of 6.
    /// </summary>
    static int LitFrames(Renderer led, int frames)
    {
        int lit = 0;
        for (int i = 0; i < frames; i++)
        {
            StandIn.RunFrame();
            lit += led.enabled ? 1 : 0;
        }
        return lit;
    }

    [Fact]
    public void J29_TexturesMeshesBlinkersMirrorLedsAndFeetFollowTheGame()
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 0f, 0f));
        Play.FreshSaves();
        Tile ledTile = scene.AddTile(new Vector3(0f, -0.5f, 0f), new Vector3(4f, 1f, 4f));
        scene.AddTile(new Vector3(6f, -0.5f, 0f), new Vector3(8f, 1f, 4f));
        BlinkingLEDs2 leds = With<BlinkingLEDs2>("LEDs", new Vector3(0f, 0f, 2f));
        // The LEDs watch the tile the player starts on, so their blinking depends on whether the
        // player stands there.
        leds.tile = ledTile;
        leds.blinkFrames = 3;
        tileoffsetchanger scroller = With<tileoffsetchanger>("Scroller");
        scroller.movingSpeedX = 0.25f;
        scroller.movingSpeedZ = -0.25f;
        TextureTilingFromObjectSize tiling = With<TextureTilingFromObjectSize>("Tiled", scale: new Vector3(4f, 1f, 6f));
        uvInfo projected = With<uvInfo>("Projected");
        CubeWithDifferentFaces atlas = With<CubeWithDifferentFaces>("Atlas");
        CubesideKillerForNonTiles cut = With<CubesideKillerForNonTiles>("Cut");
        cut.killLeftsideOfCube = true;
        DelayedCubeSideDeletion delayed = With<DelayedCubeSideDeletion>("Delayed");
        delayed.killLeftsideOfCube = true;
        MaterialBlinker blinker = With<MaterialBlinker>("Blinker");
        blinker.swapingTime = 3;
        blinker.materials = new[] { SceneBuilder.NewMaterial(), SceneBuilder.NewMaterial() };
        MirrorMan mirror = With<MirrorMan>("Mirror");
        mirror.renderer = mirror.GetComponent<Renderer>();
        mirror.referencePointX = 10f;
        mirror.activeAreaLowerXYZ = new Vector3(-5f, -5f, -5f);
        mirror.activeAreaUpperXYZ = new Vector3(3f, 5f, 5f);
        Tile timed = scene.AddTile(new Vector3(0f, -10f, 30f), Vector3.one);
        // With a counter of 5, the tile is already inactive at the ten-frame check below, so the
        // listener's renderer is expected to be hidden.
        timed.activeCounter = 5;
        VisibleWhenListenedTileActive listener = With<VisibleWhenListenedTileActive>("Listener");
        listener.listenedTile = timed;

        StandIn.RunFrames(10);
        Assert.Equal(new Vector2(0.5f, -0.5f), scroller.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
        // The expected scale is the object's x and z scale, each multiplied by 5: 4 gives 20 and 6
        // gives 30.
        Assert.Equal(new Vector2(20f, 30f), tiling.GetComponent<Renderer>().material.mainTextureScale);
        Vector3 corner = projected.GetComponent<MeshFilter>().mesh.vertices[5];
        Assert.Equal(new Vector2(corner.x, corner.z), projected.GetComponent<MeshFilter>().mesh.uv[5]);
        Assert.Equal(new Vector2(0.666f, 0.333f), atlas.GetComponent<MeshFilter>().mesh.uv[5]);
        // The left face (indices 24-29) is gone, the right face moved down in its place.
        Assert.Equal(new[] { 20, 21, 22 }, cut.GetComponent<MeshFilter>().mesh.triangles[24..27]);
        // A cube has 36 triangle indices. Removing the left face's 6 indices leaves 30.
        Assert.Equal(30, cut.GetComponent<MeshFilter>().mesh.triangles.Length);
        Assert.False(delayed.enabled);
        // The delayed deleter has turned itself off, and the mesh still holds all 36 indices.
        Assert.Equal(36, delayed.GetComponent<MeshFilter>().mesh.triangles.Length);
        Assert.Same(blinker.materials[1], blinker.GetComponent<Renderer>().sharedMaterial);
        Assert.False(timed.active);
        Assert.False(listener.GetComponent<Renderer>().enabled);
        Assert.True(mirror.renderer.enabled);
        // The reference point is x 10, so the box at x 0 is placed at 2 × 10 − 0 = 20. The player
        // at the origin is inside the active area, which runs from x −5 to 3, so the mirror is
        // shown.
        Assert.Equal(new Vector3(20f, 0f, 0f), mirror.transform.position);
        Assert.Equal(AnimationState.Resting, scene.animation.animstate);
        Assert.Equal(scene.player.transform.TransformPoint(scene.feet[0].restingPosition), scene.feet[0].transform.position);
        // Standing on the LED tile: three frames lit, three dark.
        Assert.Equal(3, LitFrames(leds.GetComponent<Renderer>(), 6));

        Input.SetAxis("sx", 1f);
        StandIn.RunFrames(5);
        Assert.Equal(AnimationState.Walking, scene.animation.animstate);
        Assert.True(scene.animation.animationcycle > 0f);
        Assert.NotEqual(scene.player.transform.TransformPoint(scene.feet[1].restingPosition), scene.feet[1].transform.position);
        StandIn.RunFrames(10);
        Input.SetAxis("sx", 0f);
        StandIn.RunFrames(2);
        // The walk ends near x 4.5, with a tolerance of 0.5. This is past the active area's upper
        // x of 3, which is why the mirror is hidden in the next check.
        Assert.Equal(4.5f, scene.player.transform.position.x, 0.5f);
        Assert.False(mirror.renderer.enabled);
        // Off the LED tile the LEDs stay lit.
        Assert.Equal(6, LitFrames(leds.GetComponent<Renderer>(), 6));
        Play.NothingThrew();
    }

    [Fact]
    public void J30_DebugToolsUnlockMovesClearLevelKeysTintOverlapsAndLogTheFramerate()
    {
        SceneBuilder scene = Play.Floor(size: new Vector3(4f, 1f, 4f));
        // mute is static, so it is set here before the component is created rather than left at
        // whatever an earlier test set it to.
        DebugMoveInitialiser.mute = false;
        DebugMoveInitialiser moves = SceneBuilder.NewObject("Moves").AddComponent<DebugMoveInitialiser>();
        moves.stomp = moves.run = true;
        DebugCollisionTester touching = With<DebugCollisionTester>("Touching", new Vector3(0f, 1f, 0f));
        touching.gameObject.AddComponent<CollisionObject>().type = CollisionType.Box;
        DebugCollisionTester apart = With<DebugCollisionTester>("Apart", new Vector3(5f, 1f, 0f));
        apart.gameObject.AddComponent<CollisionObject>().type = CollisionType.Capsule;
        SceneBuilder.NewObject("FPS").AddComponent<FPSDebugger>();

        StandIn.RunFrame();
        Assert.True(scene.player.moveset.stomp && scene.player.moveset.run);
        Assert.False(scene.player.moveset.sidestep);
        Assert.False(moves.enabled);
        Assert.Equal(Color.cyan, touching.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, apart.GetComponent<Renderer>().material.color);

        // Level keys (switch 0 of levels 6 to 15) are cleared, levels 5 and 16 kept.
        foreach (int level in new[] { 5, 6, 15, 16 })
            GameManager.savedata[0, 110 + level] = true;
        // Savedata columns are 110 + level, so levels 5, 6, 15 and 16 use columns 115, 116, 125
        // and 126. These are the columns checked after the frames run.
        SceneBuilder.NewObject("SaveModifier").AddComponent<DebugSaveStateModifier>();
        TextWriter log = System.Console.Error;
        StringWriter captured = new StringWriter();
        System.Console.SetError(captured);
        try
        {
            // Over these 121 frames the FPS debugger is expected to write "Framerate: 61" to
            // standard error twice.
            StandIn.RunFrames(121);
        }
        finally
        {
            // Restoring the stream in finally keeps a throwing frame from leaving Console.Error
            // redirected for later tests.
            System.Console.SetError(log);
        }
        Assert.Equal(new[] { true, false, false, true },
            new[] { GameManager.savedata[0, 115], GameManager.savedata[0, 116], GameManager.savedata[0, 125], GameManager.savedata[0, 126] });
        // Counting the exact text catches both a missing log line and an extra one.
        Assert.Equal(2, Regex.Matches(captured.ToString(), "Framerate: 61").Count);
        Play.NothingThrew();
    }
}
