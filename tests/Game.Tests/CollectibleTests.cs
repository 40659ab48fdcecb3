using UnityEngine;
using Xunit;

/// <summary>J14 collectibles and J15 the perfect ending.</summary>
public class CollectibleTests
{
    /// <summary>The floor the player starts on at the origin.</summary>
    static readonly Vector3 FloorSize = new Vector3(30f, 1f, 30f);

    /// <summary>A collectible's body: half a unit across, with a sphere CollisionObject.</summary>
    static GameObject Item(string name, Vector3 position)
    {
        GameObject item = Play.Box(name, position, new Vector3(0.5f, 0.5f, 0.5f));
        item.AddComponent<CollisionObject>().type = CollisionType.Sphere;
        return item;
    }

    /// <summary>A floppy at position whose shadow comes from a SquareShadowRegisterer child.</summary>
    static Floppy AddFloppy(Vector3 position, short index)
    {
        Floppy floppy = Item("Floppy" + index, position).AddComponent<Floppy>();
        floppy.index = index;
        floppy.meshes = new MeshRenderer[] { floppy.GetComponent<MeshRenderer>() };
        SceneBuilder.NewObject("Shadow", floppy.transform).AddComponent<SquareShadowRegisterer>().distance = new Vector3(0f, -0.7f, 0f);
        return floppy;
    }

    static NonoBlock AddNono(Vector3 position, short index)
    {
        NonoBlock nono = Item("Nono" + index, position).AddComponent<NonoBlock>();
        nono.myIndex = index;
        return nono;
    }

    /// <summary>The static square shadows: a registry with its shadow prefab.</summary>
    static void AddShadowDrop()
    {
        GameObject shadow = SceneBuilder.NewRenderer("SquareShadow").gameObject;
        StandIn.MakePrefab(shadow);
        SceneBuilder.NewObject("ShadowDrop").AddComponent<SquareStaticShadowDrop>().SquareShadow = shadow;
    }

    [Fact]
    public void J14_CollectiblesAreCollectedSavedAndCounted()
    {
        SceneBuilder scene = Play.Floor(size: FloorSize);
        string dir = Application.persistentDataPath;
        AddShadowDrop();
        Renderer effect = SceneBuilder.NewRenderer("Sparkle", SceneBuilder.NewObject("ItemCollectionEffect").transform);
        effect.transform.parent.gameObject.AddComponent<ItemCollectionEffect>();
        Floppy floppy = AddFloppy(new Vector3(3f, 0.8f, 0f), 2);
        floppy.maxTimer = 60;
        NonoBlock nono = AddNono(new Vector3(6f, 0.8f, 0f), 3);
        NonoBlock spinner = AddNono(new Vector3(0f, 0.8f, 8f), 0);
        StandIn.RunFrames(25);
        Assert.NotNull(floppy.shadow);
        Assert.True(floppy.shadow.activeSelf);
        Assert.False(effect.enabled);
        // Nono blocks take on the spin of the one with index 0 (a frame later).
        Quaternion spin = spinner.transform.rotation;
        Assert.NotEqual(Quaternion.identity, spin);
        StandIn.RunFrame();
        Assert.Equal(spin, nono.transform.rotation);
        // The HUD has risen out of view.
        Assert.False(scene.hud.enabled);
        Assert.Equal(0.2f, scene.hud.transform.localPosition.y, 3);

        // Walking into the floppy collects it: saved, counted, shown on the HUD, orbiting the player.
        Play.Axis("sx", 1f, 9);
        Assert.True(floppy.collected);
        Assert.True(GameManager.savedata[0, 2]);
        Assert.Equal(1, Floppy.collectedFloppies);
        Assert.False(floppy.shadow.activeSelf);
        Assert.True(scene.soundManager.floppySound.isPlaying);
        StandIn.RunFrame();
        Assert.Same(scene.digits[1], Play.Shown(scene.hudDigits[0]));
        float orbit = (floppy.transform.position - scene.player.transform.position - Vector3.up * 1.5f).magnitude;
        Assert.Equal(1.5f, orbit, 2);

        // The nono block beside it likewise, with its own bit and counter.
        Play.Axis("sx", 1f, 10);
        Assert.False(nono.GetComponent<Renderer>().enabled);
        Assert.False(nono.enabled);
        Assert.True(GameManager.savedata[0, 13]);
        Assert.Equal(1, NonoBlock.collectedNonos);
        Assert.Same(scene.digits[1], Play.Shown(scene.hudDigits[2]));
        // The changed digits bring the HUD down into view.
        Assert.True(scene.hud.enabled);
        Assert.Equal(0.1f, scene.hud.transform.localPosition.y, 3);

        // After maxTimer frames of orbit the floppy hides, and the pick-up effect flashes where it
        // was, in its colour, then goes.
        StandIn.RunFrames(60 - 1 - 1 - 10);
        Assert.True(floppy.meshes[0].enabled);
        StandIn.RunFrame();
        Assert.False(floppy.meshes[0].enabled);
        Assert.True(effect.enabled);
        Assert.Equal(floppy.transform.position, effect.transform.position);
        Assert.Equal(Color.yellow, effect.material.color);
        StandIn.RunFrames(21);
        Assert.False(effect.enabled);

        // The save is written 120 frames after the last pick-up; the HUD has gone up again.
        StandIn.RunFrames(120);
        byte[] save = Play.WrittenSlot(dir, 1);
        Assert.Equal(1 << 2, save[0]);
        Assert.Equal(1 << 5, save[1]);
        Assert.False(scene.hud.enabled);
        Assert.Equal(0.2f, scene.hud.transform.localPosition.y, 3);
        Play.NothingThrew();

        // In the level again, both start collected and hidden, and the HUD counts them.
        scene = Play.Floor(size: FloorSize, saves: dir);
        floppy = AddFloppy(new Vector3(3f, 0.8f, 0f), 2);
        nono = AddNono(new Vector3(6f, 0.8f, 0f), 3);
        AddShadowDrop();
        StandIn.RunFrames(2);
        Assert.True(floppy.collected);
        Assert.False(floppy.meshes[0].enabled);
        Assert.False(floppy.shadow.activeSelf);
        Assert.False(nono.GetComponent<Renderer>().enabled);
        Assert.Equal(1, Floppy.collectedFloppies);
        Assert.Equal(1, NonoBlock.collectedNonos);
        Assert.Same(scene.digits[1], Play.Shown(scene.hudDigits[0]));
        Assert.False(scene.soundManager.floppySound.isPlaying);
        Play.NothingThrew();
    }

    [Fact]
    public void J15_TheFinalFloppySavesTheU64FloppyAndEndsTheLevel()
    {
        SceneBuilder scene = Play.Floor(size: FloorSize);
        string dir = Application.persistentDataPath;
        scene.gameManager.music.loop = true;
        scene.gameManager.music.Play();
        Floppy floppy = AddFloppy(new Vector3(3f, 0.8f, 0f), 0);
        FinalFloppy final = floppy.gameObject.AddComponent<FinalFloppy>();
        final.victorySound = floppy.gameObject.AddComponent<AudioSource>();
        final.rightHand = SceneBuilder.NewObject("Hand", scene.player.transform).AddComponent<handscript>();
        final.rightHand.restingPosition = new Vector3(0.3f, 0.6f, 0f);
        final.levelLoader = Play.Box("Door", new Vector3(0f, 0f, 40f), Vector3.one).AddComponent<LevelLoader>();
        final.levelLoader.levelNumberToLoad = 13;
        final.levelLoader.loadingScreen = SceneBuilder.NewRenderer("LoadingScreen");
        final.levelLoader.loadingScreen.gameObject.AddComponent<FadeOut>();
        AddShadowDrop();
        StandIn.RunFrames(10);
        Assert.False(GameManager.savedata[1, 199]);

        // Collecting it stages the victory shot: the player and camera stop, the player is lifted,
        // the hand raised, the music stops and the U64 floppy is written at once.
        Play.Axis("sx", 1f, 9);
        Assert.True(floppy.collected);
        Assert.False(scene.player.enabled);
        Assert.False(scene.camera.enabled);
        Assert.Equal(5f, scene.player.transform.position.y, 1);
        Vector3 hand = scene.player.transform.TransformPoint(new Vector3(0.3f, 1.1f, 0f));
        Play.Near(hand, final.rightHand.transform.position);
        Transform player = scene.player.transform;
        Vector3 shot = player.position + player.forward * 4.5f + player.right * 2f + Vector3.up * 2.5f;
        Play.Near(shot, scene.camera.transform.position);
        Assert.False(scene.gameManager.music.isPlaying);
        Assert.True(final.victorySound.isPlaying);
        Assert.True(GameManager.savedata[1, 199]);
        Assert.True(Credits.perfectEnding);
        byte[] save = Play.WrittenSlot(dir, 1);
        Assert.Equal(1 << 7, save[49]);
        Assert.Equal(1, save[0]);

        // Once the victory sound has ended, the loading screen fades in over 80 frames, and then
        // the door's scene is asked for.
        StandIn.RunFrames(60);
        Assert.True(final.levelLoader.loadingScreen.enabled);
        StandIn.RunFrames(80);
        Assert.Equal("DemoLevel", Play.Scene());
        StandIn.RunFrame();
        Assert.Equal("Credits", Play.Scene());
        Play.NothingThrew();
    }

    [Fact]
    public void FloppyPairsShareTheirPickUpAndSquareShadowsAreLaidAndFetched()
    {
        SceneBuilder scene = Play.Floor(size: FloorSize);
        AddShadowDrop();
        // A floppy on the path and its partner in a part of the level that is switched off.
        Floppy here = AddFloppy(new Vector3(3f, 0.8f, 0f), 4), there = AddFloppy(new Vector3(0f, 0.8f, -8f), 5);
        here.synchronised = there.synchronised = true;
        here.synchroFloppy = there;
        there.synchroFloppy = here;
        there.synchroObject = SceneBuilder.NewObject("OtherPart");
        there.synchroObject.SetActive(false);
        // A tile whose shadow is a square laid 3.9 below it; a falling thing that takes pool shadows.
        Tile high = scene.AddTile(new Vector3(-6f, 4f, -4f), new Vector3(2f, 0.5f, 3f));
        high.gameObject.AddComponent<StaticShadowAdder>().shadowDistance = 3.9f;
        scene.gameManager.ShadowPool = new[] { SceneBuilder.NewObject("Pool0"), SceneBuilder.NewObject("Pool1") };
        ShadowCatcherFromPool faller = SceneBuilder.NewObject("Faller").AddComponent<ShadowCatcherFromPool>();
        faller.transform.position = new Vector3(5f, 6f, 5f);
        faller.activationHeight = 4f;
        faller.goalHeight = 0.05f;
        StandIn.RunFrames(10);
        Assert.False(there.meshes[0].enabled || there.shadow.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<MeshRenderer>(), r => r.name == "SquareShadow"
            && r.transform.position == new Vector3(-6f, 0.1f, -4f) && r.transform.localScale == new Vector3(2f, 3f, 0.1f));
        Assert.Equal(Vector3.zero, scene.gameManager.ShadowPool[1].transform.position);

        // The partner shows once its part is on; picking up one floppy takes the other along, unsaved.
        there.synchroObject.SetActive(true);
        StandIn.RunFrame();
        Assert.True(there.meshes[0].enabled && there.shadow.activeSelf);
        Play.Axis("sx", 1f, 9);
        Assert.True(here.collected && there.collected);
        Assert.False(there.meshes[0].enabled || there.shadow.activeSelf);
        Assert.True(GameManager.savedata[0, 4]);
        Assert.False(GameManager.savedata[0, 5]);

        // Sinking below 4 takes the next pool shadow to the ground beneath, once per descent.
        faller.transform.position = new Vector3(5f, 3f, 5f);
        StandIn.RunFrame();
        faller.transform.position = new Vector3(7f, 2f, 5f);
        StandIn.RunFrame();
        Assert.Equal(new Vector3(5f, 0.05f, 5f), scene.gameManager.ShadowPool[1].transform.position);
        faller.transform.position = new Vector3(7f, 5f, 5f);
        StandIn.RunFrame();
        faller.transform.position = new Vector3(7f, 2f, 5f);
        StandIn.RunFrame();
        Assert.Equal(new Vector3(7f, 0.05f, 5f), scene.gameManager.ShadowPool[0].transform.position);
        Play.NothingThrew();
    }
}
