using UnityEngine;
using Xunit;

/// <summary>Issue 3: the collision core (CollisionObject, CollisionProvider) under the player's movement.</summary>
public class CollisionTests
{
    /// <summary>After the given frames the player stands within 0.1 above top, and stays there 10 frames more.</summary>
    static float Landed(Transform player, int frames, float top)
    {
        StandIn.RunFrames(frames);
        float landed = player.position.y;
        Assert.InRange(landed, top, top + 0.1f);
        StandIn.RunFrames(10);
        Assert.Equal(landed, player.position.y);
        return landed;
    }

    [Fact]
    public void PlayerLandsOnAFloorTileWalksAlongItAndIsStoppedByAWall()
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 3f, 0f));
        Play.FreshSaves();
        scene.AddTile(new Vector3(0f, 0f, 0f), new Vector3(20f, 1f, 20f));
        // A wall whose left face is at x = 4.5.
        scene.AddTile(new Vector3(5f, 1.5f, 0f), new Vector3(1f, 2f, 20f));
        Transform player = scene.player.transform;

        float landed = Landed(player, 25, 0.5f);

        Input.SetAxis("sx", 1f);
        StandIn.RunFrames(5);
        Assert.Equal(1.5f, player.position.x, 3);
        Assert.Equal(landed, player.position.y);
        StandIn.RunFrames(20);
        // Stopped with the probe's radius of 0.3 before the wall.
        Assert.Equal(4.2f, player.position.x, 3);
        Assert.Equal(landed, player.position.y);
        Play.NothingThrew();
    }

    [Fact]
    public void PlayerStandsOnATiltedTileAndWalksUpItsSlope()
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 3f, 0f));
        Play.FreshSaves();
        // Tilted by 20 degrees about x, rising towards +z; its top is 0.5 / cos 20 = 0.532 above the centre.
        Tile ramp = scene.AddTile(new Vector3(0f, 0f, 0f), new Vector3(10f, 1f, 10f), Quaternion.Euler(340f, 0f, 0f));
        Transform player = scene.player.transform;

        float landed = Landed(player, 30, 0.532f);
        Assert.Equal(0f, player.position.z, 3);
        Assert.Equal(340f, ramp.collisionObject.GetLocalRotation(player.position).eulerAngles.x, 1);

        // Stick up (toward +z): the walk is turned along the slope, rising tan 20 per unit of z.
        Input.SetAxis("sy", -1f);
        StandIn.RunFrames(5);
        Assert.InRange(player.position.z, 1.3f, 1.5f);
        Assert.Equal(landed + player.position.z * Mathf.Tan(20f * Mathf.PI / 180f), player.position.y, 2);
        Play.NothingThrew();
    }

    [Fact]
    public void CollisionDetectionRules()
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 0.5f, 0f));
        Play.FreshSaves();
        CollisionObject capsule = scene.probe.collisionObject;
        CollisionObject floor = scene.AddTile(new Vector3(0f, 0f, 0f), new Vector3(4f, 1f, 4f)).GetComponent<CollisionObject>();
        // Player feet on the floor's top face: touching is not overlapping, from either side.
        Assert.False(capsule.collisionDetection(floor));
        Assert.False(floor.collisionDetection(capsule));
        scene.player.transform.position = new Vector3(0f, 0.45f, 0f);
        Assert.True(capsule.collisionDetection(floor));
        Assert.True(floor.collisionDetection(capsule));
        // Beside the box: touching its side at x = 2 + 0.3, then 0.01 into it.
        scene.player.transform.position = new Vector3(2.3f, 0f, 0f);
        Assert.False(capsule.collisionDetection(floor));
        scene.player.transform.position = new Vector3(2.29f, 0f, 0f);
        Assert.True(floor.collisionDetection(capsule));

        // Box against box: a 2-cube turned 45 degrees about y reaches sqrt 2 = 1.414 along x.
        CollisionObject turned = scene.AddTile(new Vector3(10f, 0f, 0f), new Vector3(2f, 2f, 2f), Quaternion.Euler(0f, 45f, 0f)).GetComponent<CollisionObject>();
        CollisionObject block = scene.AddTile(new Vector3(12.4f, 0f, 0f), new Vector3(2f, 2f, 2f)).GetComponent<CollisionObject>();
        Assert.True(turned.collisionDetection(block));
        Assert.True(block.collisionDetection(turned));
        turned.transform.rotation = Quaternion.identity;
        turned.initialiseBox();
        Assert.False(block.collisionDetection(turned));

        // Sphere against the player's capsule (r 0.3, centre 0.57 above the feet), as Floppy tests it.
        scene.player.transform.position = new Vector3(20f, 0f, 0f);
        CollisionObject sphere = SceneBuilder.NewObject("Floppy").AddComponent<CollisionObject>();
        sphere.type = CollisionType.Sphere;
        sphere.radius = 0.5f;
        sphere.transform.position = new Vector3(20.8f, 0.57f, 0f);
        Assert.False(sphere.collisionDetection(capsule));
        sphere.transform.position = new Vector3(20.79f, 0.57f, 0f);
        Assert.True(sphere.collisionDetection(capsule));
        Assert.True(capsule.collisionDetection(sphere));

        // Disabled or inactive volumes never collide, whichever side asks.
        sphere.enabled = false;
        Assert.False(capsule.collisionDetection(sphere));
        Assert.False(sphere.collisionDetection(capsule));
        sphere.enabled = true;
        sphere.isActive = false;
        Assert.False(capsule.collisionDetection(sphere));
        Assert.False(sphere.collisionDetection(capsule));
        Play.NothingThrew();
    }
}
