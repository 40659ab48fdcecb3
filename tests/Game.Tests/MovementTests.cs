using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>J4 moving, J5 learning moves, the jump chain rule and scripted movement (issue 7, slip 6).</summary>
public class MovementTests
{
    /// <summary>The usual floor: x -12..12, z -8..8.</summary>
    internal static readonly Vector3 FloorSize = new Vector3(24f, 1f, 16f);

    /// <summary>Runs frames until the player stands again under its own control.</summary>
    internal static void Land(UserPlayer player)
    {
        int frames = 0;
        do
        {
            StandIn.RunFrame();
        } while ((player.jumping || player.falling || !player.enabled) && ++frames < 200);
    }

    /// <summary>Holds "a" on the ground, releases it once the rise ends and lands; returns the rise of the first frame.</summary>
    static float Jump(UserPlayer player)
    {
        float y = player.transform.position.y;
        Input.SetButton("a", true);
        StandIn.RunFrame();
        float rise = player.transform.position.y - y;
        while (player.jumping)
        {
            StandIn.RunFrame();
        }
        Input.SetButton("a", false);
        Land(player);
        return rise;
    }

    [Fact]
    public void J4_PlayerWalksJumpsStompsSidestepsClimbsIsStoppedAndCaughtByAbsoluteZero()
    {
        // A step 0.3 high at x 3..5 and a wall at x 8..9.
        SceneBuilder scene = Play.Floor(size: FloorSize);
        scene.AddTile(new Vector3(4f, 0.15f, 0f), new Vector3(2f, 0.3f, 16f));
        scene.AddTile(new Vector3(8.5f, 1.5f, 0f), new Vector3(1f, 3f, 16f));
        StandIn.RunFrames(10);
        UserPlayer player = scene.player;

        // Walking: 0.3 per frame along +x on the floor.
        Input.SetAxis("sx", 1f);
        for (int i = 1; i <= 3; i++)
        {
            StandIn.RunFrame();
            Assert.Equal(0.3f * i, player.transform.position.x, 3);
            Assert.Equal(0f, player.transform.position.y, 3);
        }
        Input.SetAxis("sx", 0f);

        // A jump rises 0.4, then 0.36, 0.324 (10 % less each frame), and lands at its start height.
        Input.SetButton("a", true);
        float[] heights = new float[3];
        for (int i = 0; i < 3; i++)
        {
            StandIn.RunFrame();
            heights[i] = player.transform.position.y;
        }
        Assert.Equal(new[] { 0.4f, 0.76f, 1.084f }, heights, (a, b) => Mathf.Abs(a - b) < 0.001f);
        while (player.jumping)
        {
            StandIn.RunFrame();
        }
        Assert.True(player.transform.position.y > 3.4f);
        Input.SetButton("a", false);
        Land(player);
        Assert.InRange(player.transform.position.y, 0f, 0.1f);
        Assert.Equal(0.9f, player.transform.position.x, 3);

        // "b" in the air does nothing before stomp is learnt: the rise goes on.
        Input.SetButton("a", true);
        StandIn.RunFrames(4);
        Input.SetButton("b", true);
        float before = player.transform.position.y;
        StandIn.RunFrame();
        Assert.False(player.stomping);
        Assert.True(player.transform.position.y > before);
        Input.ReleaseAll();
        Land(player);

        // Once learnt, "b" in the air drops straight down 0.9 per frame and lands with the stomp sound.
        player.moveset.stomp = true;
        Input.SetButton("a", true);
        StandIn.RunFrames(6);
        Input.SetButton("b", true);
        StandIn.RunFrame();
        Assert.True(player.stomping);
        before = player.transform.position.y;
        StandIn.RunFrame();
        Assert.Equal(before - 0.9f, player.transform.position.y, 3);
        Assert.Equal(0.9f, player.transform.position.x, 3);
        Input.ReleaseAll();
        Land(player);
        StandIn.RunFrame();
        Assert.False(player.stomping);
        Assert.True(scene.soundManager.stompSound.isPlaying);
        Assert.InRange(player.transform.position.y, 0f, 0.1f);

        // A sidestep ("rb" while running with "x") moves 1 to the right per frame, 5 in all: facing +x
        // since the walk, that is toward -z.
        player.moveset.run = player.moveset.sidestep = true;
        Input.SetButton("x", true);
        StandIn.RunFrame();
        Input.SetButton("rb", true);
        for (int i = 1; i <= 6; i++)
        {
            StandIn.RunFrame();
            Assert.Equal(-Mathf.Min(i, 5), player.transform.position.z, 3);
        }
        Input.ReleaseAll();

        // Walking right: up the 0.3 step, down again, and stopped by the wall's face (x 8 less the radius 0.3).
        Input.SetAxis("sx", 1f);
        List<Vector3> path = new List<Vector3>();
        for (int i = 0; i < 50; i++)
        {
            StandIn.RunFrame();
            path.Add(player.transform.position);
        }
        Input.SetAxis("sx", 0f);
        Assert.Contains(path, p => p.x > 3.5f && p.x < 4.5f && Mathf.Abs(p.y - 0.3f) < 0.1f);
        Assert.Contains(path, p => p.x > 6f && p.x < 7f && Mathf.Abs(p.y) < 0.1f);
        Assert.InRange(player.transform.position.x, 7.5f, 7.71f);
        Assert.Equal(path[path.Count - 10].x, player.transform.position.x, 3);

        // Off the floor's edge (z -8) the player falls until absoluteZero holds it at a fixed height.
        Play.Axis("sy", 1f, 25);
        StandIn.RunFrames(60);
        float rest = player.transform.position.y;
        StandIn.RunFrames(5);
        Assert.Equal(rest, player.transform.position.y, 3);
        Assert.InRange(rest, player.absoluteZero - 1.2f, player.absoluteZero);
        Play.NothingThrew();
    }

    [Fact]
    public void JumpChainRisesAt04Then045Then05AndRestarts()
    {
        SceneBuilder scene = Play.Floor(size: new Vector3(400f, 1f, 16f));
        StandIn.RunFrames(10);
        UserPlayer player = scene.player;
        Input.SetAxis("sx", 1f);

        // Jumps right after each landing, with the stick held: 0.4, 0.45, 0.5, then the chain starts again.
        float[] rises = new float[4];
        for (int i = 0; i < 4; i++)
        {
            rises[i] = Jump(player);
        }
        Assert.Equal(new[] { 0.4f, 0.45f, 0.5f, 0.4f }, rises, (a, b) => Mathf.Abs(a - b) < 0.001f);
        // The third jump's flip ends in the air and sets the probe upright again.
        Assert.Equal(1f, scene.probe.transform.up.y, 4);

        // More than 20 frames on the ground break the chain.
        StandIn.RunFrames(25);
        Assert.Equal(0.4f, Jump(player), 3);

        // So does a rise with the stick let go.
        Input.SetAxis("sx", 0f);
        Jump(player);
        Input.SetAxis("sx", 1f);
        Assert.Equal(0.4f, Jump(player), 3);
        Play.NothingThrew();
    }

    [Fact]
    public void J5_MoveTeacherTeachesRunOnXAndTheMoveSetGatesIt()
    {
        SceneBuilder scene = Play.Floor(size: FloorSize);
        UserPlayer player = scene.player;
        MoveTeacher teacher = Play.Box("Teacher", new Vector3(5f, 0f, 0f), Vector3.one).AddComponent<MoveTeacher>();
        teacher.move = ToughtMove.run;
        teacher.learningtext = SceneBuilder.NewTextures(1);
        teacher.alreadylearnttext = SceneBuilder.NewTextures(1);
        teacher.exclamationmark = SceneBuilder.NewObject("Exclamation");
        teacher.ymarker = SceneBuilder.NewObject("Y");
        StandIn.RunFrames(10);
        Assert.False(GameManager.savedata[0, 199 - 1]);

        // Out of range, "x" with the stick walks at 0.3: run is not learnt.
        Input.SetButton("x", true);
        Play.Axis("sx", 1f, 3);
        Assert.Equal(0.9f, player.transform.position.x, 3);
        Input.SetButton("x", false);
        Play.Axis("sx", 1f, 5);
        Assert.True(teacher.ymarker.activeSelf);

        // In range, "x" shows the text and teaches run: AvailableMoveSet and save row 0, column 199 - 1.
        Play.Press("x");
        Assert.True(scene.gameManager.textbox);
        Assert.Same(teacher.learningtext[0], scene.textboxRenderer.material.mainTexture);
        Assert.True(player.moveset.run);
        Assert.True(GameManager.savedata[0, 199 - 1]);
        Assert.False(teacher.ymarker.activeSelf);
        Assert.False(teacher.exclamationmark.activeSelf);
        Play.Press("a");
        Assert.False(scene.gameManager.textbox);

        // Again: the already-learnt text; after it, "x" held with the stick runs at 0.6.
        Input.SetButton("x", true);
        StandIn.RunFrame();
        Assert.Same(teacher.alreadylearnttext[0], scene.textboxRenderer.material.mainTexture);
        Play.Press("a");
        float x = player.transform.position.x;
        Play.Axis("sx", 1f, 3);
        Assert.Equal(x + 1.8f, player.transform.position.x, 3);
        Play.NothingThrew();
    }

    [Fact]
    public void ScriptedMovementStepsTowardNegativeZ()
    {
        UserPlayer player = Play.Floor(size: FloorSize).player;
        StandIn.RunFrames(10);

        // autoZ -0.5 (the stick half down) moves -z, 0.075 per frame (a quarter of the full stick's),
        // until "10;end", also where a comma is the decimal separator.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            player.initMovementScript(new[] { "0;0;-0.5;0;0;0;0;0", "10;end" });
            StandIn.RunFrames(13);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.False(player.autoMovement);
        Play.Near(new Vector3(0f, 0f, -0.75f), player.transform.position);
        Play.NothingThrew();
    }
}
