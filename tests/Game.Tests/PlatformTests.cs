using UnityEngine;
using Xunit;

/// <summary>J10 on/off tiles and plates, J11 platforms and the tile rules they rest on.</summary>
public class PlatformTests
{
    // The look GameManager.onoffmaterial gives a switched-off tile (a copy of it once a script reads renderer.material).
    static bool ShowsOff(Tile tile)
    {
        return tile.GetComponent<Renderer>().sharedMaterial.name.StartsWith("OnOff");
    }

    SceneBuilder scene;
    Transform player;

    // A fresh scene with the player (player: its transform) at start and a tile of the given scale at the origin (top face at 0.5).
    Tile Platform(Vector3 scale, Vector3 start)
    {
        scene = SceneBuilder.Level(start);
        player = scene.player.transform;
        Play.FreshSaves();
        return scene.AddTile(new Vector3(0f, 0f, 0f), scale);
    }

    [Fact]
    public void J10_OnOffButtonSwitchesEveryOnOffTileOnceLearnt()
    {
        Tile upper = Platform(new Vector3(4f, 1f, 4f), new Vector3(0f, 1f, 0f));
        upper.onOffMove = true;
        // Begins off: tile and volume disabled in the scene, TileInitCaller initialises it.
        Tile lower = scene.AddTile(new Vector3(0f, -3f, 0f), new Vector3(4f, 1f, 4f));
        lower.onOffMove = true;
        lower.enabled = false;
        lower.GetComponent<CollisionObject>().enabled = false;
        lower.gameObject.AddComponent<TileInitCaller>();
        scene.gameManager.onoffmaterial.name = "OnOff";
        StandIn.RunFrames(12);
        Assert.True(lower.initiated);
        Assert.True(ShowsOff(lower));
        Assert.False(ShowsOff(upper));
        Assert.Equal(0.5f, player.position.y, 3);

        // Not learnt yet: "y" changes nothing.
        Play.Press("y");
        StandIn.RunFrames(5);
        Assert.True(upper.collisionObject.enabled);
        Assert.False(lower.collisionObject.enabled);
        Assert.Equal(0.5f, player.position.y, 3);

        // Learnt (save row 0, column 199 - 6): "y" swaps both, the player drops onto the lower tile.
        scene.gameManager.setMoveInSave(6, true);
        scene.player.moveset.initFromSave();
        Play.Press("y");
        Assert.False(upper.collisionObject.enabled);
        Assert.False(upper.enabled);
        Assert.True(ShowsOff(upper));
        Assert.True(lower.collisionObject.enabled);
        Assert.True(lower.enabled);
        Assert.False(ShowsOff(lower));
        StandIn.RunFrames(20);
        Assert.InRange(player.position.y, -2.5f, -2.4f);
        StandIn.RunFrames(5);

        // O, held for two frames, swaps back once.
        Input.SetKey(KeyCode.O, true);
        StandIn.RunFrames(2);
        Input.SetKey(KeyCode.O, false);
        StandIn.RunFrame();
        Assert.True(upper.collisionObject.enabled);
        Assert.False(ShowsOff(upper));
        Assert.False(lower.collisionObject.enabled);
        Assert.True(ShowsOff(lower));
        Play.NothingThrew();
    }

    [Fact]
    public void J10_OnOffPlatesToggleUnderfootEndangerTheLastPlateAndReset()
    {
        Platform(new Vector3(20f, 1f, 4f), new Vector3(0f, 1f, 0f));
        // Two plates on the floor, x 2..4 (noBackForth) and 4..6.
        OnOffPlate[] plates = new OnOffPlate[2];
        for (int i = 0; i < 2; i++)
        {
            plates[i] = Play.Box("Plate" + i, new Vector3(3f + 2f * i, 0.5f, 0f), new Vector3(2f, 0.1f, 2f)).AddComponent<OnOffPlate>();
            plates[i].onMaterial = SceneBuilder.NewMaterial();
            plates[i].offMaterial = SceneBuilder.NewMaterial();
            plates[i].dangerousMaterial = SceneBuilder.NewMaterial();
        }
        plates[0].noBackForth = true;
        plates[0].ticksound = plates[0].gameObject.AddComponent<AudioSource>();
        StandIn.RunFrames(10);

        // Stepping on the first plate switches it on.
        Play.Axis("sx", 1f, 8);
        StandIn.RunFrame();
        Assert.True(plates[0].on);
        Assert.Same(plates[0].onMaterial, plates[0].GetComponent<Renderer>().sharedMaterial);
        Assert.True(plates[0].ticksound.isPlaying);
        Assert.False(plates[1].on);
        // Stepping off every plate resets the puzzle.
        Play.Axis("sx", -1f, 3);
        StandIn.RunFrames(2);
        Assert.False(plates[0].on);
        Assert.False(plates[0].currentlyDangerous);

        // Across both: each switches on, the noBackForth plate just left turns dangerous.
        Play.Axis("sx", 1f, 9);
        StandIn.RunFrame();
        Assert.Equal(4.2f, player.position.x, 3);
        Assert.True(plates[0].on);
        Assert.True(plates[1].on);
        Assert.True(plates[0].currentlyDangerous);
        Assert.Same(plates[0].dangerousMaterial, plates[0].GetComponent<Renderer>().sharedMaterial);
        // Stepping back onto it kills: the player is back at the start, every plate reset.
        Play.Axis("sx", -1f, 1);
        StandIn.RunFrame();
        Play.Near(new Vector3(0f, 1f, 0f), player.position);
        Assert.False(plates[0].on || plates[1].on || plates[0].currentlyDangerous);
        Play.NothingThrew();
    }

    [Fact]
    public void J11_DrivingPlatformCarriesThePlayerAlongItsRail()
    {
        Tile lift = Platform(new Vector3(4f, 1f, 4f), new Vector3(0f, 1.5f, 0f));
        lift.driving = true;
        lift.drivingEnd = new Vector3(3f, 0f, 0f);
        lift.drivingSpeed = 0.1f;
        lift.stopAtEndFrames = 30;
        GameObject rail = SceneBuilder.NewObject("Rail");
        StandIn.MakePrefab(rail);
        SceneBuilder.NewObject("Rails").AddComponent<MovingPlatformRail>().railplatform = rail;
        // A lamp that rides along with the platform and turns.
        GameObject lamp = SceneBuilder.NewObject("Lamp");
        lamp.transform.position = new Vector3(1f, 2f, 0f);
        lamp.AddComponent<MoveSynchronisator>().referenceTile = lift;
        lamp.AddComponent<Rotator>().ignoreRenderer = true;

        // Still falling: the platform drives on without the player.
        StandIn.RunFrames(10);
        Assert.Equal(0.9f, lift.transform.position.x, 3);
        Assert.Equal(0f, player.position.x);
        // Landed on it: carried to the end of the path, a walk with the stick (toward +z) on top.
        StandIn.RunFrames(5);
        Play.Axis("sy", -1f, 3);
        StandIn.RunFrames(13);
        Play.Near(new Vector3(3f, 0f, 0f), lift.transform.position);
        Assert.Equal(2.1f, player.position.x, 3);
        Assert.Equal(0.9f, player.position.z, 3);
        Assert.InRange(player.position.y, 0.5f, 0.6f);
        Play.Near(new Vector3(4f, 2f, 0f), lamp.transform.position);
        Assert.Equal(62f, lamp.transform.rotation.eulerAngles.y, 1);
        // A jump while it waits at the end (stopAtEndFrames) lands back on it ...
        StandIn.RunFrames(4);
        Play.Press("a", 3);
        Assert.True(player.position.y > 1.5f);
        StandIn.RunFrames(21);
        Assert.InRange(player.position.y, 0.5f, 0.6f);
        Assert.Equal(2.1f, player.position.x, 3);
        // ... and it carries the player back.
        StandIn.RunFrames(20);
        Assert.Equal(1.2f, lift.transform.position.x, 3);
        Assert.Equal(0.3f, player.position.x, 3);

        // One rail, centred on the path, as long as it, turned along x.
        GameObject laid = System.Array.Find(Object.FindObjectsOfType<GameObject>(), go => go.name == "Rail");
        Play.Near(new Vector3(1.5f, 0f, 0f), laid.transform.position);
        Assert.Equal(3f, laid.transform.localScale.z, 3);
        Assert.Equal(90f, laid.transform.rotation.eulerAngles.y, 1);
        Play.NothingThrew();
    }

    [Fact]
    public void TileBehavioursCarryTiltDropBounceAndPushThePlayer()
    {
        Vector3 above = new Vector3(0.5f, 3f, 0f);
        // Rotating about y, 3 degrees a frame: the player, landed 0.5 off the axis, is carried round.
        Tile tile = Platform(new Vector3(4f, 1f, 4f), above);
        tile.rotatingAroundY = true;
        tile.rotationspeed = 3f;
        StandIn.RunFrames(47);
        Assert.Equal(141f, tile.transform.rotation.eulerAngles.y, 1);
        // A quarter turn since it landed (at 51 degrees).
        Assert.Equal(0f, player.position.x, 2);
        Assert.Equal(-0.5f, player.position.z, 2);
        Play.NothingThrew();

        // Seesaw about x: the player's weight at z = 2 tilts that end down, and the player with it.
        tile = Platform(new Vector3(2f, 1f, 6f), new Vector3(0f, 3f, 2f));
        tile.seesawingAroundX = tile.rotatingAroundX = true;
        StandIn.RunFrames(50);
        Assert.InRange(tile.transform.rotation.eulerAngles.x, 15f, 25f);
        Assert.True(player.position.y < 0f);
        Play.NothingThrew();

        // Swinging about z (swingaxisdirection) from a pivot 3 above, 2.5 degrees a frame between -15
        // and 15: the player who landed on it (1.02 off its centre) swings along to both ends.
        tile = Platform(new Vector3(4f, 1f, 4f), above);
        tile.swinging = true;
        tile.rotationMidPoint = new Vector3(0f, 3f, 0f);
        tile.minswingdegree = -15f;
        tile.maxswingdegree = 15f;
        tile.swingspeed = 2.5f;
        Vector3 end = new Vector3(3f * Mathf.Sin(Mathf.PI / 12f), 3f - 3f * Mathf.Cos(Mathf.PI / 12f), 0f);
        foreach (int frames in new int[] { 32, 13 })
        {
            StandIn.RunFrames(frames);
            Play.Near(end, tile.transform.position);
            Assert.Equal(1.02f, player.position.x - end.x, 2);
            Assert.InRange(player.position.y - end.y, 0.5f, 0.6f);
            end.x = -end.x;
        }
        // A swinging block beside the player swings into him and pushes him along (as far as it
        // moved, 1.29) but not back.
        scene = Play.Floor();
        tile = scene.AddTile(new Vector3(1f, 0.7f, 0f), new Vector3(1f, 1f, 4f));
        tile.swinging = true;
        tile.rotationMidPoint = new Vector3(0f, 5f, 0f);
        tile.minswingdegree = -15f;
        tile.maxswingdegree = 15f;
        tile.swingspeed = -2.5f;
        player = scene.player.transform;
        StandIn.RunFrames(6);
        Assert.Equal(-1.29f, player.position.x, 2);
        StandIn.RunFrames(13);
        Assert.Equal(2.29f, tile.transform.position.x, 2);
        Assert.Equal(-1.29f, player.position.x, 2);
        Play.NothingThrew();

        // Falling: shakes from the landing, harder from half of timeBeforeDrop, then drops 0.6 a
        // frame with the player on it, and is back at its start after resetTimer frames.
        tile = Platform(new Vector3(4f, 1f, 4f), above);
        tile.falling = true;
        tile.timeBeforeDrop = 20;
        tile.resetTimer = 30;
        tile.shaker = SceneBuilder.NewRenderer("Shaker", tile.transform).gameObject.AddComponent<Shaker>();
        StandIn.RunFrames(20);
        Assert.True(tile.shaker.shaking);
        Assert.Equal(ShakingIntensity.Medium, tile.shaker.intensity);
        Assert.Equal(0f, tile.transform.position.y);
        StandIn.RunFrames(10);
        Assert.Equal(ShakingIntensity.High, tile.shaker.intensity);
        StandIn.RunFrames(10);
        Assert.False(tile.shaker.shaking);
        Assert.Equal(-2.4f, tile.transform.position.y, 3);
        Assert.InRange(player.position.y - tile.transform.position.y, 0.5f, 0.6f);
        StandIn.RunFrames(30);
        Assert.Equal(0f, tile.transform.position.y);
        Play.NothingThrew();

        // Bouncing: standing on it launches the player up again.
        tile = Platform(new Vector3(4f, 1f, 4f), above);
        tile.bouncing = true;
        tile.bouncestrength = 0.5f;
        StandIn.RunFrames(18);
        Assert.InRange(player.position.y, 0.5f, 0.6f);
        StandIn.RunFrames(10);
        Assert.True(player.position.y > 2.2f);
        Assert.True(scene.soundManager.jump2Sound.isPlaying);
        Play.NothingThrew();

        // Conveyor belt: pushes the player along its forward (+z) 0.1 a frame from the landing on.
        tile = Platform(new Vector3(4f, 1f, 8f), above);
        tile.conveyerbeltspeed = 0.1f;
        StandIn.RunFrames(30);
        Assert.Equal(1.3f, player.position.z, 3);
        Play.NothingThrew();

        // Touch-activated: still until touched, drives while the player is on it, stops when he
        // walks off and is back at its start resetTimer (20) frames later.
        tile = Platform(new Vector3(2f, 1f, 2f), above);
        tile.driving = tile.movingOnlyWhenTouched = true;
        tile.drivingEnd = new Vector3(4f, 0f, 0f);
        tile.drivingSpeed = 0.1f;
        tile.resetTimer = 20;
        StandIn.RunFrames(16);
        Assert.Equal(0f, tile.transform.position.x);
        StandIn.RunFrames(14);
        Assert.Equal(1.3f, tile.transform.position.x, 3);
        Play.Axis("sx", -1f, 8);
        Assert.Equal(1.9f, tile.transform.position.x, 3);
        StandIn.RunFrames(10);
        Assert.Equal(1.9f, tile.transform.position.x, 3);
        StandIn.RunFrames(10);
        Assert.Equal(0f, tile.transform.position.x);
        Play.NothingThrew();

        // ForwardDrivingManager: waits (tile off) until stepped on, drives forward to the end and
        // stays, and goes back to its start, off again, once the player is 3 or more away.
        tile = Platform(new Vector3(2f, 1f, 2f), above);
        tile.driving = tile.drivingOnlyForward = true;
        tile.drivingEnd = new Vector3(2f, 0f, 0f);
        tile.drivingSpeed = 0.1f;
        tile.gameObject.AddComponent<ForwardDrivingManager>().resetdistance = 3f;
        StandIn.RunFrames(16);
        Assert.False(tile.enabled);
        Assert.InRange(tile.transform.position.x, 0f, 0.1f);
        StandIn.RunFrames(24);
        Assert.True(tile.enabled);
        Assert.Equal(2f, tile.transform.position.x, 3);
        Play.Axis("sx", -1f, 13);
        Assert.False(tile.enabled);
        Assert.Equal(0f, tile.transform.position.x, 3);
        Play.NothingThrew();
    }

    // The ground effect under the player, looked up as UserPlayer.checkGround does (probe 0.3 lower).
    GroundEffect Ground()
    {
        scene.probe.transform.position += new Vector3(0f, -0.3f, 0f);
        GroundEffect effect = scene.gameManager.getGroundEffect(scene.probe.collisionObject);
        scene.probe.transform.position += new Vector3(0f, 0.3f, 0f);
        return effect;
    }

    [Fact]
    public void PassFromBelowCrushKillAndGroundEffectRules()
    {
        // Pass from below: a jump goes up through the shelf and lands on its top (2.6); a plain
        // shelf stops the head and the player lands back on the floor.
        foreach (bool pass in new bool[] { false, true })
        {
            Platform(new Vector3(10f, 1f, 10f), new Vector3(0.5f, 1f, 0f));
            scene.AddTile(new Vector3(0f, 2.5f, 0f), new Vector3(4f, 0.2f, 4f)).passFromBelow = pass;
            StandIn.RunFrames(12);
            Play.Press("a", 3);
            StandIn.RunFrames(40);
            float floor = pass ? 2.6f : 0.5f;
            Assert.InRange(player.position.y, floor, floor + 0.1f);
            Play.NothingThrew();
        }

        // A press with crushKill kills instead of costing energy: the player is back at his start
        // (the checkpoint), and the death's gameOverReseter puts the press back at its start.
        Platform(new Vector3(10f, 1f, 10f), new Vector3(0.5f, 1f, 0f));
        Tile press = scene.AddTile(new Vector3(0f, 3f, 0f), new Vector3(2f, 1f, 2f));
        press.driving = press.canCrush = press.crushKill = true;
        press.drivingEnd = new Vector3(0f, 1f, 0f);
        press.drivingSpeed = 0.1f;
        Reseter reseter = SceneBuilder.NewObject("Reseter").AddComponent<Reseter>();
        reseter.tilesToReset = new Tile[] { press };
        reseter.keysToReset = new Key[0];
        reseter.locksToReset = new Lock[0];
        reseter.touchSensorsToReset = new OneTimeTouchSensor[0];
        scene.player.gameOverReseter = reseter;
        StandIn.RunFrames(9);
        Assert.InRange(player.position.y, 0.5f, 0.6f);
        Assert.Equal(2.2f, press.transform.position.y, 3);
        StandIn.RunFrame();
        Assert.Equal(1f, player.position.y, 3);
        Assert.Equal(3f, press.transform.position.y, 3);
        Assert.Equal(6, scene.player.energy);
        Play.NothingThrew();

        // Ground effects (issue 7, slip 4): a runnable uneven surface is runnable and neither
        // rotating nor far-camera; an increasedDistance tile moves the camera out, not rotating.
        Tile runnable = Platform(new Vector3(4f, 1f, 4f), new Vector3(0.5f, 1f, 0f));
        runnable.runnableUnevenSurface = true;
        scene.AddTile(new Vector3(4f, 0f, 0f), new Vector3(4f, 1f, 4f)).increasedDistance = true;
        StandIn.RunFrames(10);
        GroundEffect effect = Ground();
        Assert.True(effect.runnableUnevenSurface);
        Assert.False(effect.rotating || effect.increasedDistance);
        Assert.False(scene.camera.doubleDistance);
        Play.Axis("sx", 1f, 12);
        StandIn.RunFrame();
        Assert.InRange(player.position.x, 2.3f, 6f);
        effect = Ground();
        Assert.True(effect.increasedDistance);
        Assert.False(effect.rotating || effect.runnableUnevenSurface);
        Assert.True(scene.camera.doubleDistance);
        Play.NothingThrew();
    }
}
