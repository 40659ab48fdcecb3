/*
 * Xunit tests for the logic switches and gates, the Timer with its TimerController reaction modes,
 * the time bar and the nonogram board. Small helpers build each piece with SceneBuilder on the
 * floor from KeyLockTests.FloorWithTimeBar. One Timer is the state that several controllers share;
 * it flips its tictoc every 3 frames, or on each jump. The tests drive the player with Play and
 * advance frames with StandIn. They then check Tile enabled and active, CollisionObject isActive,
 * renderer materials and colours, and save entries, and each ends with Play.NothingThrew.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J17 logic, J18 timers, J19 nonogram, then the gate types and TimerController modes.</summary>
public class LogicTimerNonoTests
{
    /// <summary>
    /// Each signal gets its own renderer object, so its colour can be read back through its
    /// renderer.
    /// </summary>
    static LogicsSignal AddSignal(bool value)
    {
        LogicsSignal signal = SceneBuilder.NewRenderer("Signal").gameObject.AddComponent<LogicsSignal>();
        signal.value = value;
        return signal;
    }

    /// <summary>
    /// The arrays are copied into new lists. The two new materials are distinct objects, so tests
    /// tell the active state from the inactive one by reference.
    /// </summary>
    static LogicsGate AddGate(LogicsGateType type, LogicsSignal[] inputs, LogicsSignal[] outputs)
    {
        LogicsGate gate = SceneBuilder.NewRenderer("Gate").gameObject.AddComponent<LogicsGate>();
        gate.type = type;
        gate.inputSignals = new List<LogicsSignal>(inputs);
        gate.outputSignals = new List<LogicsSignal>(outputs);
        gate.materialActive = SceneBuilder.NewMaterial();
        gate.materialInactive = SceneBuilder.NewMaterial();
        return gate;
    }

    /// <summary>
    /// A flat box 0.4 high, centred at y 0.2, lies on the floor at x. The player stomps it to set
    /// its signal.
    /// </summary>
    static LogicsSwitch AddSwitch(float x, LogicsSignal signal)
    {
        LogicsSwitch sw = Play.CollisionBox("Switch", new Vector3(x, 0.2f, 0f), new Vector3(1f, 0.4f, 1f)).AddComponent<LogicsSwitch>();
        sw.signal = signal;
        return sw;
    }

    /// <summary>
    /// The helper adds a unit tile at (x, 1, 6) with a controller on the given timer. The on and
    /// off materials are separate objects so they can be compared by reference.
    /// </summary>
    static TimerController AddTimed(SceneBuilder scene, float x, Timer timer, TimerReactionType type)
    {
        TimerController controller = scene.AddTile(new Vector3(x, 1f, 6f), Vector3.one).gameObject.AddComponent<TimerController>();
        controller.timer = timer;
        controller.reactionType = type;
        controller.onMaterial = SceneBuilder.NewMaterial();
        controller.offMaterial = SceneBuilder.NewMaterial();
        return controller;
    }

    /// <summary>The floor with the time bar and a timer that toggles every 3 frames, or on each jump.</summary>
    static Timer TimerScene(out SceneBuilder scene, bool activatedByJump = false)
    {
        // The scene is returned through out because the timer tests need both the scene and the
        // timer.
        scene = KeyLockTests.FloorWithTimeBar();
        Timer timer = SceneBuilder.NewObject("Timer").AddComponent<Timer>();
        timer.frames = 3;
        timer.activatedByJump = activatedByJump;
        return timer;
    }

    [Fact]
    public void J17_StompedSwitchesFeedAnAndGateThatShowsItsPlatform()
    {
        SceneBuilder scene = KeyLockTests.FloorWithTimeBar();
        // The AND gate starts with both inputs and its output false.
        LogicsSignal a = AddSignal(false), b = AddSignal(false), output = AddSignal(false);
        LogicsSwitch switchA = AddSwitch(3f, a);
        AddSwitch(6f, b);
        LogicsGate gate = AddGate(LogicsGateType.and, new[] { a, b }, new[] { output });
        // A far switch that mirrors switch A, and two signals that follow the output in a chain.
        LogicsSwitch mirror = AddSwitch(40f, AddSignal(false));
        mirror.synchronised = true;
        mirror.synchroSwitch = switchA;
        // The chain output → follower → chainEnd checks that a change passes along two
        // synchroSignal links in the same stomp.
        LogicsSignal follower = AddSignal(false), chainEnd = AddSignal(false);
        follower.synchroSignal = output;
        chainEnd.synchroSignal = follower;
        GameObject platform = scene.AddTile(new Vector3(0f, 1f, 6f), new Vector3(2f, 0.5f, 2f)).gameObject;
        // The platform is attached to the output, so it stays hidden while the output is false.
        output.attachedGameObject = platform;
        StandIn.RunFrames(10);
        // Stomp is granted after the start frames, before the first jump.
        scene.player.moveset.stomp = true;
        Assert.False(platform.activeSelf);

        // Ten frames walking right bring the player over the switch at x 3.
        Play.Axis("sx", 1f, 10);
        KeyLockTests.JumpAndStomp();
        // Only input a is true, so AND stays false. Both switch A and its mirror show a's
        // activeColor.
        Assert.True(a.value);
        Assert.Equal(a.activeColor, switchA.GetComponent<Renderer>().material.color);
        Assert.Equal(a.activeColor, mirror.GetComponent<Renderer>().material.color);
        Assert.False(output.value);
        Assert.False(platform.activeSelf);
        // Another ten frames reach the switch at x 6.
        Play.Axis("sx", 1f, 10);
        KeyLockTests.JumpAndStomp();
        // With b set, the gate output and the end of the chain are true after that one stomp, and
        // the platform shows.
        Assert.True(b.value && output.value && chainEnd.value);
        Assert.True(platform.activeSelf);
        Assert.Same(gate.materialActive, gate.GetComponent<Renderer>().sharedMaterial);
        Play.NothingThrew();
    }

    [Fact]
    public void J18_TimersToggleAndCycleTilesAndTheTimeBarRunsDown()
    {
        Timer timer = TimerScene(out SceneBuilder scene);
        TimerController toggled = AddTimed(scene, 0f, timer, TimerReactionType.EnableDisable);
        TimerController[] cycle = new TimerController[3];
        for (int i = 0; i < 3; i++)
        {
            // The three modulo tiles at x 2, 4 and 6 take indices 0, 1 and 2 of modulo 3, so
            // exactly one of them is on at a time.
            cycle[i] = AddTimed(scene, 2f + 2f * i, timer, TimerReactionType.EnableModulo);
            cycle[i].modulo = 3;
            cycle[i].moduloIndex = i;
        }
        // Grinding obstacles (no Tile) take turns the same way, and hit a grinder across them in theirs.
        GrindingObstacle[] obstacles = new GrindingObstacle[3];
        for (int i = 0; i < 3; i++)
        {
            // The obstacles repeat the cycle at z -6, at the same x positions.
            obstacles[i] = Play.CollisionBox("Obstacle" + i, new Vector3(2f + 2f * i, 1f, -6f), Vector3.one).AddComponent<GrindingObstacle>();
            TimerController controller = obstacles[i].gameObject.AddComponent<TimerController>();
            controller.timer = timer;
            controller.reactionType = TimerReactionType.EnableModulo;
            controller.modulo = 3;
            controller.moduloIndex = i;
        }
        // The grinder spans x 1 to 7 and overlaps all three obstacle boxes. That makes "enabled
        // and colliding" pick out only the obstacle whose turn it is.
        CollisionObject grinder = Play.CollisionBox("Grinder", new Vector3(4f, 1f, -6f), new Vector3(6f, 0.5f, 0.5f)).GetComponent<CollisionObject>();
        Tile tile = toggled.GetComponent<Tile>();
        int[] on = new int[4], hit = new int[4];
        for (int step = 0; step < 4; step++)
        {
            // Checks fall at frames 1, 4, 7 and 10, one timer flip apart. The toggled tile is on
            // at the even steps.
            StandIn.RunFrames(step == 0 ? 1 : 3);
            Assert.Equal(step % 2 == 0, tile.enabled);
            Assert.Equal(step % 2 == 0, toggled.GetComponent<CollisionObject>().isActive);
            // Materials are checked only from the second step on.
            if (step > 0)
                Assert.Same(step % 2 == 0 ? toggled.onMaterial : toggled.offMaterial, toggled.GetComponent<Renderer>().sharedMaterial);
            // This records which cycle tile is enabled; at every step exactly one has an active
            // collision.
            on[step] = System.Array.FindIndex(cycle, c => c.GetComponent<Tile>().enabled);
            Assert.Single(cycle, c => c.GetComponent<CollisionObject>().isActive);
            hit[step] = System.Array.FindIndex(obstacles, o => o.enabled && o.GetComponent<CollisionObject>().collisionDetection(grinder));
        }
        // The index follows step % 3, so step 3 wraps back to tile 0.
        Assert.Equal(new[] { 0, 1, 2, 0 }, on);
        // The obstacles take turns in the same order as the tiles.
        Assert.Equal(on, hit);

        Transform bar = TimeBar.instance.transform;
        // After 15 of the 30 informed frames the bar is at scale 0.5, that is 15/30. After all 30
        // it is hidden and the time bar is disabled.
        TimeBar.instance.inform(30);
        StandIn.RunFrames(15);
        Assert.Equal(0.5f, bar.localScale.x, 3);
        Assert.True(bar.GetComponent<Renderer>().enabled);
        StandIn.RunFrames(15);
        Assert.False(bar.GetComponent<Renderer>().enabled || TimeBar.instance.enabled);
        Play.NothingThrew();
    }

    [Fact]
    public void TimerOnJumpTogglesOnceAtEachJumpStart()
    {
        // With activatedByJump the timer ignores its 3 frames and flips only when a jump starts.
        Timer timer = TimerScene(out _, true);
        StandIn.RunFrames(10);
        Assert.False(timer.tictoc);
        // "a" held for the two rising frames of the jump: one toggle; the next jump toggles back.
        Play.Press("a", 2);
        Assert.True(timer.tictoc);
        // Thirty frames let the first jump land before the second press.
        StandIn.RunFrames(30);
        Play.Press("a");
        Assert.False(timer.tictoc);
        Play.NothingThrew();
    }

    [Fact]
    public void GateTypesComputeTheirOutputs()
    {
        KeyLockTests.FloorWithTimeBar();
        // Each row holds a gate type, its two inputs and the expected output.
        var cases = new (LogicsGateType type, bool a, bool b, bool expected)[]
        {
            (LogicsGateType.or, false, true, true),
            (LogicsGateType.not, true, false, false),
            (LogicsGateType.branch, true, false, true),
            (LogicsGateType.equivalence, false, false, true),
        };
        var gates = new List<LogicsGate>();
        foreach (var c in cases)
        {
            // Outputs start at the opposite of the expected value, so a passing check proves the
            // gate wrote them. Each gate has two outputs.
            gates.Add(AddGate(c.type, new[] { AddSignal(c.a), AddSignal(c.b) },
                new[] { AddSignal(!c.expected), AddSignal(!c.expected) }));
        }
        StandIn.RunFrames(2);
        for (int i = 0; i < cases.Length; i++)
        {
            LogicsSignal output = gates[i].outputSignals[0];
            Assert.Equal(cases[i].expected, output.value);
            // The output's colour and the gate's material must both follow the computed value.
            Assert.Equal(cases[i].expected ? output.activeColor : output.passiveColor, output.renderer.material.color);
            Assert.Same(cases[i].expected ? gates[i].materialActive : gates[i].materialInactive, gates[i].GetComponent<Renderer>().sharedMaterial);
        }
        // The branch gate writes its second output as well as its first.
        Assert.True(gates[2].outputSignals[1].value);
        Play.NothingThrew();
    }

    [Fact]
    public void TimerControllerModesForTimeSwapAndTurnActiveTurnInactive()
    {
        Timer timer = TimerScene(out SceneBuilder scene);
        TimerController activeForTime = AddTimed(scene, 0f, timer, TimerReactionType.TurnActiveForTime);
        TimerController enableForTime = AddTimed(scene, 2f, timer, TimerReactionType.EnableForTime);
        TimerController swap = AddTimed(scene, 4f, timer, TimerReactionType.SwapStartAndEnd);
        TimerController turn = AddTimed(scene, 6f, timer, TimerReactionType.TurnActiveTurnInactive);
        // Both for-time modes stay on for 2 frames after a timer flip.
        activeForTime.activeFrames = enableForTime.activeFrames = 2;
        Tile swapTile = swap.GetComponent<Tile>();
        // Only the end is set. After the swap, start and end trade places, and the end becomes (4,
        // 1, 6), where the tile was placed.
        swapTile.drivingEnd = new Vector3(4f, 5f, 6f);
        // The renderer is turned off by hand before the first frame.
        turn.GetComponent<Renderer>().enabled = false;

        // On frame 1 the for-time tiles and the turn tile are all off.
        StandIn.RunFrames(1);
        Assert.False(activeForTime.GetComponent<Tile>().active);
        Assert.False(enableForTime.GetComponent<Tile>().enabled);
        Assert.False(turn.GetComponent<Tile>().enabled || turn.GetComponent<CollisionObject>().isActive);
        // By frame 4 the first flip has come: the for-time tiles are on, the swap has happened and
        // the turn tile is on with its collision.
        StandIn.RunFrames(3);
        Assert.True(activeForTime.GetComponent<Tile>().active);
        Assert.True(enableForTime.GetComponent<Tile>().enabled);
        Assert.Equal(new Vector3(4f, 5f, 6f), swapTile.drivingStart);
        Assert.Equal(new Vector3(4f, 1f, 6f), swapTile.drivingEnd);
        Assert.True(turn.GetComponent<Tile>().enabled && turn.GetComponent<CollisionObject>().isActive);
        // Two frames later the activeFrames window of 2 has passed, and both for-time tiles are
        // off again.
        StandIn.RunFrames(2);
        Assert.False(activeForTime.GetComponent<Tile>().active);
        Assert.False(enableForTime.GetComponent<Tile>().enabled);
        Play.NothingThrew();
    }

    /// <summary>The 20x20 board with its materials, marker, sounds, checkmark and camera shot.</summary>
    static NonocellAdministrator AddBoard()
    {
        NonocellAdministrator board = SceneBuilder.NewRenderer("Board").gameObject.AddComponent<NonocellAdministrator>();
        CinematicCamera shot = board.gameObject.AddComponent<CinematicCamera>();
        // Each camera phase lasts 2 frames.
        shot.transitionframes = shot.timespan = shot.returntransitionframes = 2;
        // The 400 cells lie row by row: cell i is at column i % 20, row i / 20. For example, 189 =
        // 9 × 20 + 9 gives column 9, row 9, and 210 gives column 10, row 10.
        board.cells = new Nonocell[400];
        for (int i = 0; i < 400; i++)
        {
            board.cells[i] = SceneBuilder.NewRenderer("Cell" + i, board.transform).gameObject.AddComponent<Nonocell>();
            board.cells[i].transform.localPosition = new Vector3(i % 20, -(i / 20), 0f);
        }
        board.untickedMaterial = SceneBuilder.NewMaterial();
        board.rememberNotToTickMaterial = SceneBuilder.NewMaterial();
        board.tickedMaterial = SceneBuilder.NewMaterial();
        board.tickedMaterialImmutable = SceneBuilder.NewMaterial();
        board.marker = SceneBuilder.NewObject("Marker");
        board.nonogrammMusic = board.gameObject.AddComponent<AudioSource>();
        board.placeNonoSound = board.gameObject.AddComponent<AudioSource>();
        board.checkmark = SceneBuilder.NewRenderer("Checkmark", board.transform);
        return board;
    }

    [Fact]
    public void J19_NonogramStartsWithEnoughNonosIsSolvedAndUnlocksTheLevelKey()
    {
        SceneBuilder scene = KeyLockTests.FloorWithTimeBar();
        Billboard sign = KeyLockTests.AddBillboard(scene);
        AvailableNonosUI panel = SceneBuilder.NewObject("AvailableNonos").AddComponent<AvailableNonosUI>();
        // The digit under the panel shows availableNonos using the scene's digit textures.
        overlay available = SceneBuilder.NewRenderer("AvailableDigit", panel.transform).gameObject.AddComponent<overlay>();
        available.symbols = scene.digits;
        available.type = SymbolType.availableNonos;
        NonocellAdministrator board = AddBoard();
        Lock door = scene.AddTile(new Vector3(0f, 1f, 6f), Vector3.one).gameObject.AddComponent<Lock>();
        door.requiredKeys = 1;
        // The key that the lock needs is number 9, and the screen listener below also watches key
        // 9.
        Key levelkey = KeyLockTests.AddKey(door, 40f, KeyActivationMethod.kill, 9);
        NonoPuzzleStarter starter = SceneBuilder.NewObject("Starter").AddComponent<NonoPuzzleStarter>();
        // With maxAxisDist 3 around x 8, the starter is out of reach at the start and in reach
        // after 20 frames of walking right.
        starter.transform.position = new Vector3(8f, 1f, 0f);
        starter.maxAxisDist = 3f;
        // A 2 x 2 puzzle with no preset cells; the test ticks (0,0) and (1,1) to solve it.
        starter.puzzleDataStrings = new[] { "10", "01" };
        starter.presetsStrings = new[] { "00", "00" };
        starter.levelkey = levelkey;
        starter.introtext = SceneBuilder.NewTextures(1);
        starter.notEnoughNonosText = SceneBuilder.NewTextures(1);
        starter.YMarker = SceneBuilder.NewObject("YMarker");
        NonopuzzleScreenListener screen = SceneBuilder.NewRenderer("Screen").gameObject.AddComponent<NonopuzzleScreenListener>();
        screen.keyIndex = 9;
        screen.onTexture = new Texture2D(1, 1);
        Material textbox = scene.textboxRenderer.material;
        StandIn.RunFrames(30);
        // While the player is out of range the available-nonos panel is disabled.
        Assert.False(panel.enabled);

        // In range: the panel and the sign come; with no nonos "x" only shows the text.
        Play.Axis("sx", 1f, 20);
        Assert.True(panel.enabled);
        Assert.True(sign.nonoSymbol.enabled && !sign.floppySymbol.enabled);
        Assert.Same(scene.digits[2], Play.Shown(sign.digits[0]));
        Play.Press("x");
        Assert.Same(starter.notEnoughNonosText[0], textbox.mainTexture);
        Play.Press("a");
        StandIn.RunFrames(3);
        // A few frames after "a", the textbox is closed and the board was never opened.
        Assert.False(GameManager.instance.textbox || board.enabled);

        // Two nonos: "x" shows the intro, closing it opens the board.
        GameManager.instance.setNonoInSave(0, 0, true);
        GameManager.instance.setNonoInSave(0, 1, true);
        StandIn.RunFrame();
        Assert.Same(scene.digits[2], Play.Shown(available));
        Play.Press("x");
        Assert.Same(starter.introtext[0], textbox.mainTexture);
        Assert.False(board.enabled);
        Play.Press("a");
        StandIn.RunFrames(2);
        // Only the puzzle's 2 x 2 block is shown: 189 is visible and its neighbour 188 is not.
        Assert.True(board.enabled && board.cells[189].visible && !board.cells[188].visible);

        // Cells (0,0) to (1,1) are 189, 190, 209, 210: tick (0,0), wrongly (1,0), "y" unticks it.
        Play.Press("a");
        Play.MenuStep("sx", 1f);
        Play.Press("a");
        Assert.True(board.cells[189].value && board.cells[190].value);
        Assert.Same(board.tickedMaterial, board.cells[189].GetComponent<Renderer>().sharedMaterial);
        // "y" unticks the wrong cell and "x" marks it as not to tick. The marker then steps down
        // to (1,1), cell 210.
        Play.Press("y");
        Assert.False(board.cells[190].value);
        Play.Press("x");
        Assert.True(board.cells[190].rememberNotToTick);
        Play.MenuStep("sy", 1f);
        Assert.Equal(board.cells[210].transform.position, board.marker.transform.position);
        // The key stays active until the last correct tick.
        Assert.True(levelkey.active);
        // The final tick solves the puzzle and shows the checkmark.
        Play.Press("a");
        Assert.True(board.checkmark.enabled);
        // After 60 frames the board has closed and the key has gone inactive. Save entry [0, 119]
        // is set and the screen shows its on texture.
        StandIn.RunFrames(60);
        Assert.False(board.enabled || board.cells[189].visible);
        Assert.False(levelkey.active);
        Assert.True(GameManager.savedata[0, 119]);
        Assert.Same(screen.onTexture, Play.Shown(screen));
        // Ten more frames pass before the door takes the key, and the two nonos are spent.
        StandIn.RunFrames(10);
        Assert.True(door.activated);
        Assert.Equal(0, GameManager.instance.availableNonos);

        // The next puzzle, 1 x 1, opens with the marker on its own only cell, 210, not at (1,1).
        NonoPuzzleStarter small = SceneBuilder.NewObject("SmallStarter").AddComponent<NonoPuzzleStarter>();
        small.puzzleDataStrings = small.presetsStrings = new[] { "1" };
        small.levelkey = levelkey;
        StandIn.RunFrame();
        // initPuzzle is called directly, without a starter in range.
        board.initPuzzle(small);
        StandIn.RunFrames(2);
        // The marker goes to the new puzzle's only cell, 210, and the preset "1" gives that cell
        // the immutable ticked material.
        Assert.Equal(board.cells[210].transform.position, board.marker.transform.position);
        Assert.Same(board.tickedMaterialImmutable, board.cells[210].GetComponent<Renderer>().sharedMaterial);
        Play.NothingThrew();
    }
}
