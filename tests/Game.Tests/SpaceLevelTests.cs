using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpaceLevelTests
{
    /// <summary>A 24-vertex cube mesh whose faces are six indices each: back, top, front, under, left, right.</summary>
    public static Mesh CubeMesh()
    {
        Vector3[] vertices = new Vector3[24];
        int[] triangles = new int[36];
        for (int f = 0; f < 6; f++)
        {
            for (int v = 0; v < 4; v++)
                vertices[4 * f + v] = new Vector3(v & 1, f, v >> 1);
            int[] quad = { 0, 1, 2, 0, 2, 3 };
            for (int i = 0; i < 6; i++)
                triangles[6 * f + i] = 4 * f + quad[i];
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.normals = new Vector3[24];
        mesh.uv = new Vector2[24];
        mesh.triangles = triangles;
        return mesh;
    }

    [Fact]
    public void J28_ClonerBuildsARotatedCopyToStandOnAndDisablersSwitchByDistance()
    {
        // An earlier scene had its own disabler; this scene's first disabler samples mute again.
        ObjectDisablerForPerformance.mute = false;
        SceneBuilder.Level(Vector3.zero);
        SceneBuilder.NewObject("EarlierDisabler").AddComponent<ObjectDisablerForPerformance>().managedObjects = new List<GameObject>();
        StandIn.RunFrame();

        // The player starts on the copy point, where the copy of a wall becomes the floor. The
        // wall's own disabler, measuring from the wall, switches it off before the cloner copies
        // both; the copied one measures from the copy point.
        SceneBuilder scene = SceneBuilder.Level(new Vector3(50f, 0f, 0f));
        Play.FreshSaves();
        Tile wall = scene.AddTile(new Vector3(0f, 0f, -0.5f), new Vector3(6f, 6f, 1f));
        wall.staticTile = true;
        ObjectDisablerForPerformance wallDisabler = SceneBuilder.NewObject("WallDisabler").AddComponent<ObjectDisablerForPerformance>();
        wallDisabler.invisibleFromDistance = new Vector3(5f, 5f, 5f);
        wallDisabler.useInvisibleReference = true;
        wallDisabler.managedObjects = new List<GameObject> { wall.gameObject };
        GameObject cube = Play.Box("Cube", new Vector3(0f, 10f, 0f), Vector3.one);
        cube.AddComponent<MeshFilter>().mesh = CubeMesh();
        cube.AddComponent<DelayedCubeSideDeletion>().killFrontsideOfCube = true;
        scene.AddTile(new Vector3(50f, -0.5f, 10f), new Vector3(6f, 1f, 14f));

        RotationClonerForSpaceLevel cloner = SceneBuilder.NewObject("Cloner").AddComponent<RotationClonerForSpaceLevel>();
        cloner.rotationNumber = 3;
        cloner.copyPointOfReference = new Vector3(50f, 0f, 0f);
        cloner.objectsToClone = new List<GameObject> { wall.gameObject, cube };
        cloner.managedObjects = new List<GameObject>();
        cloner.objectDisablerForPerformance = new List<ObjectDisablerForPerformance> { wallDisabler };
        cloner.invisibleFromDistance = new Vector3(20f, 20f, 5f);

        // Along the walk to +z: a group shown within 7 in z, an object switched off from 5 on,
        // a zone from z -5 to 3 with its inside and outside sets, two meshes merged outside z 4.
        // The group also holds a hidden tile; the cloner copies both it and the group's disabler
        // (turned, so within 6 in z), and the copied disabler holds the tile's copy.
        GameObject near = Play.Box("Near", new Vector3(50f, 0f, 9f), Vector3.one);
        ObjectDisablerForPerformance disabler = SceneBuilder.NewObject("Disabler").AddComponent<ObjectDisablerForPerformance>();
        disabler.transform.position = new Vector3(50f, 0f, 9f);
        disabler.invisibleFromDistance = new Vector3(5f, 6f, 7f);
        Tile far = scene.AddTile(new Vector3(0f, 5f, 0f), Vector3.one);
        far.gameObject.SetActive(false);
        far.objectDisablerIndices = new List<int>();
        wall.objectDisablerIndices = new List<int>();
        cloner.objectsToClone.Add(far.gameObject);
        cloner.objectDisablerForPerformance.Add(disabler);
        disabler.managedObjects = new List<GameObject> { near, far.gameObject };
        GameObject behind = Play.Box("Behind", new Vector3(50f, 0f, -3f), Vector3.one);
        RadicalDisablerForPerformance radical = behind.AddComponent<RadicalDisablerForPerformance>();
        radical.toDisableRadically = behind;
        radical.disableFromDistanceX = radical.disableFromDistanceY = radical.disableFromDistanceZ = 5f;
        GameObject inside = Play.Box("Inside", new Vector3(50f, 0f, 0f), Vector3.one);
        GameObject outside = Play.Box("Outside", new Vector3(50f, 0f, 8f), Vector3.one);
        ObjectDisablerComplex zone = SceneBuilder.NewObject("Zone").AddComponent<ObjectDisablerComplex>();
        zone.vertex1 = new Vector3(45f, -5f, -5f);
        zone.vertex2 = new Vector3(55f, 5f, 3f);
        zone.insideObjects = new List<GameObject> { inside };
        zone.outsideObjects = new List<GameObject> { outside };
        zone.bufferareaVertices1 = zone.bufferareaVertices2 = new Vector3[0];
        GameObject[] parts = { Play.Box("Part0", new Vector3(50f, 0f, 8f), Vector3.one), Play.Box("Part1", new Vector3(52f, 0f, 8f), 2f * Vector3.one) };
        foreach (GameObject part in parts)
            part.AddComponent<MeshFilter>().mesh = CubeMesh();
        // Part0 is turned a quarter about y, its normals (all forward) with it.
        parts[0].transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Vector3[] forward = new Vector3[24];
        System.Array.Fill(forward, Vector3.forward);
        parts[0].GetComponent<MeshFilter>().mesh.normals = forward;
        GameObject merged = Play.Box("Merged", Vector3.zero, Vector3.one);
        MeshFilter mergedMesh = merged.AddComponent<MeshFilter>();
        ObjectCombiner combiner = merged.AddComponent<ObjectCombiner>();
        combiner.objects = parts;
        combiner.onlyDeactivate = new Renderer[0];
        combiner.position1 = new Vector3(45f, -5f, 4f);
        combiner.position2 = new Vector3(55f, 5f, 20f);

        // The zone comes in frame 3, once the copied disabler has switched its group off by distance.
        zone.gameObject.SetActive(false);
        StandIn.RunFrames(2);
        zone.gameObject.SetActive(true);
        StandIn.RunFrames(8);
        Assert.False(wall.gameObject.activeSelf);
        Tile copy = cloner.managedObjects[0].GetComponent<Tile>();
        Assert.Equal(new Vector3(50f, -0.5f, 0f), copy.transform.position);
        Assert.Equal(new Vector3(6f, 1f, 6f), copy.transform.localScale);
        Assert.Equal(new Vector3(0f, 0f, -0.5f), wall.transform.position);
        // The copy's cube loses its top, where the original's front went; the original loses its front.
        int[] copiedCube = cloner.managedObjects[1].GetComponent<MeshFilter>().mesh.triangles;
        Assert.Equal(new[] { 8, 9, 10 }, copiedCube[6..9]);
        Assert.Equal(new[] { 12, 13, 14 }, cube.GetComponent<MeshFilter>().mesh.triangles[12..15]);
        Assert.Equal(30, copiedCube.Length);
        Assert.Equal(0f, scene.player.transform.position.y, 0.1f);
        Assert.False(near.activeSelf);
        Assert.True(behind.activeSelf);
        Assert.True(inside.activeSelf);
        Assert.False(outside.activeSelf);
        Assert.True(ObjectDisablerForPerformance.mute);
        Assert.Equal(48, mergedMesh.mesh.vertexCount);
        Assert.Equal(new Vector3(54f, 0f, 8f), mergedMesh.mesh.vertices[25]);
        Play.Near(Vector3.right, mergedMesh.mesh.normals[0]);
        Assert.Equal(24, mergedMesh.mesh.triangles[36]);
        Assert.True(merged.GetComponent<Renderer>().enabled);
        Assert.False(parts[1].GetComponent<Renderer>().enabled);

        // The walk goes over the copy onto the plain floor beyond it. Leaving the zone ends the mute;
        // the frame after, both disablers show their groups, the copied one no sooner.
        GameObject farCopy = cloner.managedObjects[2];
        Input.SetAxis("sy", -1f);
        int frames = 0;
        for (; ObjectDisablerForPerformance.mute; frames++)
            StandIn.RunFrame();
        Assert.False(near.activeSelf || farCopy.activeSelf);
        StandIn.RunFrame();
        Assert.True(near.activeSelf && farCopy.activeSelf);
        Play.Axis("sy", -1f, 19 - frames);
        StandIn.RunFrame();
        Assert.Equal(0f, scene.player.transform.position.y, 0.1f);
        Assert.Equal(6f, scene.player.transform.position.z, 0.5f);
        Assert.False(copy.gameObject.activeSelf);
        Assert.True(near.activeSelf);
        Assert.False(behind.activeSelf);
        Assert.False(inside.activeSelf);
        Assert.True(outside.activeSelf);
        Assert.False(ObjectDisablerForPerformance.mute);
        Assert.False(merged.GetComponent<Renderer>().enabled);
        Assert.True(parts[1].GetComponent<Renderer>().enabled);
        Play.NothingThrew();
    }

    [Fact]
    public void ClonerAxisPermutationsAreTurnsAndRotatingTilesFollowThem()
    {
        SceneBuilder scene = SceneBuilder.Level(new Vector3(0f, 0f, -20f));
        Play.FreshSaves();
        Tile[] spinning = new Tile[3];
        for (int axis = 0; axis < 3; axis++)
        {
            spinning[axis] = scene.AddTile(new Vector3(4f * axis, 5f, 0f), new Vector3(2f, 1f, 1f));
            spinning[axis].rotatingAroundX = axis == 0;
            spinning[axis].rotatingAroundY = axis == 1;
            spinning[axis].rotatingAroundZ = axis == 2;
            spinning[axis].rotationspeed = 1f;
        }
        RotationClonerForSpaceLevel[] cloners = new RotationClonerForSpaceLevel[8];
        for (int n = 0; n < 8; n++)
        {
            cloners[n] = SceneBuilder.NewObject("Cloner" + n).AddComponent<RotationClonerForSpaceLevel>();
            cloners[n].rotationNumber = n;
            cloners[n].copyPointOfReference = new Vector3(100f * n, 0f, 0f);
            cloners[n].objectsToClone = new List<GameObject>();
            foreach (Tile tile in spinning)
                cloners[n].objectsToClone.Add(tile.gameObject);
            cloners[n].managedObjects = new List<GameObject>();
            cloners[n].objectDisablerForPerformance = new List<ObjectDisablerForPerformance>();
            cloners[n].invisibleFromDistance = new Vector3(1000f, 1000f, 1000f);
        }
        StandIn.RunFrames(2);

        Vector3 x = new Vector3(1f, 0f, 0f), y = new Vector3(0f, 1f, 0f), z = new Vector3(0f, 0f, 1f);
        // Numbers 2 to 6 turn the level (no mirror: x' cross y' = z'); 3 to 6 all lay "up" on -z and
        // differ by quarter turns about z, x going to x, -y, -x, y; other numbers change nothing.
        Vector3[] xImage = { x, x, x, x, -y, -x, y, x };
        Vector3[] upImage = { y, y, -y, -z, -z, -z, -z, y };
        for (int n = 0; n < 8; n++)
        {
            RotationClonerForSpaceLevel cloner = cloners[n];
            Assert.Equal(xImage[n], cloner.vectorRotation(x));
            Assert.Equal(upImage[n], cloner.vectorRotation(y));
            Assert.Equal(cloner.vectorRotation(z), Vector3.Cross(cloner.vectorRotation(x), cloner.vectorRotation(y)));
            // A tile spinning about an axis spins, once copied, about that axis's image, with its sign.
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 image = cloner.vectorRotation(axis == 0 ? x : axis == 1 ? y : z);
                Tile copy = cloner.managedObjects[axis].GetComponent<Tile>();
                Assert.Equal(new[] { image.x != 0f, image.y != 0f, image.z != 0f },
                    new[] { copy.rotatingAroundX, copy.rotatingAroundY, copy.rotatingAroundZ });
                Assert.Equal(image.x + image.y + image.z, copy.rotationspeed);
            }
        }
        Play.NothingThrew();
    }
}
