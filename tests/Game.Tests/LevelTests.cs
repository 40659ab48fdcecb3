/*
 * Xunit tests for the level transitions: a save door, a teleporter, rocket and screen entrances, a
 * ring that passes the player to a rotated copy, the easy mode toggle with its easy-only
 * modifiers, and the credits. Each test builds its scene with Play.Floor and SceneBuilder, moves
 * the player with Input.SetAxis or Play.Press, and advances time with StandIn or Play.RunUntil
 * before asserting. Axes set with Input.SetAxis stay set until put back to 0, so every walk is
 * paired with a reset. Where one scene writes a save, the next is built with Play.Floor(saves:,
 * nextScene: true) on the same Application.persistentDataPath folder, so it reads what the first
 * wrote.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void J25_DoorSavesFadesAndLoadsItsLevelAtItsStartPointFlyingIn()
    {
        SceneBuilder scene = Play.Floor();
        string saves = Application.persistentDataPath;
        MeshRenderer loading = SceneBuilder.NewRenderer("LoadingScreen");
        loading.gameObject.AddComponent<FadeOut>();
        // The gate box is centred at x 4 with scale 2, so it spans x 3 to 5. That is why the
        // player's x is expected between 3 and 3.4 once the door has disabled it.
        LevelLoader door = Play.Box("Gate", new Vector3(4f, 0.5f, 0f), new Vector3(2f, 2f, 2f)).AddComponent<LevelLoader>();
        door.levelNumberToLoad = 1;
        door.loadingScreen = loading;
        door.useNonStandardStartingPoint = true;
        door.nonStandardStartingPosition = new Vector3(5f, 0f, 5f);
        door.emergeFlying = true;
        door.initialSafePosition = new Vector3(1f, 0f, 2f);
        // Ten frames let the components start; the loading screen must still be hidden before the
        // door is touched.
        StandIn.RunFrames(10);
        Assert.False(loading.enabled);
        // Both flags are set in memory before the player enters, so the slot written on entry can
        // be checked for them and the next scene can read them.
        GameManager.instance.setFloppyInSave(0, 3, true);
        GameManager.instance.setMoveInSave(2, true);

        Input.SetAxis("sx", 1f);
        // The loop stops on the frame the door disables the player and gives up after 30 frames.
        Play.RunUntil(() => !scene.player.enabled, 30);
        Input.SetAxis("sx", 0f);
        Assert.InRange(scene.player.transform.position.x, 3f, 3.4f);
        Assert.True(loading.enabled);
        Assert.Equal(1, GameManager.instance.levelIndex);
        // Saved at once, not after the 120-frame countdown: floppy 3 of level 0 is bit 3 of byte 0.
        Assert.Equal(8, Play.WrittenSlot(saves, 1)[0]);
        // After 40 frames the loading screen is about half faded in while the old scene is still
        // current; 42 more frames bring the level 1 scene.
        StandIn.RunFrames(40);
        Assert.InRange(loading.material.color.a, 0.45f, 0.55f);
        Assert.Equal("DemoLevel", Play.Scene());
        StandIn.RunFrames(42);
        Assert.Equal("Swamp (Level 1)", Play.Scene());
        Play.NothingThrew();

        // emergeFlying: the next scene's flying pad starts a flight (fly is learnt in the save) and
        // a death goes back to the door's initialSafePosition.
        SceneBuilder next = Play.Floor(saves: saves, nextScene: true);
        SceneBuilder.NewObject("FlyingPad").AddComponent<FlyingPad>();
        // After one frame the player stands at the door's nonStandardStartingPosition (5, 0, 5)
        // instead of the scene's own start.
        StandIn.RunFrame();
        Assert.Equal(new Vector3(5f, 0f, 5f), next.player.transform.position);
        // Ten frames later the flight has lifted the player above y 2.5, and the checkpoint is the
        // door's initialSafePosition, not the landing spot.
        StandIn.RunFrames(10);
        Assert.True(next.player.flying);
        Assert.True(next.player.transform.position.y > 2.5f);
        Assert.Equal(new Vector3(1f, 0f, 2f), next.player.lastCheckpointPosition);
        Play.NothingThrew();

        // A door without a loading screen loads its level at once.
        Play.Floor();
        door = Play.Box("Gate", new Vector3(2f, 0.5f, 0f), new Vector3(2f, 2f, 2f)).AddComponent<LevelLoader>();
        door.levelNumberToLoad = 2;
        Input.SetAxis("sx", 1f);
        // The scene name changing within 20 frames shows that the load needs no fade.
        Play.RunUntil(() => Play.Scene() != "DemoLevel", 20);
        Input.SetAxis("sx", 0f);
        Assert.Equal("Iceblocks (Level 2)", Play.Scene());
        Play.NothingThrew();
    }

    [Fact]
    public void J25_TeleporterMovesThePlayerTurnsTheCameraResetsAndRunsItsScript()
    {
        SceneBuilder scene = Play.Floor();
        // The lift drives from z -10 toward z 0 at 0.2 per frame. It is listed in the reseter, so
        // the teleport must send it back to its start.
        Tile lift = scene.AddTile(new Vector3(-10f, 3f, -10f), new Vector3(2f, 0.5f, 2f));
        lift.driving = true;
        lift.drivingEnd = new Vector3(-10f, 3f, 0f);
        lift.drivingSpeed = 0.2f;
        // The pad is a unit collision box at x 2.5 to 3.5. The Reseter and the Teleporter sit on
        // the same object, and the teleporter is handed that reseter.
        GameObject pad = Play.CollisionBox("Teleporter", new Vector3(3f, 0.5f, 0f), Vector3.one);
        Reseter reseter = pad.AddComponent<Reseter>();
        reseter.tilesToReset = new[] { lift };
        // The other reset lists are given as empty arrays rather than left unset.
        reseter.keysToReset = new Key[0];
        reseter.locksToReset = new Lock[0];
        reseter.touchSensorsToReset = new OneTimeTouchSensor[0];
        Teleporter teleporter = pad.AddComponent<Teleporter>();
        teleporter.GoalPosition = new Vector3(-5f, 0f, 8f);
        // Degree 0: the camera takes the player's heading (walking right: a quarter turn) and keeps it.
        teleporter.teleportReseter = reseter;
        // One step: walk left (x = -1) until frame 10 of the script.
        teleporter.autoControl = new[] { "0;-1;0;0;0;0;0;0", "10;end" };
        StandIn.RunFrames(10);

        Input.SetAxis("sx", 1f);
        // autoMovement turning true marks the arrival, since the script has taken over the
        // controls.
        Play.RunUntil(() => scene.player.autoMovement, 30);
        Input.SetAxis("sx", 0f);
        Vector3 arrival = scene.player.transform.position;
        // The player lands within 0.31 units of GoalPosition.
        Assert.True((arrival - teleporter.GoalPosition).magnitude < 0.31f);
        Assert.Equal(Mathf.PI / 2f, scene.camera.alpha, 3);
        // On the arrival frame the lift has driven past z -8 and has not yet been reset.
        Assert.True(lift.transform.position.z > -8f);
        // One frame later the reset has put the lift back at its start, z -10.
        StandIn.RunFrame();
        Assert.Equal(-10f, lift.transform.position.z, 3);
        // The extra 14 frames run past frame 10 of the script, so the scripted movement has ended
        // and the camera angle is unchanged.
        StandIn.RunFrames(14);
        Assert.False(scene.player.autoMovement);
        Assert.Equal(Mathf.PI / 2f, scene.camera.alpha, 3);
        // The script's step to the left is left as the turned camera sees it.
        Vector3 step = scene.player.transform.position - arrival;
        Assert.True(step.magnitude > 2f);
        // The step must point along the camera's left within a dot product of 0.99, not along
        // world -x.
        Assert.True(Vector3.Dot(step.normalized, -scene.camera.transform.right) > 0.99f);
        Play.NothingThrew();
    }

    /// <summary>An entrance box of scale 2 round (0, 0.5, 0), where the player starts, with its loading screen.</summary>
    static T Entrance<T>(string sceneToLoad) where T : SpecialLevelTeleporter
    {
        // Generic over SpecialLevelTeleporter, so both entrance scripts get the same box,
        // sceneToLoad and loadingScreen. The player already stands inside the box, so no input is
        // needed.
        T entrance = Play.Box("Entrance", new Vector3(0f, 0.5f, 0f), new Vector3(2f, 2f, 2f)).AddComponent<T>();
        entrance.sceneToLoad = sceneToLoad;
        entrance.loadingScreen = SceneBuilder.NewRenderer("LoadingScreen");
        return entrance;
    }

    [Fact]
    public void J25_RocketAndScreenEntrancesCarryThePlayerToTheirScenes()
    {
        SceneBuilder scene = Play.Floor();
        RocketLevelEntranceScript rocket = Entrance<RocketLevelEntranceScript>("Space (Level 9)");
        // The father tile lies under the entrance with its top at y -0.3. The door tile stands in
        // front at z 1.
        rocket.fatherTile = scene.AddTile(new Vector3(0f, -0.4f, 0f), new Vector3(2f, 0.2f, 2f));
        rocket.door = scene.AddTile(new Vector3(0f, 1f, 1f), new Vector3(2f, 2f, 0.2f));
        // After 20 frames the player is disabled and held at the entrance centre, and the door has
        // risen 6 units from y 1 to y 7.
        StandIn.RunFrames(20);
        Assert.False(scene.player.enabled);
        Play.Near(new Vector3(0f, 0.5f, 0f), scene.player.transform.position);
        Assert.Equal(7f, rocket.door.transform.position.y, 3);
        // 79 more frames raise the father tile to y 47 and the player to 47.9. This keeps the
        // starting offset of 0.5 - (-0.4) = 0.9 between them. The scene is still current until the
        // next frame, when the loading screen shows and the level 9 scene loads.
        StandIn.RunFrames(79);
        Assert.Equal(47.9f, scene.player.transform.position.y, 2);
        Assert.Equal(47f, rocket.fatherTile.transform.position.y, 2);
        Assert.Equal("DemoLevel", Play.Scene());
        StandIn.RunFrame();
        Assert.True(rocket.loadingScreen.enabled);
        Assert.Equal("Space (Level 9)", Play.Scene());
        Play.NothingThrew();

        // The screen entrance keeps the player in place and loads on the same frame as the rocket,
        // 21 frames in.
        scene = Play.Floor();
        screenLevelentranceScript screen = Entrance<screenLevelentranceScript>("Electrocity (Level 7)");
        StandIn.RunFrames(20);
        Play.Near(new Vector3(0f, 0.5f, 0f), scene.player.transform.position);
        Assert.Equal("DemoLevel", Play.Scene());
        StandIn.RunFrame();
        Assert.True(screen.loadingScreen.enabled);
        Assert.Equal("Electrocity (Level 7)", Play.Scene());
        Play.NothingThrew();
    }

    [Fact]
    public void J25_RotationCloneTeleporterRingPassesThePlayerToItsRotatedCopy()
    {
        SceneBuilder scene = Play.Floor();
        RotationClonerForSpaceLevel cloner = SceneBuilder.NewObject("Cloner").AddComponent<RotationClonerForSpaceLevel>();
        // The cloner is disabled, yet within 10 frames the ring marked original has gained a
        // second copy through its clonerParent.
        cloner.enabled = false;
        cloner.rotationNumber = 2;
        cloner.copyPointOfReference = new Vector3(20f, 10f, 0f);
        GameObject ring = Play.Box("Ring", new Vector3(3f, 1f, 0f), new Vector3(2f, 2f, 2f));
        RotationCloneTeleporter original = ring.AddComponent<RotationCloneTeleporter>();
        original.original = true;
        original.clonerParent = cloner.gameObject;
        original.objectToClone = ring;
        StandIn.RunFrames(10);
        RotationCloneTeleporter[] rings = Object.FindObjectsOfType<RotationCloneTeleporter>();
        Assert.Equal(2, rings.Length);
        // Rotation 2 maps (x, y, z) to (x, -y, -z) about the copy's point of reference.
        Vector3 copy = rings[1].transform.position;
        // Worked example: the ring at (3, 1, 0) becomes (3, -1, 0), and adding the reference point
        // (20, 10, 0) gives (23, 9, 0).
        Assert.Equal(new Vector3(23f, 9f, 0f), copy);

        // Walking into the ring pulls the player in; 120 frames later it leaves at the copy.
        Play.Axis("sx", 1f, 10);
        Assert.False(scene.player.enabled);
        // The player is carried to the copy near x 23. The loop waits for x to pass 10 and caps at
        // 200 frames.
        Play.RunUntil(() => scene.player.transform.position.x >= 10f, 200);
        // The player comes out 0.57 below the copy's centre.
        Play.Near(copy + new Vector3(0f, -0.57f, 0f), scene.player.transform.position);
        // Pressing "a" hands control back to the player.
        Play.Press("a");
        Assert.True(scene.player.enabled);
        Play.NothingThrew();
    }

    [Fact]
    public void J26_EasyModeToggleSavesTheFlagsAndEasyLevelsAreGentler()
    {
        SceneBuilder scene = Play.Floor();
        string saves = Application.persistentDataPath;
        // The toggle sits at the player's start, and activationDistance is 1 on each axis, so the
        // player is in range without walking.
        GameObject spot = Play.Box("EasyModeToggle", new Vector3(0f, 0.5f, 0f), Vector3.one);
        EasyModeToggle toggle = spot.AddComponent<EasyModeToggle>();
        toggle.activationDistance = new Vector3(1f, 1f, 1f);
        toggle.explanationText = SceneBuilder.NewTextures(1);
        toggle.toEasyModeText = SceneBuilder.NewRenderer("ToEasy", null, false);
        toggle.toNormaleModeText = SceneBuilder.NewRenderer("ToNormal", null, false);
        // The LevelLoader is disabled but carries the loading screen. After the choice the scene
        // becomes the overworld.
        LevelLoader loader = spot.AddComponent<LevelLoader>();
        loader.enabled = false;
        loader.loadingScreen = SceneBuilder.NewRenderer("LoadingScreen");
        Checkpoint easyOnly = EasyCheckpoint();
        StandIn.RunFrames(10);
        // Before easy mode is saved, the easy-only checkpoint is disabled and its renderer is
        // hidden.
        Assert.False(easyOnly.enabled);
        Assert.False(easyOnly.GetComponent<Renderer>().enabled);
        // The textbox is open from the start with the explanation text.
        Assert.True(GameManager.instance.textbox);
        Assert.False(toggle.toEasyModeText.enabled);

        // "a" closes the explanation. On the next frame the to-easy prompt shows and the player is
        // frozen.
        Play.Press("a");
        StandIn.RunFrame();
        Assert.True(toggle.toEasyModeText.enabled);
        Assert.False(scene.player.enabled);
        // "y" confirms. Within 2 frames the easy and blue flags are both in the save, the prompt
        // is hidden and the overworld has loaded.
        Play.Press("y");
        StandIn.RunFrames(2);
        Assert.True(GameManager.instance.getEasyInSave());
        Assert.True(GameManager.instance.getBlueInSave());
        Assert.False(toggle.toEasyModeText.enabled);
        Assert.Equal("Lab (Overworld)", Play.Scene());
        Play.NothingThrew();

        // The next level loads the saved flags.
        scene = Play.Floor(saves: saves, nextScene: true);
        easyOnly = EasyCheckpoint();
        Tile lift = scene.AddTile(new Vector3(0f, 3f, 10f), new Vector3(2f, 0.5f, 2f));
        lift.driving = true;
        lift.drivingEnd = new Vector3(0f, 3f, 20f);
        lift.drivingSpeed = 0.2f;
        // The modifier halves the driving speed and makes the lift wait 20 frames at its start.
        EasyModeTileModifier slower = lift.gameObject.AddComponent<EasyModeTileModifier>();
        slower.drivingSpeedFactor = 0.5f;
        slower.stopAtStartFrames = 20;
        MeshRenderer sign = SceneBuilder.NewRenderer("Sign");
        EasyModeMaterialChanger changer = sign.gameObject.AddComponent<EasyModeMaterialChanger>();
        changer.easyModeMaterial = SceneBuilder.NewMaterial();
        StandIn.RunFrames(10);
        Assert.Same(scene.player, UserPlayer.instance);
        Assert.Equal(12, scene.player.maxEnergy);
        Assert.Equal(12, scene.player.energy);
        Assert.Same(changer.easyModeMaterial, sign.sharedMaterial);
        Assert.Equal(20, lift.stopAtStartFrames);
        Assert.Equal(0, lift.stopAtEndFrames);
        // Ten frames in, the lift is still inside its 20 stop frames and has not left z 10.
        Assert.Equal(10f, lift.transform.position.z, 3);
        // Once the stop is over, 10 frames move the lift 10 × 0.2 × 0.5 = 1 unit.
        StandIn.RunFrames(20);
        float z = lift.transform.position.z;
        StandIn.RunFrames(10);
        Assert.Equal(1f, lift.transform.position.z - z, 3);
        Assert.True(easyOnly.enabled);
        // Fifteen frames walking right reach the checkpoint at x 3, which easy mode has now
        // enabled.
        Play.Axis("sx", 1f, 15);
        Assert.InRange(scene.player.lastCheckpointPosition.x, 2.5f, 3.5f);
        Play.NothingThrew();
    }

    /// <summary>
    /// The helper places a Checkpoint at (3, 0, 0) flagged onlyEasyMode. Whether it is on shows
    /// easy mode: the first test expects it off and the second expects it on.
    /// </summary>
    static Checkpoint EasyCheckpoint()
    {
        MeshRenderer zone = SceneBuilder.NewRenderer("Checkpoint");
        zone.transform.position = new Vector3(3f, 0f, 0f);
        Checkpoint checkpoint = zone.gameObject.AddComponent<Checkpoint>();
        checkpoint.onlyEasyMode = true;
        return checkpoint;
    }

    /// <summary>
    /// The helper builds a credits scene with three image and caption pairs, 10 frames between
    /// images and 5 fade frames. saves lets the second run read a written slot.
    /// </summary>
    static Credits RollCredits(string saves = null)
    {
        Play.Floor(saves: saves);
        Credits credits = SceneBuilder.NewRenderer("Credits").gameObject.AddComponent<Credits>();
        credits.creditImages = SceneBuilder.NewTextures(3);
        credits.creditImagesText = SceneBuilder.NewTextures(3);
        credits.perfectEndingTexture = new Texture2D(1, 1);
        credits.overlayRenderer = SceneBuilder.NewRenderer("Overlay");
        credits.textRenderer = SceneBuilder.NewRenderer("Caption");
        credits.frameBetweenImages = 10;
        credits.fadeTime = 5;
        return credits;
    }

    [Fact]
    public void J27_CreditsShowEachImageAndCaptionThenTheTitle()
    {
        // perfectEnding is static, so it is cleared so that no earlier run decides the last image.
        Credits.perfectEnding = false;
        Credits credits = RollCredits();
        // Images are checked at frames 1, 15 and 30 and captions at frames 5, 20 and 35. Each
        // caption is hidden when its image comes and shown by the next check.
        for (int i = 0; i < 3; i++)
        {
            StandIn.RunFrames(i == 0 ? 1 : 10);
            Assert.Same(credits.creditImages[i], Play.Shown(credits));
            Assert.False(credits.textRenderer.enabled);
            StandIn.RunFrames(i == 0 ? 4 : 5);
            Assert.True(credits.textRenderer.enabled);
            Assert.Same(credits.creditImagesText[i], Play.Shown(credits.textRenderer));
        }
        Assert.False(credits.overlayRenderer.enabled);
        // After the last caption the credits stay in this scene until "a" leads to the title
        // scene.
        StandIn.RunFrames(30);
        Assert.Equal("DemoLevel", Play.Scene());
        Play.Press("a");
        Assert.Equal("TitleScene", Play.Scene());
        Play.NothingThrew();

        // With the U64 floppy in the save, the last image is the perfect ending.
        GameManager.instance.setU64FloppyInSave(true);
        string saves = Application.persistentDataPath;
        Play.WrittenSlot(saves, 1);
        credits = RollCredits(saves);
        // At frame 30, where the third image came before, the perfect ending texture is shown
        // instead.
        StandIn.RunFrames(30);
        Assert.Same(credits.perfectEndingTexture, Play.Shown(credits));
        Play.NothingThrew();
    }
}
