/*
 * Tests that drive the simulation by sending JSON command arrays through a World and then checking
 * shared singleton state: the scene root's avatar dictionary, environment list, object cache and
 * segmentation colours, plus the light manager's private light lists. Every test makes its own
 * World in a using block. The tests reread Root after each load because loading a scene replaces
 * the root object. WithAvatars builds the load-and-create payload most tests start from, and Near
 * compares vectors within a tolerance. The last test pumps engine frames by hand for a command
 * that never completes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TDW;
using UnityEngine;
using Xunit;

public class SceneAvatarTests
{
    /// <summary>
    /// A property rather than a stored field, so each use reads the current root; a reference kept
    /// across a load_scene goes stale, as the first test shows.
    /// </summary>
    private static ProcGenSceneRoot Root { get { return SimulationManager.Instance.sceneRoot; } }

    /// <summary>
    /// Reads a non-public instance field of the light manager singleton by name through reflection;
    /// a misspelt name makes GetField return null, and the chained GetValue then throws.
    /// </summary>
    private static List<Light> Lights(string field)
    {
        return (List<Light>)typeof(LightManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Singleton<LightManager>.Instance);
    }

    /// <summary>
    /// A world with ProcGenScene loaded and avatars of the given types ("a", "b", ...).
    /// </summary>
    private static World WithAvatars(params string[] types)
    {
        // The index from Select becomes the ID letter, so WithAvatars("X", "Y") sends load_scene,
        // then create_avatar X with id "a" and Y with id "b". More than 26 types would run past
        // 'z' into other characters.
        return new World("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}" + string.Concat(types.Select((type, i) =>
            ", {\"$type\": \"create_avatar\", \"type\": \"" + type + "\", \"id\": \"" + (char)('a' + i) + "\"}")) + "]");
    }

    [Fact]
    public void LoadSceneReplacesTheScene()
    {
        using World world = new World();
        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}]");
        ProcGenSceneRoot first = Root;
        Assert.NotNull(first);
        // The freshly loaded ProcGenScene has exactly one directional light and no point lights.
        Assert.Single(Lights("directionalLights"));
        Assert.Empty(Lights("pointLights"));

        // Loading a second scene destroys the first root. Unity's overloaded == treats a destroyed
        // object as null, which Assert.Null's reference check would not.
        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"PointLightScene\"}, {\"$type\": \"create_empty_environment\"}]");
        Assert.True(first == null);
        // The empty environment created after the new scene adds one entry and one floor-tagged
        // object, and PointLightScene brings two point lights.
        Assert.Single(Root.envData);
        Assert.Equal(2, Lights("pointLights").Count);
        Assert.Single(GameObject.FindGameObjectsWithTag("floor"));

        bool called = false;
        // LoadScene is started directly with a null scene. The assertions right after
        // StartCoroutine depend on the null check, the log line and the callback all happening
        // before the coroutine's first yield.
        Singleton<TDWScenesManager>.Instance.StartCoroutine(Singleton<TDWScenesManager>.Instance.LoadScene(null, s => called = true));
        Assert.True(called);
        Assert.Contains("Error: TDWScenesManager: Tried to load null scene.", world.Log);
    }

    [Fact]
    public void EnvironmentsAndDestroyingObjects()
    {
        using World world = new World();
        // With no scene loaded yet, destroy_all_objects only logs a warning.
        world.Send("[{\"$type\": \"destroy_all_objects\"}, {\"$type\": \"unload_unused_assets\"}]");
        Assert.Contains("Warning: DestroyAllObjects: Couldn't destroy objects because there isn't a scene yet.", world.Log);

        world.Send("[{\"$type\": \"load_scene\", \"scene_name\": \"ProcGenScene\"}, {\"$type\": \"create_empty_environment\"}, " +
                   "{\"$type\": \"create_empty_environment\", \"center\": {\"x\": 20, \"y\": 0, \"z\": 0}}, " +
                   "{\"$type\": \"create_avatar\", \"type\": \"A_Simple_Body\", \"id\": \"a\"}]");
        // The second environment keeps the centre given in its command (x = 20), and the
        // environments stay in the order they were sent.
        Assert.Equal(2, Root.envData.Count);
        Assert.Equal(20, Root.envData[1].center.x);
        GameObject avatar = Root.avatars["a"].gameObject;
        // The avatar is the only object in the cache.
        Assert.Single(Root.GetCachedObjects());

        world.Send("[{\"$type\": \"destroy_all_objects\"}]");
        // A second, empty batch lets another frame pass before the checks, so destruction that
        // completes at the end of a frame is already visible.
        world.Send("[{\"$type\": \"do_nothing\"}]");
        Assert.Empty(Root.avatars);
        Assert.Empty(Root.GetCachedObjects());
        Assert.True(avatar == null);
    }

    [Fact]
    public void CreateAvatarOfEachType()
    {
        using World world = WithAvatars("A_Simple_Body", "A_Img_Caps_Kinematic", "A_First_Person");
        Assert.IsType<SimpleBodyAvatar>(Root.avatars["a"]);
        // The avatar's name is the instantiated prefab name followed by an underscore and the
        // avatar ID.
        Assert.Equal("A_Img_Caps_Kinematic(Clone)_b", Root.avatars["b"].name);
        Assert.IsType<FirstPersonAvatar>(Root.avatars["c"]);
        // All three avatars are cached, whatever their type.
        Assert.Equal(3, Root.GetCachedObjects().Count());
        // Only the single-body avatar gets a segmentation colour of its own.
        Color color = ((CachedSimpleBodyAvatar)Root.GetCachedObject(Root.avatars["a"].gameObject, out bool cached)).color;
        Assert.Equal(new[] { color }, Root.segmentationColors);
        // Created avatars are parented directly under the scene root.
        Assert.All(Root.avatars.Values, a => Assert.True(a.transform.parent == Root.transform));

        // Reusing ID "a", even with a different type, is refused. The dictionary count and the
        // count of live AvatarBase components both stay at 3, so no second avatar is left behind
        // in the scene.
        world.Send("[{\"$type\": \"create_avatar\", \"type\": \"A_First_Person\", \"id\": \"a\"}]");
        Assert.Contains("Tried adding new avatar with ID a but this ID has already been used.", world.Log);
        Assert.Equal(3, Root.avatars.Count);
        Assert.Equal(3, Object.FindObjectsOfType<AvatarBase>().Length);
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Passes when the Euclidean distance is under 1e-4; the message prints both vectors on
        // failure.
        Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void AvatarIsMovedTurnedAndScaled()
    {
        using World world = WithAvatars("A_Img_Caps_Kinematic", "A_Img_Caps_Kinematic");
        Transform a = Root.avatars["a"].transform;
        // Commands without an avatar_id act on avatar "a". The move is absolute, then relative:
        // (1, 0, 2) + (0, 0, 1) = (1, 0, 3).
        world.Send("[{\"$type\": \"teleport_avatar_to\", \"position\": {\"x\": 1, \"y\": 0, \"z\": 2}}, " +
                   "{\"$type\": \"teleport_avatar_by\", \"position\": {\"x\": 0, \"y\": 0, \"z\": 1}}]");
        Near(new Vector3(1, 0, 3), a.position);

        // (0, 0.7071068, 0, 0.7071068) is a 90° turn about y, which swings forward from +z to +x.
        world.Send("[{\"$type\": \"rotate_avatar_to\", \"rotation\": {\"x\": 0, \"y\": 0.7071068, \"z\": 0, \"w\": 0.7071068}}]");
        Near(Vector3.right, a.forward);
        // Pitching 90° points forward down with up along +z. The default rotate_avatar_by then
        // turns about the world up axis, which leaves forward down and swings up from +z to +x.
        world.Send("[{\"$type\": \"rotate_avatar_to_euler_angles\", \"euler_angles\": {\"x\": 90, \"y\": 0, \"z\": 0}}, " +
                   "{\"$type\": \"rotate_avatar_by\", \"angle\": 90}]");
        Near(Vector3.down, a.forward);
        Near(Vector3.right, a.up);
        // With is_world false the turn is about the avatar's own up axis, now +x, so forward goes
        // from down to back while up stays +x.
        world.Send("[{\"$type\": \"rotate_avatar_by\", \"angle\": 90, \"is_world\": false}]");
        Near(Vector3.back, a.forward);
        Near(Vector3.right, a.up);
        world.Send("[{\"$type\": \"set_avatar_forward\", \"forward\": {\"x\": 0, \"y\": 0, \"z\": -1}}, " +
                   "{\"$type\": \"scale_avatar\", \"scale_factor\": {\"x\": 2, \"y\": 2, \"z\": 2}}]");
        Near(Vector3.back, a.forward);
        Near(new Vector3(2, 2, 2), a.localScale);

        Transform b = Root.avatars["b"].transform;
        // follow_object takes the cached object ID, so b's ID is looked up from its GameObject.
        int bId = Root.GetCachedObject(b.gameObject, out bool cached).id;
        b.position = new Vector3(4, 0, 0);
        b.rotation = Quaternion.Euler(0, 45, 0);
        // The position offset is added to b's position, (4, 0, 0) + (0, 1, 0). Without the
        // rotation flag, a keeps facing back.
        world.Send("[{\"$type\": \"follow_object\", \"object_id\": " + bId + ", \"position\": {\"x\": 0, \"y\": 1, \"z\": 0}}]");
        Near(new Vector3(4, 1, 0), a.position);
        Near(Vector3.back, a.forward);
        // With rotation true, a copies b's 45° yaw.
        world.Send("[{\"$type\": \"follow_object\", \"object_id\": " + bId + ", \"rotation\": true}]");
        Assert.Equal(45, a.eulerAngles.y, 3);

        // Each move command advances at most speed units, so starting from the origin toward x = 2
        // at speed 0.5 lands a on x = 0.5.
        world.Send("[{\"$type\": \"teleport_avatar_to\", \"position\": {\"x\": 0, \"y\": 0, \"z\": 0}}, " +
                   "{\"$type\": \"move_avatar_towards_position\", \"position\": {\"x\": 2, \"y\": 0, \"z\": 0}, \"speed\": 0.5}]");
        Near(new Vector3(0.5f, 0, 0), a.position);
        // Only 0.2 remains to the target, which is less than the speed of 0.5, so a stops exactly
        // on 0.7 instead of overshooting to 1.0.
        world.Send("[{\"$type\": \"move_avatar_towards_position\", \"position\": {\"x\": 0.7, \"y\": 0, \"z\": 0}, \"speed\": 0.5}]");
        Near(new Vector3(0.7f, 0, 0), a.position);
        Vector3 centroid = Root.GetCachedObject(bId, out cached).boundsPositions[CachedObjectBase.Points.CENTROID].position;
        // A speed of 100 exceeds the distance, so one command puts a on b's bounds centroid.
        world.Send("[{\"$type\": \"move_avatar_towards_object\", \"object_id\": " + bId + ", \"speed\": 100}]");
        Near(centroid, a.position);
    }

    [Fact]
    public void AvatarBodyLooksAndDestruction()
    {
        using World world = WithAvatars("A_Simple_Body", "A_Img_Caps_Kinematic", "A_First_Person");
        SimpleBodyAvatar a = (SimpleBodyAvatar)Root.avatars["a"];
        // The single-body avatar starts with a body named "cube". After the change only one
        // MeshRenderer remains, so the old body is not left drawn.
        Assert.Equal("cube", a.VisibleBody.name);
        world.Send("[{\"$type\": \"change_avatar_body\", \"body_type\": \"sphere\"}]");
        Assert.Equal("sphere", a.VisibleBody.name);
        Assert.True(a.VisibleBody.activeSelf);
        Assert.Single(a.GetComponentsInChildren<MeshRenderer>());

        // Each value sent is copied onto the first-person avatar's CharacterController. Skin width
        // is not sent, and the test expects 0.04 with a radius of 0.4.
        world.Send("[{\"$type\": \"set_first_person_avatar\", \"avatar_id\": \"c\", \"height\": 2, \"radius\": 0.4, \"slope_limit\": 30, " +
                   "\"detect_collisions\": false}]");
        CharacterController controller = Root.avatars["c"].GetComponent<CharacterController>();
        Assert.Equal(2, controller.height);
        Assert.Equal(0.4f, controller.radius);
        Assert.Equal(0.04f, controller.skinWidth, 5);
        Assert.Equal(30, controller.slopeLimit);
        Assert.False(controller.detectCollisions);

        world.Send("[{\"$type\": \"set_avatar_color\", \"avatar_id\": \"b\", \"color\": {\"r\": 1, \"g\": 0, \"b\": 0, \"a\": 1}}, " +
                   "{\"$type\": \"enable_avatar_transparency\", \"avatar_id\": \"b\"}]");
        // Transparency is enabled after the colour is set, yet the cloned transparent material is
        // still red, so the colour carries over.
        Material material = Root.avatars["b"].GetComponentInChildren<MeshRenderer>().sharedMaterial;
        Assert.StartsWith("transparentMaterial(Clone)", material.name);
        Assert.Equal(Color.red, material.color);

        GameObject b = Root.avatars["b"].gameObject;
        // destroy_avatar removes the dictionary entry, destroys the GameObject and drops the
        // avatar from the cache, which goes from 3 to 2.
        world.Send("[{\"$type\": \"destroy_avatar\", \"avatar_id\": \"b\"}]");
        Assert.False(Root.avatars.ContainsKey("b"));
        Assert.True(b == null);
        Assert.Equal(2, Root.GetCachedObjects().Count());
    }

    [Fact]
    public void AvatarCommandErrors()
    {
        using World world = WithAvatars("A_Img_Caps_Kinematic");
        Vector3 position = Root.avatars["a"].transform.position;
        // No object with ID 12 is cached, so follow_object only warns and the avatar stays where
        // it was.
        world.Send("[{\"$type\": \"follow_object\", \"object_id\": 12}]");
        Assert.Contains("Warning: FollowObject: Could not find object in cache with ID: 12", world.Log);
        Assert.Equal(position, Root.avatars["a"].transform.position);

        // A typed or a Rigidbody command for a missing avatar is logged and completes.
        world.Send("[{\"$type\": \"change_avatar_body\", \"avatar_id\": \"z\"}, {\"$type\": \"apply_force_to_avatar\", \"avatar_id\": \"z\"}]");
        Assert.Contains("Error: ChangeAvatarBody: Failed to cast avatar z to SimpleBodyAvatar", world.Log);
        Assert.Contains("Error: ApplyForceToAvatar: Could not find avatar with ID: z", world.Log);
        // Neither command threw, so no exception text reached the log.
        Assert.DoesNotContain("Exception", world.Log);

        // As in the engine, the exception that follows is logged and the frame goes on; the command never completes.
        world.controller.Send("[{\"$type\": \"teleport_avatar_to\", \"avatar_id\": \"z\"}]");
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < 60 && !world.Log.Contains("NullReferenceException"))
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.Contains("Error: TeleportAvatarTo: Could not find avatar with ID: z", world.Log);
        Assert.Contains("NullReferenceException", world.Log);
    }
}
