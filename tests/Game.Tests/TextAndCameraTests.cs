using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TextAndCameraTests
{
    /// <summary>A touch key at position and the vanishing door (Lock) it opens, far from the player.</summary>
    static Key KeyAndDoor(Vector3 position)
    {
        Lock locking = Play.CollisionBox("Door", new Vector3(0f, 5f, 15f), Vector3.one).AddComponent<Lock>();
        locking.requiredKeys = 1;
        Key key = Play.CollisionBox("Key", position, Vector3.one).AddComponent<Key>();
        key.locking = locking;
        return key;
    }

    /// <summary>The camera's angle round the player as seen from above (0 = behind, looking along +z).</summary>
    static float Orbit(SceneBuilder scene)
    {
        Vector3 d = scene.player.transform.position - scene.camera.transform.position;
        return Mathf.Atan2(d.x, d.z);
    }

    [Fact]
    public void J20_TextBoxPagesTurnWithAAndTheKeysU64RisesAndSinks()
    {
        SceneBuilder scene = Play.Floor();
        GameObject prop = SceneBuilder.NewObject("U64");
        prop.AddComponent<AudioSource>();
        U64 u64 = prop.AddComponent<U64>();
        Key key = KeyAndDoor(new Vector3(0f, 0.5f, 0f));
        Texture2D[] pages = SceneBuilder.NewTextures(3);
        key.firstTouchText = pages;
        key.u64Position = new Vector3(2f, 3f, 4f);

        StandIn.RunFrame();
        Material box = scene.textboxRenderer.material;
        Assert.True(GameManager.instance.textbox);
        Assert.True(scene.textboxRenderer.enabled);
        Assert.Same(pages[0], box.GetTexture("_MainTex"));
        Assert.True(prop.activeSelf);
        Assert.Equal(-0.9f, u64.transform.position.y, 3);

        Input.SetAxis("sx", 1f);
        Play.Press("a");
        Assert.Same(pages[1], box.GetTexture("_MainTex"));
        Play.Press("a");
        Assert.Same(pages[2], box.GetTexture("_MainTex"));
        StandIn.RunFrames(40);
        // The stick was held all along, but the player stands still while the box is open.
        Assert.Equal(0f, scene.player.transform.position.x, 3);
        Assert.InRange(u64.transform.position.y, 2.85f, 3.01f);
        Assert.False(key.locking.activated);

        Play.Press("a");
        Assert.False(GameManager.instance.textbox);
        Assert.False(scene.textboxRenderer.enabled);
        StandIn.RunFrames(45);
        Assert.False(prop.activeSelf);
        Assert.InRange(u64.transform.position.y, -1.01f, -0.85f);
        Assert.True(key.locking.activated);
        Assert.True(scene.player.transform.position.x > 5f);
        Input.SetAxis("sx", 0f);
        Play.NothingThrew();
    }

    [Fact]
    public void J21_FormatterSplitsSpeakerBoxesRowsAndCutsLongWords()
    {
        // 10 px a character, 20 a row: 9 characters fit in 100 px, two rows in 40.
        List<string> boxes = TextFormatter.formatTextToRect(new Rect(0f, 0f, 100f, 40f), new GUIStyle(),
            "€characterMac€Hello there€newbox Supercalifragilistic ok");
        Assert.Equal(new[] { "€character", "Mac", "Hello \nthere", "Supercal-\nifragili-", "stic ok" }, boxes);
    }

    [Fact]
    public void FormatterMarkupAndRowRules()
    {
        Rect rect = new Rect(0f, 0f, 100f, 60f);
        GUIStyle style = new GUIStyle();
        // "€newline" starts a row even when both would fit in one; three rows make one box entry.
        Assert.Equal(new[] { "one\ntwo\nthree", "four" },
            TextFormatter.formatTextToRect(rect, style, "one€newline two€newline three€newline four"));
        // "€newbox" closes a box that is not full yet, and each box may name its own speaker.
        Assert.Equal(new[] { "€character", "Regina", "Hi", "€character", "Mac", "Yo" },
            TextFormatter.formatTextToRect(rect, style, "€characterRegina€Hi€newbox €characterMac€Yo"));
        // The speaker tag counts only at the start of a box.
        Assert.Equal(new[] { "Hi", "€characterMac€" },
            TextFormatter.formatTextToRect(new Rect(0f, 0f, 200f, 20f), style, "Hi€newline €characterMac€"));
        // A line exactly as wide as the rect does not fit: the row must be narrower.
        Assert.Equal(new[] { "aaaa \nbbbbb" }, TextFormatter.formatTextToRect(rect, style, "aaaa bbbbb"));
        // A line's last word is taken like the others, and a line that ends in spaces ends there.
        Assert.Equal(new[] { "Hi there" }, TextFormatter.formatTextToRect(rect, style, "Hi      there"));
        Assert.Equal(new[] { "Welcome! \nNext" }, TextFormatter.formatTextToRect(rect, style, "Welcome!  €newline Next"));
    }

    [Fact]
    public void J22_CameraOrbitsZoomsRecentresAndPlaysACinematicShot()
    {
        SceneBuilder scene = Play.Floor();
        Key key = KeyAndDoor(new Vector3(3f, 0.5f, 0f));
        CinematicCamera shot = SceneBuilder.NewObject("Shot").AddComponent<CinematicCamera>();
        shot.transitionframes = shot.timespan = shot.returntransitionframes = 10;
        shot.goalPosition = new Vector3(0f, 20f, 15f);
        key.locking.cinematicCamera = shot;
        key.locking.cinematicCameraOnActivate = true;
        TransparencyForCamera see = Play.CollisionBox("Wall", new Vector3(0f, 1.8f, -3.5f), new Vector3(0.4f, 1f, 1f))
            .AddComponent<TransparencyForCamera>();
        Renderer wall = see.GetComponent<Renderer>();
        see.shader2 = Shader.Find("Transparent");
        StandIn.RunFrames(10);
        CameraScript cam = scene.camera;
        Assert.Equal(0f, Orbit(scene), 3);
        // The CamFollower box between camera and player covers the wall: it turns transparent.
        Assert.Same(see.shader2, wall.material.shader);

        Play.Axis("cx", 1f, 5);
        Assert.Equal(0.5f, cam.alpha, 3);
        Assert.Equal(0.5f, Orbit(scene), 3);
        StandIn.RunFrames(10);
        Assert.Same(see.shader1, wall.material.shader);
        cam.xInverted = true;
        Play.Axis("cx", 1f, 10);
        Assert.Equal(-0.5f, cam.alpha, 3);
        Assert.Equal(-0.5f, Orbit(scene), 3);
        Play.Axis("lt", 1f, 5);
        Assert.Equal(0f, cam.alpha, 3);

        Play.Axis("cy", 1f, 60);
        Assert.Equal(14f, cam.distance, 3);
        float far = (cam.transform.position - scene.player.transform.position).magnitude;
        Play.Axis("cy", -1f, 60);
        Assert.Equal(1.5f, cam.distance, 3);
        Assert.True((cam.transform.position - scene.player.transform.position).magnitude < far / 3f);

        // Walking into the key opens the door with a shot: the camera flies to its goal and back.
        Input.SetAxis("sx", 1f);
        Vector3 before = cam.transform.position;
        int frames = 0;
        while (scene.player.enabled && frames++ < 60)
        {
            before = cam.transform.position;
            StandIn.RunFrame();
        }
        Input.SetAxis("sx", 0f);
        while (!shot.inPositionFlag && frames++ < 60)
        {
            StandIn.RunFrame();
        }
        Assert.Equal(shot.goalPosition, cam.transform.position);
        while (shot.enabled && frames++ < 60)
        {
            StandIn.RunFrame();
        }
        Assert.True(key.locking.activated);
        Assert.True(scene.player.enabled);
        Assert.True(cam.enabled);
        Assert.True((cam.transform.position - before).magnitude < 0.01f);
        Play.NothingThrew();
    }

    [Fact]
    public void CameraInversionAndScriptedCameraInputFollowTheStickRules()
    {
        SceneBuilder scene = Play.Floor();
        StandIn.RunFrames(10);
        CameraScript cam = scene.camera;
        // Stick left (cx < 0) turns the camera the negative way; stick down (cy > 0) zooms out,
        // but zooms in when y is inverted.
        Play.Axis("cx", -1f, 3);
        Assert.Equal(-0.3f, cam.alpha, 3);
        cam.yInverted = true;
        Play.Axis("cy", 1f, 4);
        Assert.Equal(2f, cam.distance, 3);
        // A movement script (as a Teleporter starts it) drives the camera like the stick: a
        // negative autoCX turns like stick left, a negative autoCY zooms out like stick down.
        scene.player.initMovementScript(new[] { "0;0;0;0;0;0;-1;-1", "4;end" });
        StandIn.RunFrames(5);
        Assert.False(scene.player.autoMovement);
        Assert.Equal(-0.7f, cam.alpha, 3);
        Assert.Equal(3f, cam.distance, 3);
        Play.NothingThrew();
    }
}
