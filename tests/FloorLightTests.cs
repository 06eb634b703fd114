/*
 * Tests for the floor commands, the light commands and the procedural room builder. The floor
 * commands are expected to change the color, texture scale and physic material of every renderer
 * and collider under the floor-tagged object, and to warn when there is no floor. The light tests
 * check intensity, rotation, color and reset, including after a new scene replaces the lights. The
 * room test drives ProcGenRoomManager directly through exterior and interior walls, ceiling tiles,
 * materials, scaling and convexifying. Each test loads one scene into a World with Load.
 */
using System.Collections.Generic;
using System.Linq;
using ProcGen;
using TDW;
using UnityEngine;
using Xunit;

public class FloorLightTests
{
    /// <summary>
    /// Three commands without the surrounding brackets, so callers wrap them in "[...]" or join
    /// them with other commands.
    /// </summary>
    private const string Floor = "{\"$type\": \"set_floor_color\", \"color\": {\"r\": 1, \"g\": 0, \"b\": 0, \"a\": 1}}, " +
                                 "{\"$type\": \"set_floor_texture_scale\", \"scale\": {\"x\": 2, \"y\": 3}}, " +
                                 "{\"$type\": \"set_floor_physic_material\", \"dynamic_friction\": 0.1, \"static_friction\": 0.2, \"bounciness\": 0.3}";

    private static World Load(string scene)
    {
        return new World("[{\"$type\": \"load_scene\", \"scene_name\": \"" + scene + "\"}]");
    }

    private static Light Light(string name)
    {
        // Single throws unless exactly one light has the given name.
        return GameObject.FindObjectsOfType<Light>().Single(l => l.name == name);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    private static void Near(Quaternion expected, Quaternion actual)
    {
        // The tolerance is 0.01 degrees; the message shows Euler angles, which are easier to read
        // than quaternion components.
        Assert.True(Quaternion.Angle(expected, actual) < 1e-2f, "expected " + expected.eulerAngles + ", got " + actual.eulerAngles);
    }

    [Fact]
    public void FloorCommandsChangeEveryFloor()
    {
        using World world = Load("PointLightScene");
        GameObject floor = GameObject.FindGameObjectsWithTag("floor").Single();
        // A second renderer with two materials under the floor.
        Material m = floor.GetComponent<MeshRenderer>().sharedMaterial;
        GameObject child = new GameObject("tile");
        // Two instantiated copies of the floor material, so the child renderer has materials
        // distinct from the floor's.
        child.AddComponent<MeshRenderer>().sharedMaterials = new[] { Object.Instantiate(m), Object.Instantiate(m) };
        child.transform.parent = floor.transform;

        world.Send("[" + Floor + "]");
        Renderer[] renderers = floor.GetComponentsInChildren<Renderer>();
        // Three red materials: the floor's one plus the child's two.
        Assert.Equal(3, renderers.SelectMany(r => r.sharedMaterials).Count(x => x.color == Color.red));
        Assert.All(renderers, r => Assert.Equal(new Vector2(2, 3), r.sharedMaterial.mainTextureScale));
        // Each renderer got its own copies: the shared asset is unchanged.
        Assert.Equal(default(Color), m.color);
        // The physic material is kept by the scenes manager and shared by the floor collider.
        PhysicMaterial physic = Singleton<TDWScenesManager>.Instance.floorPhysicMaterial;
        Assert.Same(physic, floor.GetComponent<Collider>().sharedMaterial);
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, new[] { physic.dynamicFriction, physic.staticFriction, physic.bounciness });

        // A second command changes the same PhysicMaterial instance in place instead of replacing
        // it.
        world.Send("[{\"$type\": \"set_floor_physic_material\", \"dynamic_friction\": 0.4, \"static_friction\": 0.5, \"bounciness\": 0.6}]");
        Assert.Same(physic, Singleton<TDWScenesManager>.Instance.floorPhysicMaterial);
        Assert.Same(physic, floor.GetComponent<Collider>().sharedMaterial);
        Assert.Equal(new[] { 0.4f, 0.5f, 0.6f }, new[] { physic.dynamicFriction, physic.staticFriction, physic.bounciness });
    }

    [Fact]
    public void FloorCommandsWithoutFloorWarn()
    {
        using World world = Load("ProcGenScene");
        // ProcGenScene has no object tagged floor until a room is built, so each of the three
        // commands only warns.
        world.Send("[" + Floor + "]");
        foreach (string command in new[] { "SetFloorColor", "SetFloorTextureScale", "SetFloorPhysicMaterial" })
        {
            Assert.Contains("Warning: " + command + ": There is no object in the scene tagged floor.", world.Log);
        }
        // No physic material is created when there is no floor.
        Assert.Null(Singleton<TDWScenesManager>.Instance.floorPhysicMaterial);
    }

    [Fact]
    public void LightCommands()
    {
        using World world = Load("PointLightScene");
        Light sun = Light("Directional Light");
        // The directional light's starting rotation in PointLightScene, which
        // reset_directional_light_rotation is expected to restore.
        Quaternion initial = Quaternion.Euler(50, -30, 0);
        Light[] points = { Light("Point Light 1"), Light("Point Light 2") };
        Assert.Equal(0.582f, sun.intensity);
        Assert.All(points, l => Assert.Equal(1, l.intensity));
        // The adjustments add to the current values: 0.582 + 0.5 = 1.082, and 1 - 0.25 = 0.75.
        world.Send("[{\"$type\": \"adjust_directional_light_intensity_by\", \"intensity\": 0.5}, " +
                   "{\"$type\": \"adjust_point_lights_intensity_by\", \"intensity\": -0.25}]");
        Assert.Equal(1.082f, sun.intensity, 5);
        Assert.All(points, l => Assert.Equal(0.75f, l.intensity));

        // pitch turns about the x axis, a missing axis turns about y and roll turns about z.
        world.Send("[{\"$type\": \"rotate_directional_light_by\", \"angle\": 10, \"axis\": \"pitch\"}, " +
                   "{\"$type\": \"rotate_directional_light_by\", \"angle\": 20}, " +
                   "{\"$type\": \"rotate_directional_light_by\", \"angle\": 30, \"axis\": \"roll\"}]");
        // Each rotation is applied in world space, so it multiplies on the left: roll * yaw *
        // pitch * initial.
        Near(Quaternion.AngleAxis(30, Vector3.forward) * Quaternion.AngleAxis(20, Vector3.up) *
             Quaternion.AngleAxis(10, Vector3.right) * initial, sun.transform.rotation);
        world.Send("[{\"$type\": \"reset_directional_light_rotation\"}, " +
                   "{\"$type\": \"set_directional_light_color\", \"color\": {\"r\": 0, \"g\": 0, \"b\": 0, \"a\": 1}}]");
        Near(initial, sun.transform.rotation);
        Assert.Equal(Color.black, sun.color);

        // The next scene's lights replace the old ones; its directional light is reset to its own rotation.
        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}, " +
                   "{\"$type\": \"rotate_directional_light_by\", \"angle\": 45}, " +
                   "{\"$type\": \"adjust_point_lights_intensity_by\", \"intensity\": 1}]");
        // The light must be found again, because the new scene brings its own.
        sun = Light("Directional Light");
        // The new light starts from the same initial rotation, and the 45 degree turn sent after
        // the load is applied to it.
        Near(Quaternion.AngleAxis(45, Vector3.up) * initial, sun.transform.rotation);
        Assert.Equal(0.582f, sun.intensity);
        // ProcGenScene has only the directional light. The old point lights no longer receive the
        // +1 adjustment, as the next line checks.
        Assert.Single(GameObject.FindObjectsOfType<Light>());
        Assert.All(points, l => Assert.Equal(0.75f, l.intensity));
        world.Send("[{\"$type\": \"reset_directional_light_rotation\"}]");
        Near(initial, sun.transform.rotation);
    }

    private static Wall[] Walls()
    {
        return GameObject.FindObjectsOfType<Wall>();
    }

    private static Material Mat(Component c)
    {
        return c.GetComponent<Renderer>().sharedMaterial;
    }

    /// <summary>
    /// The prefab names of the walls (or the names given), sorted.
    /// </summary>
    private static string[] Names(string names = null)
    {
        // Given names are split on spaces. Otherwise the walls' names are used with "(Clone)"
        // removed. Sorting makes the order irrelevant, while duplicates are kept so the counts
        // must match.
        return (names?.Split(' ') ?? Walls().Select(w => w.name.Replace("(Clone)", ""))).OrderBy(n => n).ToArray();
    }

    [Fact]
    public void ProceduralRoom()
    {
        using World world = Load("ProcGenScene");
        ProcGenRoomManager room = Singleton<ProcGenRoomManager>.Instance;
        // The border of a 4 x 3 grid: 14 points.
        room.CreateExteriorWalls(Enumerable.Range(0, 20).Select(i => new GridPoint(i % 5, i / 5))
            .Where(p => p.x % 4 == 0 || p.y % 3 == 0).ToHashSet());
        // Four corners, 6 EW walls (three per long side) and 4 NS walls (two per short side).
        Assert.Equal(Names("NE NW SE SW EW EW EW EW EW EW NS NS NS NS"), Names());
        Wall corner = Walls().Single(w => w.name == "NE(Clone)");
        // Grid point (0, 0), the NE corner, sits at (-2, 0, -1.5): half the 4 x 3 grid off the
        // origin.
        Near(new Vector3(-2, 0, -1.5f), corner.transform.position);
        Assert.All(Walls(), w => Assert.Equal(ProcGenSceneRoot.ROOM_ENVIRONMENT_LAYER, w.gameObject.layer));
        EnvData env = SimulationManager.Instance.sceneRoot.envData.Single();
        Assert.Equal(new Vector3(4, 2.85f, 3), env.bounds);
        GameObject floor = GameObject.FindGameObjectsWithTag("floor").Single();
        Assert.Equal(ProcGenSceneRoot.ROOM_ENVIRONMENT_LAYER, floor.layer);
        Bounds bounds = floor.GetComponent<MeshRenderer>().bounds;
        Near(Vector3.zero, bounds.center);
        Near(new Vector3(4, 0, 3), bounds.size);

        room.CreateInteriorWalls(new HashSet<GridPoint> { new GridPoint(2, 1), new GridPoint(2, 2) });
        // An idle frame lets the walls replaced by the rebuild be destroyed before they are
        // counted.
        world.Send("[{\"$type\": \"do_nothing\"}]");
        Assert.True(corner == null);
        // Two EW border walls become the ENW and ESW junctions, and the interior adds two NS
        // walls.
        Assert.Equal(Names("NE NW SE SW EW EW EW EW ENW ESW NS NS NS NS NS NS"), Names());
        corner = Walls().Single(w => w.name == "NE(Clone)");

        // A tile before the ceiling; the ceiling adds the other inner points (the exterior walls' aren't): 3 x 2.
        room.CreateCeilingTile(new GridPoint(1, 1));
        room.CreateCeiling();
        room.CreateCeilingTile(new GridPoint(1, 1));
        Assert.Contains("Warning: ProcGenRoomManager: Rooms already have a ceiling tile at position (1, 1)", world.Log);
        room.DestroyCeilingTile(new GridPoint(1, 1));
        // (9, 9) is off the grid; the test only needs the call not to throw.
        room.DestroyCeilingTile(new GridPoint(9, 9));
        world.Send("[{\"$type\": \"do_nothing\"}]");
        // A local function, so each call queries the tiles again.
        MeshCollider[] tiles() => GameObject.FindObjectsOfType<MeshCollider>().Where(c => c.name.StartsWith("ceiling_tile")).ToArray();
        // The inner points are x 1..3 by y 1..2, giving 6, minus the destroyed (1, 1): 5.
        Assert.Equal(5, tiles().Length);
        room.CreateCeilingTile(new GridPoint(1, 1));
        room.SetCeilingHeight(3);
        Assert.Equal(6, tiles().Length);
        // Grid (1, 1) maps to x = 1 - 2 = -1 and z = 1 - 1.5 = -0.5, at the new height 3.
        Assert.Contains(tiles(), t => t.transform.position == new Vector3(-1, 3, -0.5f));
        Assert.All(tiles(), t => Assert.Equal(3, t.transform.position.y));

        room.SetFloorColor(Color.white);
        room.SetWallsColor(Color.red);
        room.SetCeilingColor(Color.black);
        room.SetFloorTextureScaling(new Vector2(2, 2));
        room.SetWallsTextureScaling(new Vector2(3, 3));
        room.SetCeilingTextureScaling(new Vector2(4, 4));
        Assert.Equal((Color.white, new Vector2(2, 2)), (Mat(floor.transform).color, Mat(floor.transform).mainTextureScale));
        Assert.All(Walls(), w => Assert.Equal((Color.red, new Vector2(3, 3)), (Mat(w).color, Mat(w).mainTextureScale)));
        Assert.All(tiles(), t => Assert.Equal((Color.black, new Vector2(4, 4)), (Mat(t).color, Mat(t).mainTextureScale)));

        Material m = Object.Instantiate(Mat(floor.transform));
        // One material instance is handed to floor, walls and ceiling, and each part is expected
        // to use that exact instance.
        room.SetFloorMaterial(m);
        room.SetWallsMaterial(m);
        room.SetCeilingMaterial(m);
        Assert.All(Walls().Concat<Component>(tiles()).Append(floor.transform), o => Assert.Same(m, Mat(o)));

        // (7, 7) is off the grid: only the NE corner at (0, 0) gets scaled.
        room.SetWallsScale(new List<GridPoint> { new GridPoint(0, 0), new GridPoint(7, 7) }, new Vector3(1, 2, 1));
        Assert.Equal(new Vector3(1, 2, 1), corner.transform.localScale);
        Assert.Single(Walls(), w => w.transform.localScale != Vector3.one);
        // Every MeshCollider in the scene is expected to be convex afterwards, not only those of
        // walls.
        room.Convexify();
        Assert.All(GameObject.FindObjectsOfType<MeshCollider>(), c => Assert.True(c.convex));

        // The floor commands find the room's floor.
        world.Send("[" + Floor + "]");
        Assert.Equal(Color.red, Mat(floor.transform).color);
        Assert.Same(Singleton<TDWScenesManager>.Instance.floorPhysicMaterial, floor.GetComponent<Collider>().sharedMaterial);

        room.DestroyCeiling();
        // An idle frame lets the destroyed tiles disappear before the count.
        world.Send("[{\"$type\": \"do_nothing\"}]");
        Assert.Empty(tiles());
    }
}
