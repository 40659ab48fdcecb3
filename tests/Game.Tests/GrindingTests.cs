using UnityEngine;
using Xunit;

public class GrindingTests
{
    /// <summary>
    /// A level with the player above (0,1,0.5), the grind model (capsule as the player's probe,
    /// one renderer) and rails built from their paths; FallOntoRail sets the grind move after the
    /// first frame, as the player's Start reloads the moveset from the save.
    /// </summary>
    static SceneBuilder Build(out Renderer model)
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 3f, 0.5f));
        Play.FreshSaves();
        GameObject grinder = SceneBuilder.NewObject("GrindCharacter");
        grinder.transform.localScale = new Vector3(0.6f, 0.57f, 0.6f);
        grinder.AddComponent<CollisionObject>().type = CollisionType.Capsule;
        grinder.AddComponent<GrindingCharacterScript>();
        model = SceneBuilder.NewRenderer("GrindModel", grinder.transform);
        return scene;
    }

    /// <summary>A rail whose top face runs from start to end: a thin bar along its local z, forward = start - end.</summary>
    static GrindingRail Rail(float x0, float z0, float x1, float z1)
    {
        Vector3 start = new Vector3(x0, 1f, z0), end = new Vector3(x1, 1f, z1);
        GameObject go = Play.CollisionBox("Rail", (start + end) / 2f - new Vector3(0f, 0.05f, 0f), new Vector3(0.1f, 0.1f, (end - start).magnitude));
        go.transform.rotation = Quaternion.LookRotation(start - end);
        return go.AddComponent<GrindingRail>();
    }

    static GrindingObstacle Obstacle(float z)
    {
        return Play.CollisionBox("Obstacle", new Vector3(0f, 1.5f, z), new Vector3(1f, 1f, 0.3f)).AddComponent<GrindingObstacle>();
    }

    /// <summary>Runs the first frame, gives the player the grind move, then runs frames until it grinds (it falls onto the rail below); at most 30.</summary>
    static void FallOntoRail(UserPlayer player)
    {
        StandIn.RunFrame();
        player.moveset.grind = true;
        Play.RunUntil(() => player.grinding, 30);
        Assert.True(player.grinding);
    }

    [Fact]
    public void J7_GrindingRunsOnToTheSuccessorLeavesWithThePropellingSpeedAndObstaclesHurt()
    {
        SceneBuilder scene = Build(out Renderer model);
        UserPlayer player = scene.player;
        GrindingRail first = Rail(0f, 0f, 0f, 4.5f);
        GrindingRail second = Rail(0f, 4.5f, 0f, 9f);
        first.leftSuccessor = second;
        second.propellingSpeed = 0.5f;
        Obstacle(5.5f).enabled = false;
        Obstacle(7.5f);
        Renderer stalkerLook = SceneBuilder.NewRenderer("Stalker", null, false);
        RailStalker stalker = stalkerLook.gameObject.AddComponent<RailStalker>();
        stalker.startingRail = first;

        FallOntoRail(player);
        int energy = player.energy;
        // The grind starts at the nearer end, first.start, and has made its first step.
        Play.Near(new Vector3(0f, 1f, 0.3f), player.transform.position);
        float stalkerSeenAt = -1f;
        int energyPastDisabled = -1, cameraMax = 0, frames = 0;
        while (player.grinding && frames++ < 60)
        {
            Assert.True(model.enabled);
            Assert.False(player.visualRepresentation[0].enabled);
            float z = player.transform.position.z;
            bool stalkerWasShown = stalkerLook.enabled;
            StandIn.RunFrame();
            if (!stalkerWasShown && stalkerLook.enabled)
            {
                stalkerSeenAt = z;
                Play.Near(first.start, stalker.transform.position);
            }
            if (z < 6.3f && player.transform.position.z >= 6.3f)
            {
                energyPastDisabled = player.energy;
            }
            cameraMax = Mathf.Max(cameraMax, scene.camera.grindingCounter);
            if (player.grinding)
            {
                // 0.3 per frame along the rails, feet on their top, across the joint at 4.5.
                Play.Near(new Vector3(0f, 1f, z + 0.3f), player.transform.position);
            }
        }
        // It left the last rail's end upward with that rail's propelling speed.
        Play.Near(second.end, player.transform.position);
        Assert.True(player.falling);
        Assert.Equal(0.5f, player.speedz);
        Assert.False(model.enabled);
        Assert.True(player.visualRepresentation[0].enabled);
        // The stalker appeared once the player was 3 units along the first rail, followed onto the
        // second and hides when the grind is over.
        Assert.InRange(stalkerSeenAt, 2.99f, 3.31f);
        Assert.True(stalker.transform.position.z > first.end.z);
        // The disabled obstacle cost nothing, the active one one energy (then invincibility).
        Assert.Equal(energy, energyPastDisabled);
        Assert.Equal(energy - 1, player.energy);
        // CameraScript's grind view counts up while grinding.
        Assert.True(cameraMax > 1);

        // Without the move, falling back through the rail's end starts nothing (with it, that
        // landing starts a grind back along the rail).
        player.moveset.grind = false;
        float top = 0f;
        for (int i = 0; i < 30; i++)
        {
            StandIn.RunFrame();
            Assert.False(player.grinding);
            top = Mathf.Max(top, player.transform.position.y);
        }
        Assert.False(stalkerLook.enabled);
        Assert.True(top > 2f);
        Assert.True(player.transform.position.y < 0.5f);
        Play.NothingThrew();
    }

    [Fact]
    public void AtAForkTheStickPicksTheRightRailWhichEnteredAtItsEndRunsBackward()
    {
        UserPlayer player = Build(out _).player;
        GrindingRail first = Rail(0f, 0f, 0f, 3f);
        first.leftSuccessor = Rail(0f, 3f, -3f, 3f);
        first.rightSuccessor = Rail(3f, 3f, 0f, 3f);

        FallOntoRail(player);
        Input.SetAxis("sx", 1f);
        StandIn.RunFrames(12);
        Assert.True(player.grinding);
        // On the right rail (x > 0), run from its end toward its start, and off there.
        Play.Near(new Vector3(0.6f, 1f, 3f), player.transform.position);
        StandIn.RunFrames(9);
        Assert.False(player.grinding);
        Play.Near(new Vector3(3f, 1f, 3f), player.transform.position);
        Play.NothingThrew();
    }
}
