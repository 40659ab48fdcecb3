using UnityEngine;
using Xunit;

/// <summary>J12 floor puzzles and J13 harm and respawn.</summary>
public class WorldTests
{
    /// <summary>The floor under the player's feet, its top at the start's height.</summary>
    static readonly Vector3 FloorSize = new Vector3(30f, 1f, 30f);

    static DamageInducer Hazard(DamageType type, Vector3 position, Vector3 scale)
    {
        DamageInducer hazard = Play.CollisionBox(type.ToString(), position, scale).AddComponent<DamageInducer>();
        hazard.damageType = type;
        return hazard;
    }

    static Checkpoint AddCheckpoint(Vector3 position, bool onlySafe = false, bool onlyEasyMode = false)
    {
        Checkpoint checkpoint = Play.Box("Checkpoint", position, new Vector3(2f, 2f, 2f)).AddComponent<Checkpoint>();
        checkpoint.onlySafe = onlySafe;
        checkpoint.onlyEasyMode = onlyEasyMode;
        return checkpoint;
    }

    [Fact]
    public void J12_PushBlockSlidesOnTheGridToItsGoal()
    {
        SceneBuilder scene = Play.Floor(new Vector3(1f, 0f, 0f), FloorSize);
        Tile block = scene.AddTile(new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 1f));
        PushBlock push = block.gameObject.AddComponent<PushBlock>();
        push.leftBorder = scene.AddTile(new Vector3(0f, 0.5f, 0f), Vector3.one);
        push.rightBorder = scene.AddTile(new Vector3(9f, 0.5f, 0f), Vector3.one);
        push.backBorder = scene.AddTile(new Vector3(4f, 0.5f, -3f), Vector3.one);
        push.frontBorder = scene.AddTile(new Vector3(4f, 0.5f, 3f), Vector3.one);
        push.stoppingTiles = new Tile[] { scene.AddTile(new Vector3(7f, 0.5f, 0f), Vector3.one) };
        push.goalBlock = Play.Box("Goal", new Vector3(6f, 1f, 0f), Vector3.one);
        // The second block, two rows back.
        PushBlock second = scene.AddTile(new Vector3(4f, 1f, -2f), new Vector3(1f, 2f, 1f)).gameObject.AddComponent<PushBlock>();
        second.leftBorder = push.leftBorder;
        second.rightBorder = push.rightBorder;
        second.backBorder = push.backBorder;
        second.frontBorder = push.frontBorder;
        second.stoppingTiles = push.stoppingTiles;
        second.goalBlock = push.goalBlock;
        second.secondBlock = push;
        push.secondBlock = second;
        StandIn.RunFrames(10);

        // Jumping against the block does not push it: the player must push on the ground.
        Input.SetAxis("sx", 1f);
        Play.Press("a");
        Play.Axis("sx", 1f, 7);
        StandIn.RunFrames(20);
        Assert.Equal(2.2f, scene.player.transform.position.x, 1);
        Assert.Equal(3f, block.transform.position.x, 2);
        Assert.False(push.moving);

        // Walking into it makes it slide cell by cell until the stopping tile, onto the goal.
        Play.Axis("sx", 1f, 2);
        Assert.True(push.moving);
        Assert.Equal(6, push.x);
        StandIn.RunFrames(10);
        Assert.Equal(6f, block.transform.position.x, 2);
        Assert.False(push.moving);
        Assert.False(push.goalBlock.activeSelf);
        Assert.False(block.GetComponent<Renderer>().enabled);
        Assert.False(block.GetComponent<CollisionObject>().enabled);

        // The second block pushed to the right border; walking off the grid resets the puzzle,
        // the block on the goal with it.
        Play.Axis("sy", 1f, 7);
        Play.Axis("sx", 1f, 3);
        StandIn.RunFrames(10);
        Assert.Equal(8f, second.transform.position.x, 2);
        Play.Axis("sy", 1f, 15);
        Assert.True(push.goalBlock.activeSelf);
        Assert.Equal(3f, block.transform.position.x, 2);
        Assert.True(block.GetComponent<Renderer>().enabled && block.GetComponent<CollisionObject>().enabled);
        Play.NothingThrew();
    }

    [Fact]
    public void J12_MagicFloorCarriesThePlayerAndZonesPushIt()
    {
        // The floor beyond (x 4.5 to 15.5) holds the zones.
        SceneBuilder scene = Play.Floor(size: new Vector3(11f, 1f, 10f), shift: new Vector3(10f, 0f, 0f));
        // The magic floor: 16 steps of 2x2 cells kept round the player, one unit above the
        // spawner (8 grid cells of 1 unit); the spawner itself is no floor.
        Tile magic = scene.AddTile(new Vector3(0f, -1.5f, 0f), new Vector3(8f, 1f, 8f));
        magic.noCollision = true;
        StepSpawner spawner = magic.gameObject.AddComponent<StepSpawner>();
        spawner.xSteps = spawner.ySteps = 8;
        spawner.steps = new GameObject[16];
        for (int i = 0; i < 16; i++)
            spawner.steps[i] = scene.AddTile(new Vector3(50f, -50f, 0f), new Vector3(2f, 1f, 2f)).gameObject;
        Play.CollisionBox("Wind", new Vector3(8f, 1f, 0f), new Vector3(2f, 2f, 4f)).AddComponent<PushAway>().pushVector = new Vector3(-0.1f, 0f, 0f);
        Play.CollisionBox("Edge", new Vector3(12f, 1f, 0f), new Vector3(2f, 2f, 6f)).AddComponent<PushAwayFromEdge>();
        StandIn.RunFrames(10);
        Assert.Equal(new Vector3(1f, -0.5f, 0f), spawner.steps[4].transform.position);
        Assert.Equal(new Vector3(-1f, -0.5f, 0f), spawner.steps[14].transform.position);

        // Walking right, the steps follow the player's cell and it never falls.
        for (int i = 0; i < 12; i++)
        {
            Play.Axis("sx", 1f, 1);
            Assert.False(scene.player.falling);
        }
        Assert.Equal(3.6f, scene.player.transform.position.x, 1);
        Assert.Equal(0f, scene.player.transform.position.y, 1);
        Assert.Equal(new Vector3(3f, -0.5f, 0f), spawner.steps[14].transform.position);
        Assert.False(spawner.steps[0].activeSelf);
        Assert.False(spawner.steps[4].activeSelf);

        // A headwind slows the walk inside it; the edge zone pushes the player back out.
        Play.Axis("sx", 1f, 14);
        Assert.Equal(7.5f, scene.player.transform.position.x, 1);
        Play.Axis("sx", 1f, 26);
        Assert.InRange(scene.player.transform.position.x, 10.6f, 11f);
        Assert.Equal(0f, scene.player.transform.position.z, 2);
        Assert.False(scene.player.falling);
        Play.NothingThrew();
    }

    [Fact]
    public void J12_TouchedTilesFadeOrVanishAndFadedOnesComeBackOnDeath()
    {
        // Three tiles in a row: the floor at x 5, before it one that fades and a one-time one.
        SceneBuilder scene = Play.Floor(size: new Vector3(2f, 1f, 2f), shift: new Vector3(5f, 0f, 0f));
        Tile fading = scene.AddTile(new Vector3(0f, -0.5f, 0f), new Vector3(2f, 1f, 2f));
        OpacityManager opacity = fading.gameObject.AddComponent<OpacityManager>();
        opacity.maxVanishingTime = 60;
        opacity.opaqueMaterialSetter = SceneBuilder.NewMaterial();
        Tile once = scene.AddTile(new Vector3(2.5f, -0.5f, 0f), new Vector3(2f, 1f, 2f));
        OneTimeTouchSensor sensor = once.gameObject.AddComponent<OneTimeTouchSensor>();
        sensor.ticksound = once.gameObject.AddComponent<AudioSource>();
        Hazard(DamageType.kill, new Vector3(0f, -6f, 0f), new Vector3(20f, 1f, 20f));
        StandIn.RunFrames(10);
        Assert.Equal(1, OneTimeTouchSensor.counter);
        Assert.True(fading.GetComponent<Renderer>().material.color.a < 1f);

        // Standing on the one-time tile uses it up; once the player steps off it vanishes.
        Play.Axis("sx", 1f, 8);
        Assert.Equal(0, OneTimeTouchSensor.counter);
        Assert.True(sensor.ticksound.isPlaying);
        Assert.True(once.GetComponent<CollisionObject>().enabled);
        Play.Axis("sx", 1f, 12);
        Assert.False(once.GetComponent<CollisionObject>().enabled);
        Assert.False(once.GetComponent<Renderer>().enabled);

        // The platform touched at the start has faded away 60 frames later.
        StandIn.RunFrames(40);
        Assert.False(fading.GetComponent<CollisionObject>().enabled);
        Assert.False(fading.GetComponent<Renderer>().enabled);

        // Back where the one-time tile was, the player falls into the pit and dies: the faded
        // platform is back, opaque, and holds the player at the checkpoint; the used tile stays gone.
        Input.SetAxis("sx", -1f);
        Play.RunUntil(() => scene.player.transform.position == Vector3.zero, 40);
        Input.SetAxis("sx", 0f);
        Assert.Equal(Vector3.zero, scene.player.transform.position);
        Assert.Equal(6, scene.player.energy);
        Assert.True(fading.GetComponent<CollisionObject>().enabled);
        Assert.True(fading.GetComponent<Renderer>().enabled);
        Assert.Equal(1f, fading.GetComponent<Renderer>().material.color.a);
        Assert.False(once.GetComponent<CollisionObject>().enabled);
        StandIn.RunFrames(5);
        Assert.Equal(0f, scene.player.transform.position.y, 1);
        Play.NothingThrew();
    }

    [Fact]
    public void J13_HazardsCostEnergySinkToTheSafePointAndDeathReturnsToTheCheckpoint()
    {
        SceneBuilder scene = Play.Floor(Vector3.zero, FloorSize);
        UserPlayer player = scene.player;
        AddCheckpoint(new Vector3(3f, 0f, 0f));
        AddCheckpoint(new Vector3(7f, 0f, 0f), true);
        // Walking through an easy-mode checkpoint outside easy mode does nothing.
        Checkpoint easy = AddCheckpoint(new Vector3(9.5f, 0f, 0f), false, true);
        easy.transform.localScale = new Vector3(1f, 2f, 2f);
        Hazard(DamageType.hurt, new Vector3(11f, 0.5f, 0f), new Vector3(1f, 1f, 2f));
        Hazard(DamageType.sink, new Vector3(14f, 0.5f, 0f), new Vector3(1f, 1f, 2f));
        Hazard(DamageType.kill, new Vector3(10f, 0.5f, -3f), new Vector3(8f, 1f, 1f));
        StandIn.RunFrames(10);
        Assert.Equal(Vector3.zero, player.lastCheckpointPosition);
        Assert.False(easy.GetComponent<Renderer>().enabled);

        // Walking right: the checkpoint, the safe zone, the easy-mode zone, a hurt, then the water
        // sinks the player back to the last safe position at one energy less.
        Play.Axis("sx", 1f, 45);
        Assert.Equal(4, player.energy);
        Assert.Equal(3.9f, player.lastCheckpointPosition.x, 2);
        Assert.Equal(7.8f, player.lastSafePosition.x, 2);
        Assert.Equal(player.lastSafePosition, player.transform.position);
        Assert.True(player.tosafepointtimer > 0);
        StandIn.RunFrames(20);

        // The camera now looks along +x: forward walks back into the hurt, but the invincibility
        // frames of the first hit are not over yet.
        Play.Axis("sy", -1f, 12);
        Assert.Equal(11.4f, player.transform.position.x, 1);
        Assert.Equal(4, player.energy);

        // Right is now -z, into the kill zone: back at the checkpoint with full energy.
        Play.Axis("sx", 1f, 10);
        Assert.Equal(player.lastCheckpointPosition, player.transform.position);
        Assert.Equal(6, player.energy);
        Assert.Equal(3.9f, player.transform.position.x, 2);
        Play.NothingThrew();
    }

    [Fact]
    public void J13_FireballPushbackAndCrushingCostEnergy()
    {
        // Facing -z, so the camera is on the +z side; forward is -z and right is -x.
        SceneBuilder scene = Play.Floor(new Vector3(0f, 0f, -5f), FloorSize);
        UserPlayer player = scene.player;
        player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        GameObject ball = Play.Box("Fireball", new Vector3(0f, 0.5f, -25f), new Vector3(0.6f, 0.6f, 0.6f));
        ball.AddComponent<CollisionObject>().type = CollisionType.Sphere;
        ball.AddComponent<DamageInducer>().damageType = DamageType.hurt;
        ball.AddComponent<Fireball>().distanceToActivate = 19f;
        // Spikes standing on the floor push straight back, level.
        Hazard(DamageType.pushback, new Vector3(-3f, 0.5f, -8f), new Vector3(2f, 1f, 1f));
        Tile press = scene.AddTile(new Vector3(-3f, 4f, -3f), new Vector3(2f, 1f, 2f));
        press.driving = true;
        press.drivingSpeed = 0.2f;
        press.drivingEnd = new Vector3(-3f, 1f, -3f);
        press.canCrush = true;

        // 20 units ahead, the fireball is shot at the player and flies on past the camera.
        StandIn.RunFrames(10);
        Assert.True(ball.GetComponent<Renderer>().enabled);
        Assert.Equal(6, player.energy);
        StandIn.RunFrames(20);
        Assert.Equal(5, player.energy);
        // Its next shot comes within the invincibility frames.
        StandIn.RunFrames(45);
        Assert.Equal(5, player.energy);

        // Out of its lane, then forward into the spikes: one energy and pushed back.
        Play.Axis("sx", 1f, 10);
        StandIn.RunFrames(10);
        Play.Axis("sy", -1f, 9);
        Assert.Equal(4, player.energy);
        Assert.True(player.transform.position.z > -7.2f);

        // Back under the press: it crushes the player, who cannot move for 30 frames.
        Input.SetAxis("sy", 1f);
        int frames = 0;
        while (player.transform.position.z < -3.2f && frames++ < 40)
            StandIn.RunFrame();
        Input.SetAxis("sy", 0f);
        while (player.energy == 4 && frames++ < 80)
            StandIn.RunFrame();
        Assert.Equal(3, player.energy);
        Vector3 crushed = player.transform.position;
        Assert.Equal(-3f, crushed.x, 1);
        Assert.InRange(crushed.z, -4f, -2f);
        Play.Axis("sx", 1f, 20);
        Assert.Equal(crushed, player.transform.position);
        Play.NothingThrew();
    }

    [Fact]
    public void CheckpointBoundsAreStrictAndReachOneUnitAboveTheZone()
    {
        SceneBuilder scene = Play.Floor(new Vector3(0f, -3f, 0f), FloorSize);
        UserPlayer player = scene.player;
        AddCheckpoint(Vector3.zero);
        StandIn.RunFrames(10);
        Vector3 outside = player.lastCheckpointPosition;

        // The zone spans -1..1 on x and z and -1..2 in height (one unit above its top).
        Vector3[] inside = { new Vector3(0.99f, 0f, 0f), new Vector3(0f, 1.99f, 0f), new Vector3(0f, -0.99f, -0.99f) };
        Vector3[] faces = { new Vector3(1f, 0f, 0f), new Vector3(0f, 2f, 0f), new Vector3(0f, -1f, 0f), new Vector3(0f, 0f, -1f) };
        foreach (Vector3 position in faces)
        {
            player.transform.position = position;
            StandIn.RunFrame();
            Assert.Equal(outside, player.lastCheckpointPosition);
        }
        foreach (Vector3 position in inside)
        {
            player.transform.position = position;
            StandIn.RunFrame();
            Assert.Equal(position, player.lastCheckpointPosition);
            Assert.Equal(position, player.lastSafePosition);
        }
        Play.NothingThrew();
    }
}
