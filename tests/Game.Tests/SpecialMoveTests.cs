using UnityEngine;
using Xunit;

/// <summary>J6 flying, J8 walljump, J9 rush.</summary>
public class SpecialMoveTests
{
    [Fact]
    public void J6_FlyingPadStartsAFlightThatSteersAndEndsOnStompOrAtMaxDistance()
    {
        SceneBuilder scene = Play.Floor();
        UserPlayer player = scene.player;
        FlyingPad pad = Play.CollisionBox("FlyingPad", new Vector3(0f, 0.5f, 2f), new Vector3(2f, 1f, 6f)).AddComponent<FlyingPad>();
        pad.maxdistance = 20f;
        MeshRenderer wing = SceneBuilder.NewRenderer("Wing", player.transform);
        Flugfluegel fluegel = wing.gameObject.AddComponent<Flugfluegel>();
        fluegel.restingFluegel = SceneBuilder.NewRenderer("RestingWing", player.transform, false);
        Transform apple = SceneBuilder.NewObject("FlightApple").AddComponent<FlightApple>().transform;
        StandIn.RunFrames(10);
        Assert.False(wing.enabled);
        Assert.True(fluegel.restingFluegel.enabled);

        // Harmless mistake: "a" on the pad before fly is learnt is only a jump.
        Input.SetButton("a", true);
        StandIn.RunFrames(8);
        Assert.False(player.flying);
        Input.SetButton("a", false);
        MovementTests.Land(player);
        Assert.False(player.flying);

        // Learnt: "a" on the pad lifts the player 0.6 a frame (plus the jump) for 5 frames, then it flies.
        player.moveset.fly = player.moveset.stomp = true;
        Input.SetButton("a", true);
        StandIn.RunFrames(5);
        Input.SetButton("a", false);
        Assert.True(player.flying);
        Assert.True(player.transform.position.y > 3f);
        StandIn.RunFrame();
        Assert.True(wing.enabled);
        Assert.False(fluegel.restingFluegel.enabled);

        // Level flight: 0.45 a frame straight ahead (+z); the apple 10 steps ahead of the player.
        Vector3 before = player.transform.position;
        StandIn.RunFrame();
        Vector3 step = player.transform.position - before;
        Assert.Equal(0f, step.x, 3);
        Assert.Equal(0f, step.y, 3);
        Assert.Equal(0.45f, step.z, 3);
        Assert.Equal(player.transform.position.z + 4.5f, apple.position.z, 3);
        Assert.Equal(player.transform.position.y, apple.position.y, 3);

        // "b" (stomp) ends the flight: straight down onto the pad again.
        Input.SetButton("b", true);
        StandIn.RunFrame();
        Input.SetButton("b", false);
        Assert.False(player.flying);
        Assert.True(player.stomping);
        MovementTests.Land(player);
        Assert.InRange(player.transform.position.y, 0f, 0.1f);
        StandIn.RunFrame();
        Assert.False(wing.enabled);
        Assert.True(fluegel.restingFluegel.enabled);

        // A second flight, steered right with the stick (2 degrees a frame), ends at maxdistance from the pad.
        Input.SetButton("a", true);
        StandIn.RunFrames(6);
        Input.SetButton("a", false);
        Assert.True(player.flying);
        Play.Axis("sx", 1f, 10);
        Assert.Equal(20f, player.transform.eulerAngles.y, 1);
        Play.RunUntil(() => !player.flying, 100);
        float distance = (player.transform.position - pad.transform.position).magnitude;
        Assert.InRange(distance, 20f, 20.5f);
        Assert.True(player.transform.position.x > 3f);
        Play.NothingThrew();
    }

    [Fact]
    public void J8_WalljumpWallLetsThePlayerSlideDownAndJumpOffWithA()
    {
        SceneBuilder scene = Play.Floor(size: MovementTests.FloorSize);
        UserPlayer player = scene.player;
        // A wall tile at x 4..5 and its walljump zone on the face toward the player (x 3.4..4).
        Tile wall = scene.AddTile(new Vector3(4.5f, 5f, 0f), new Vector3(1f, 10f, 16f));
        WalljumpWall walljump = Play.CollisionBox("Walljump", new Vector3(3.7f, 5f, 0f), new Vector3(0.6f, 10f, 16f))
            .AddComponent<WalljumpWall>();
        walljump.wall = wall;
        StandIn.RunFrames(10);

        // Harmless mistake: jumping at the wall before walljump is learnt; the player just falls back down.
        Input.SetAxis("sx", 1f);
        Input.SetButton("a", true);
        StandIn.RunFrames(25);
        Assert.Equal(WalljumpState.idle, walljump.state);
        Input.SetButton("a", false);
        MovementTests.Land(player);
        Assert.Equal(WalljumpState.idle, walljump.state);
        Assert.InRange(player.transform.position.x, 3.6f, 3.7f);

        // Learnt: up in a jump beside the wall, the stick pushed toward it sticks the player to the wall,
        // sliding 0.1 a frame.
        player.moveset.walljump = true;
        Input.SetAxis("sx", 0f);
        Input.SetButton("a", true);
        StandIn.RunFrames(12);
        Assert.Equal(WalljumpState.idle, walljump.state);
        Input.SetAxis("sx", 1f);
        StandIn.RunFrames(2);
        Input.SetButton("a", false);
        Assert.Equal(WalljumpState.slidingDown, walljump.state);
        Assert.False(player.enabled);
        float y = player.transform.position.y;
        StandIn.RunFrame();
        Assert.Equal(y - 0.1f, player.transform.position.y, 3);

        // "a" jumps off: 0.2 away from the wall and 0.4 up a frame; the player steers again after 15 frames.
        Input.SetButton("a", true);
        StandIn.RunFrame();
        Assert.Equal(WalljumpState.walljumped, walljump.state);
        Vector3 start = player.transform.position;
        StandIn.RunFrame();
        Vector3 step = player.transform.position - start;
        Assert.Equal(-0.2f, step.x, 3);
        Assert.Equal(0.4f, step.y, 3);
        StandIn.RunFrames(14);
        Assert.True(player.enabled);
        Input.SetButton("a", false);
        MovementTests.Land(player);
        StandIn.RunFrame();
        Assert.Equal(WalljumpState.idle, walljump.state);
        Assert.True(player.transform.position.x < 3f);
        Assert.InRange(player.transform.position.y, 0f, 0.1f);
        Play.NothingThrew();
    }

    /// <summary>A long floor toward +z with a rush zone (rushtimer 20) across the path at z 3, after 10 frames.</summary>
    static UserPlayer RushScene()
    {
        UserPlayer player = Play.Floor(size: new Vector3(40f, 1f, 100f), shift: new Vector3(0f, 0f, 40f)).player;
        Play.CollisionBox("Rush", new Vector3(0f, 0.5f, 3f), new Vector3(4f, 1f, 1f)).AddComponent<RushInitiator>().rushtimer = 20;
        StandIn.RunFrames(10);
        return player;
    }

    [Fact]
    public void J9_RushInitiatorForcesARushThatStopsRushtimerFramesAfterTheZone()
    {
        UserPlayer player = RushScene();

        // Harmless mistake: walking through the zone before sidestep (the rush move) is learnt: no rush.
        Play.Axis("sy", -1f, 15);
        Assert.False(player.rushing);
        Assert.Equal(4.5f, player.transform.position.z, 3);
        Play.Axis("sy", 1f, 15);

        // Learnt: the zone starts a rush along +z at 0.9 a frame with no input.
        player.moveset.sidestep = true;
        Input.SetAxis("sy", -1f);
        while (!player.rushing)
        {
            StandIn.RunFrame();
        }
        Input.SetAxis("sy", 0f);
        int rushFrames = 1;
        StandIn.RunFrames(3);
        rushFrames += 3;
        float z = player.transform.position.z;
        StandIn.RunFrame();
        rushFrames++;
        Assert.Equal(z + 0.9f, player.transform.position.z, 3);

        // The stick steers it 2 degrees a frame; held back, it slows to 0.6 a frame.
        Play.Axis("sx", 1f, 10);
        rushFrames += 10;
        Assert.Equal(20f, player.transform.eulerAngles.y, 1);
        Assert.True(player.transform.position.x > 2f);
        Vector3 before = player.transform.position;
        Play.Axis("sy", 1f, 1);
        rushFrames++;
        Assert.Equal(0.6f, (player.transform.position - before).magnitude, 3);

        // It stops 20 frames (rushtimer) after the last touch of the zone.
        while (player.rushing && rushFrames < 100)
        {
            StandIn.RunFrame();
            rushFrames++;
        }
        Assert.False(player.rushing);
        Assert.InRange(rushFrames, 20, 23);

        // A scene left during a rush does not keep the next scene's rush going.
        player.transform.position = new Vector3(0f, 0f, 3f);
        StandIn.RunFrame();
        Assert.True(player.rushing);
        player = RushScene();
        player.moveset.sidestep = true;
        player.transform.position = new Vector3(0f, 0f, 3f);
        StandIn.RunFrame();
        Assert.True(player.rushing);
        StandIn.RunFrames(25);
        Assert.False(player.rushing);
        Play.NothingThrew();
    }
}
